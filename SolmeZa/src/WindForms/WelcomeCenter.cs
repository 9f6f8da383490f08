/*
 * Builds the start page once in the constructor, fills its list from the settings' project home,
 * and closes as soon as the user picks something. Every choice goes through Pick, which records
 * the action and path and sets DialogResult, closing the form when it is shown modally. The
 * project home and the start-up checkbox are written straight into the shared
 * WelComeCenterSettings as they change, so the caller sees them however the dialog ends.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace SolmeZa.WindForms
{
    /// <summary>
    /// The start page: a new file, the open dialog, or one of the project files in the project
    /// home folder (newest first). LoadFile and File2Open say what was picked: NewFile with an
    /// empty File2Open is a new file, NewFile with a path is that file, OpenFile the open dialog.
    /// Closing the window leaves NewFile with no path.
    /// </summary>
    public class WelcomeCenter : Form
    {
        public enum ActionE
        {
            NewFile,
            OpenFile
        }

        private readonly WelComeCenterSettings mSettings;
        private readonly ListView mFiles = new ListView();
        private readonly TextBox mHome = new TextBox();

        public WelcomeCenter(WelComeCenterSettings settings)
        {
            mSettings = settings;
            LoadFile = ActionE.NewFile;
            File2Open = string.Empty;

            Text = "Welcome";
            Icon = settings.AppIcon;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(560, 380);
            MinimizeBox = false;
            ShowInTaskbar = false;

            FlowLayoutPanel actions = new FlowLayoutPanel();
            actions.Dock = DockStyle.Top;
            actions.AutoSize = true;
            actions.Padding = new Padding(6);
            actions.Controls.Add(MakeButton("New file", delegate { Pick(ActionE.NewFile, string.Empty); }));
            // The open dialog itself is left to the caller; only OpenFile is reported.
            actions.Controls.Add(MakeButton("Open file...", delegate { Pick(ActionE.OpenFile, string.Empty); }));

            TableLayoutPanel home = new TableLayoutPanel();
            home.Dock = DockStyle.Top;
            home.AutoSize = true;
            home.ColumnCount = 3;
            home.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            home.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            home.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            home.Controls.Add(new Label { Text = "Project home:", AutoSize = true, Anchor = AnchorStyles.Left });
            mHome.ReadOnly = true;
            mHome.Dock = DockStyle.Fill;
            home.Controls.Add(mHome);
            home.Controls.Add(MakeButton("Change...", delegate { ChooseHome(); }));

            mFiles.Dock = DockStyle.Fill;
            mFiles.View = View.Details;
            mFiles.FullRowSelect = true;
            mFiles.MultiSelect = false;
            mFiles.Columns.Add("Project", 300);
            mFiles.Columns.Add("Changed", 200);
            mFiles.SmallImageList = new ImageList();
            // Each item still asks for image 0; with no file icon, the list has no image to draw
            // and items show no picture.
            if (settings.FileIcon != null)
                mFiles.SmallImageList.Images.Add(settings.FileIcon);
            // MultiSelect is off, so the one selected item is the activated one; its Tag is the
            // full path set in ListProjects.
            mFiles.ItemActivate += delegate { Pick(ActionE.NewFile, (string)mFiles.SelectedItems[0].Tag); };

            CheckBox showOnStartUp = new CheckBox();
            showOnStartUp.Text = "Show this window at start-up";
            showOnStartUp.Dock = DockStyle.Bottom;
            showOnStartUp.Checked = settings.ShowWelcomeCenterOnStartUp;
            // Written at once, not on OK, so closing the window without a pick still keeps the
            // change.
            showOnStartUp.CheckedChanged += delegate { mSettings.ShowWelcomeCenterOnStartUp = showOnStartUp.Checked; };

            // Docking runs from the last-added control: the checkbox takes the bottom, the buttons
            // the very top, the home row below them, and the Fill list what is left. mFiles must
            // therefore be added first.
            Controls.Add(mFiles);
            Controls.Add(home);
            Controls.Add(actions);
            Controls.Add(showOnStartUp);

            ListProjects();
        }

        public ActionE LoadFile { get; private set; }

        public string File2Open { get; private set; }

        private void Pick(ActionE action, string file)
        {
            LoadFile = action;
            File2Open = file;
            // Setting DialogResult on a modal form closes it, and ShowDialog then returns OK.
            DialogResult = DialogResult.OK;
        }

        private void ChooseHome()
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // Starts the browser at the current home; a cancelled browse changes nothing.
                dialog.SelectedPath = mSettings.WelcomeCenterProjectHome;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    mSettings.WelcomeCenterProjectHome = dialog.SelectedPath;
                    ListProjects();
                }
            }
        }

        private void ListProjects()
        {
            string folder = mSettings.WelcomeCenterProjectHome;
            mHome.Text = folder;
            // The box and the list are reset before the folder is checked, so an unset or missing
            // home shows an empty list.
            mFiles.Items.Clear();
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return;

            // Only files with the settings' extension are listed, newest last-write time first.
            foreach (FileInfo file in new DirectoryInfo(folder).GetFiles("*." + mSettings.FileExtension)
                                                                .OrderByDescending(f => f.LastWriteTime))
            {
                ListViewItem item = new ListViewItem(Path.GetFileNameWithoutExtension(file.Name), 0);
                // Short date and time in the current culture's format.
                item.SubItems.Add(file.LastWriteTime.ToString("g"));
                item.Tag = file.FullName;
                mFiles.Items.Add(item);
            }
        }

        private static Button MakeButton(string text, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.AutoSize = true;
            button.Click += click;
            return button;
        }
    }
}
