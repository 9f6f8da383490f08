using System;
using System.Windows.Forms;

namespace cylaRia.Device.Pods.PodControlsNS.UICode
{
    /// <summary>
    /// Panel that holds a pod's controls, one under the other: the controls added at the top come
    /// first, in the order of their slots, and those added at the bottom follow.
    /// </summary>
    public class PodControls : FlowLayoutPanel
    {
        public enum UiTypes
        {
            CheckBox,
            Button,
            Lable,
            DropDown,
            TextField
        }

        public enum AddLocation
        {
            Top,
            Bottom
        }

        private int _mTopSlots;

        /// <summary>
        /// Raised when a control changed a setting that needs the recorder to restart sampling.
        /// </summary>
        public event EventHandler EcorderRestartNeeded;

        public PodControls()
        {
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            AutoScroll = true;
        }

        public Control AddControl(UiTypes type, AddLocation location, ControlSettingInfo info)
        {
            return AddControl(type, location == AddLocation.Top ? _mTopSlots : Controls.Count, location, info);
        }

        /// <summary>
        /// A top control goes to the slot given; null when the settings make no control.
        /// </summary>
        public Control AddControl(UiTypes type, int index, AddLocation location, ControlSettingInfo info)
        {
            Control control;
            switch (type)
            {
                case UiTypes.CheckBox: control = PodUiControls.AddCheckBox(info, RestartEcorder); break;
                case UiTypes.Button: control = PodUiControls.AddButton(info, RestartEcorder); break;
                case UiTypes.DropDown: control = PodUiControls.AddDropDown(info, RestartEcorder); break;
                case UiTypes.TextField: control = PodUiControls.AddTextField(info, RestartEcorder); break;
                default: control = PodUiControls.AddLabel(info); break;
            }
            if (control == null)
                return null;
            Controls.Add(control);
            if (location == AddLocation.Top)
            {
                Controls.SetChildIndex(control, Math.Min(index, _mTopSlots));
                _mTopSlots++;
            }
            return control;
        }

        /// <summary>
        /// Leaves the next top slot empty.
        /// </summary>
        public void SkipAControl()
        {
            Controls.Add(new Label { Visible = false });
            Controls.SetChildIndex(Controls[Controls.Count - 1], _mTopSlots++);
        }

        private void RestartEcorder(object sender, EventArgs e)
        {
            EventHandler handler = EcorderRestartNeeded;
            if (handler != null)
                handler(this, e);
        }
    }
}
