/*
 * A modal choice dialog whose only answer is its DialogResult. Each button carries a result, so
 * when the form is shown with ShowDialog, clicking a button closes it and the caller reads which
 * one was pressed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SolmeZa.WindForms
{
    /// <summary>
    /// Asks what to copy: OK is the chart as a picture, Yes the data as text, Cancel nothing.
    /// </summary>
    public class CopyAndPasteOption : Form
    {
        public CopyAndPasteOption()
        {
            Text = "Copy";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            // GrowAndShrink fits the form to the button column and keeps the user from resizing
            // it.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.FlowDirection = FlowDirection.TopDown;
            buttons.AutoSize = true;
            buttons.Padding = new Padding(8);
            buttons.Controls.Add(MakeButton("Copy chart as picture", DialogResult.OK));
            buttons.Controls.Add(MakeButton("Copy data as text", DialogResult.Yes));
            Button cancel = MakeButton("Cancel", DialogResult.Cancel);
            buttons.Controls.Add(cancel);
            // Esc returns Cancel as well.
            CancelButton = cancel;
            Controls.Add(buttons);
        }

        private static Button MakeButton(string text, DialogResult result)
        {
            Button button = new Button();
            button.Text = text;
            button.DialogResult = result;
            // A fixed size so the three buttons line up as one even column.
            button.Size = new Size(180, 28);
            return button;
        }
    }
}
