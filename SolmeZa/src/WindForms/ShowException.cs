using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolmeZa.WindForms
{
    /// <summary>
    /// Tells the user that the program met an error it could not handle, with the exception's
    /// message and stack in a box that can be copied from.
    /// </summary>
    public class ShowException : Form
    {
        public ShowException(Exception exception)
        {
            Text = Application.ProductName + " - unexpected error";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(600, 360);
            MinimizeBox = false;

            Label message = new Label();
            message.Dock = DockStyle.Top;
            message.Height = 40;
            message.Padding = new Padding(8);
            message.Text = "The program met an error it could not handle and may have to close. The details are below.";

            TextBox details = new TextBox();
            details.Dock = DockStyle.Fill;
            details.Multiline = true;
            details.ReadOnly = true;
            details.ScrollBars = ScrollBars.Both;
            details.WordWrap = false;
            details.Text = exception == null ? "" : exception.ToString();

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.Dock = DockStyle.Bottom;
            AcceptButton = ok;

            Controls.Add(details);
            Controls.Add(message);
            Controls.Add(ok);
        }
    }
}
