// Part of the SoftwareUpdateLibrary stand-in: the window that edits the update check settings.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SoftwareUpdateLibrary
{
    public class UpdatePreferences : Form
    {
        readonly CheckForUpDatesParameters mParameters;
        readonly CheckBox checkBox = new CheckBox();
        readonly ComboBox frequencyComboBox = new ComboBox();
        readonly Button okButton = new Button();
        readonly Button cancelButton = new Button();

        public UpdatePreferences(CheckForUpDatesParameters p, Icon icon)
        {
            mParameters = p;
            checkBox.Location = new Point(12, 12);
            checkBox.Size = new Size(260, 24);
            checkBox.Text = "Check for updates automatically";
            checkBox.Checked = p.CheckForUpdates;
            frequencyComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            frequencyComboBox.Location = new Point(12, 42);
            frequencyComboBox.Size = new Size(140, 21);
            frequencyComboBox.Items.AddRange(Enum.GetNames(typeof(CheckFrequency)));
            frequencyComboBox.SelectedIndex = (int)p.Frequency2Check;
            okButton.Location = new Point(116, 80);
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Click += new EventHandler(okButton_Click);
            cancelButton.Location = new Point(197, 80);
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(284, 115);
            Controls.AddRange(new Control[] { checkBox, frequencyComboBox, okButton, cancelButton });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = icon;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Software Update Options";
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            mParameters.CheckForUpdates = checkBox.Checked;
            mParameters.Frequency2Check = (CheckFrequency)frequencyComboBox.SelectedIndex;
        }
    }
}
