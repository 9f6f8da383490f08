using System.Drawing;
using System.Windows.Forms;

namespace cylaRia.Device.Pods.PodControlsNS.UICode
{
    /// <summary>
    /// Number field of a pod control; its handler runs when the user leaves the field or presses
    /// Enter, and marks the field while the text is refused.
    /// </summary>
    public class TextFieldControl : TextBox
    {
        public TextFieldControl(ControlSettingInfo conInfo)
        {
            Name = conInfo.Name;
            Text = conInfo.DefaultValue.ToString();
            Enabled = conInfo.ControlEnabled;
            if (conInfo.Event != null)
            {
                Leave += conInfo.Event.Invoke;
                KeyDown += (sender, e) => { if (e.KeyCode == Keys.Enter) conInfo.Event.Invoke(sender, e); };
            }
        }

        public string GetString()
        {
            return Text;
        }

        public void NoError()
        {
            BackColor = SystemColors.Window;
        }

        public void SetError()
        {
            BackColor = Color.MistyRose;
        }
    }
}
