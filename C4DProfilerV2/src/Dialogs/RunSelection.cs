/*
 * Shows a profile's scan runs in a read-only grid and lets the user pick the active and base runs,
 * delete runs, edit per-run notes and the device serial number, and copy a run's stored settings
 * into the shared parameters. Every change goes through the same cycle: a handler checks
 * mCurrentSelection against nextRunIndex, changes the profile, sets mChangesMade and calls
 * RegenerateData. RegenerateData rebuilds mTableData, binds it through GetResultsTable and
 * restores the selection through UpdateNotes, which in turn sets mCurrentSelection and which
 * buttons are usable. Grid clicks and keyboard moves feed UpdateNotes too, and the Close button is
 * the only exit, where mChangesMade is reported to the parameters object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace C4DProfilerV2.Dialogs
{
    /// <summary>
    /// Lists the profile's runs. Grid row i is run i, shown as i + 1. A final "Next Scan" row sits
    /// at index nextRunIndex, which equals the run count. All edits write straight into mProfile.
    /// </summary>
    public class RunSelection : Form
    {
        /// <summary>
        /// Column headers in display order; GetResultsTable builds one column per entry, so they
        /// must be added before the first RegenerateData.
        /// </summary>
        private readonly List<string> _names = new List<string>();
        private readonly C4DProfile mProfile;
        /// <summary>
        /// Parameters shared with the main window; UseConfiguratio_Click copies a run's settings
        /// into them and CloseButton_Click marks them unsaved.
        /// </summary>
        private readonly C4DParameters mC4d;
        /// <summary>
        /// Used only to refresh the main window's controls after a run's settings are copied.
        /// </summary>
        private readonly C4DProfilerV2 mParent;

        /// <summary>
        /// One inner list per grid row, replaced on every rebuild, so entry j always matches grid
        /// row j.
        /// </summary>
        private List<List<Object>> mTableData;
        /// <summary>
        /// -1 means nothing is selected. A value equal to nextRunIndex means the "Next Scan" row.
        /// </summary>
        private int mCurrentSelection = -1;

        /// <summary>
        /// Stays -1 until a rebuild runs with a profile; while it is -1, the guard in each edit
        /// handler rejects every row.
        /// </summary>
        private int nextRunIndex = -1;
        /// <summary>
        /// Set by edits in this dialog and read only when the Close button is pressed.
        /// </summary>
        private bool mChangesMade;

        public RunSelection(C4DProfile Profile,ref C4DParameters c4d,C4DProfilerV2 c4DProfilerV2)
        {
            // Must run before RegenerateData, which binds data to dataGridView1.
            InitializeComponent();
            mProfile = Profile;
            mParent = c4DProfilerV2;
            mC4d = c4d;
            _names.Add("Scan");
            _names.Add("Status");

            // At this point mCurrentSelection is -1 and the grid has no current cell, so row 0 is
            // selected and its notes are shown.
            RegenerateData();

            C4DSerialNumber.Text = mProfile.C4DSerialNumber;
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the grid from the profile and reselects the previous row, or row 0 when nothing
        /// was selected. Example: 3 runs give rows 0 to 3, with row 3 as "Next Scan" and
        /// nextRunIndex = 3.
        /// </summary>
        private void RegenerateData()
        {
            int oldSelection = mCurrentSelection;
            if (oldSelection < 0)
            {
                oldSelection = 0;
            }
            // Once the grid has a current cell, the exact prior selection is kept (possibly -1)
            // instead of defaulting to row 0.
            if (dataGridView1 != null && dataGridView1.CurrentCell != null)
            {
                oldSelection = mCurrentSelection;
            }

            // A fresh list each time, so a deleted run leaves no stale row behind.
            mTableData = new List<List<Object>>();
            if (mProfile != null)
            {
                for (int i = 0; i < mProfile.GetTotalRuns(); i++)
                {
                    List<object> row = new List<object>();
                    // Runs are stored from 0 but shown from 1: run index 0 appears as scan 1.
                    row.Add(i + 1);
                    // The combined case is tested first so a run that is both active and base gets
                    // one label.
                    if (mProfile.currentSelection == i && mProfile.scanB == i)
                    {
                        row.Add("Active & Base");
                    }
                    else if (mProfile.currentSelection == i)
                    {
                        row.Add("Active");
                    }
                    else if (mProfile.scanB == i)
                    {
                        row.Add("Base");
                    }
                    else
                    {
                        row.Add("");
                    }
                    mTableData.Add(row);

                }

                // The "Next Scan" row is always appended, so even a profile with no runs shows one
                // row.
                List<object> nextRun = new List<object>();
                nextRun.Add("Next Scan");
                nextRun.Add("");
                mTableData.Add(nextRun);
                // The run count is also the index of the "Next Scan" row just appended.
                nextRunIndex = mProfile.GetTotalRuns();
            }

            // The new table replaces the old rows wholesale, which is why the selection is
            // restored below.
            dataGridView1.DataSource = GetResultsTable();
            dataGridView1.Refresh();
            // Sorting stays off because row indexes are used directly as run indexes.
            foreach (DataGridViewColumn i in dataGridView1.Columns)
            {
                i.SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            // After a delete the old index still fits. With 3 runs there are 4 rows, and deleting
            // run 2 leaves 3 rows. Row 2 then shows "Next Scan".
            if (oldSelection >= 0 && oldSelection < dataGridView1.RowCount)
            {
                if (dataGridView1.CurrentRow != null)
                {
                    // Clears the highlight on whatever row the rebinding left current before the
                    // restored row is marked.
                    this.dataGridView1.CurrentRow.Selected = false;
                }
                dataGridView1.Rows[oldSelection].Selected = true;
                // Moving the current cell can raise CurrentCellChanged, which also calls
                // UpdateNotes; the direct call below keeps the panel right either way.
                dataGridView1.CurrentCell = dataGridView1.Rows[oldSelection].Cells[0];
                UpdateNotes(oldSelection);
            }
        }

        /// <summary>
        /// Every row in mTableData must hold one value per entry in _names, in the same order.
        /// </summary>
        public DataTable GetResultsTable()
        {
            DataTable table = new DataTable();

            for (int i = 0; i < _names.Count; i++)
            {
                string columnName = _names[i];
                // Columns added by name hold text, so the run number 1 is stored as "1".
                table.Columns.Add(columnName);
                // Rows are created only while the first column is added. Later columns fill the
                // existing rows.
                while (mTableData.Count > 0 && table.Rows.Count < mTableData.Count)
                    table.Rows.Add();

                for (int j = 0; j < mTableData.Count; j++)
                {
                    // Cell j,i comes from entry i of row j; with 3 runs this fills a 4 by 2 table,
                    // and a row with fewer than two entries would throw here.
                    table.Rows[j][i] = mTableData[j][i];

                    
                }
            }
            return table;
        }


        private void SetAButton_Click(object sender, EventArgs e)
        {
            // With 3 runs nextRunIndex is 3, so only rows 0, 1 and 2 get past the check below.
            var editRow = mCurrentSelection;
            // Only real runs qualify. Nothing selected (-1) and the "Next Scan" row are ignored.
            if (editRow < 0 || editRow >= nextRunIndex)
            {
                return;
            }
            mChangesMade = true;

            mProfile.currentSelection = editRow;
            // Rebuilding rewrites the Status column so the "Active" label moves to the new run.
            RegenerateData();
        }

        private void SetButton_Click(object sender, EventArgs e)
        {
            var editRow = mCurrentSelection;
            if (editRow < 0 || editRow >= nextRunIndex)
            {
                return;
            }
            mChangesMade = true;
            // The base run is the one labelled "Base" on the next rebuild.
            mProfile.scanB = editRow;
            RegenerateData();
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            var editRow = mCurrentSelection;
            if (editRow < 0 || editRow >= nextRunIndex)
            {
                return;
            }
            mChangesMade = true;
            // The selection index is kept; after the rebuild it points at the run that followed
            // the deleted one, or at "Next Scan".
            mProfile.DeleteRun(editRow);
            RegenerateData();
        }

        /// <summary>
        /// Only marks the file out of date here; nothing in this dialog marks it up to date again.
        /// </summary>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            if (mChangesMade)
            {
                // The parameters object is the place the unsaved state is handed to the rest of
                // the program.
                mC4d.savedFileUpToDate = false;
            }
            Close();
        }

        /// <summary>
        /// Needs no selection; it acts on the base setting itself.
        /// </summary>
        private void ClearButton_Click(object sender, EventArgs e)
        {
            mChangesMade = true;
            // The rebuild reselects a row and so calls UpdateNotes, which decides from scanB
            // whether Clear Base stays enabled.
            mProfile.ClearB();
            RegenerateData();
        }

        /// <summary>
        /// Also records index as the current selection. Clear Base is usable only while a base scan
        /// is set (scanB &gt;= 0).
        /// </summary>
        private void UpdateNotes(int index)
        {
           // With no profile the Clear Base button is disabled too.
           if (mProfile != null && mProfile.scanB >= 0)
            {
                ClearButton.Enabled = true;
            }
            else
            {
                ClearButton.Enabled = false;
            }
           
            mCurrentSelection = index;
            // A click on a column header reports row index -1.
            if (mCurrentSelection == -1 || index > nextRunIndex)
            {
                groupBox1.Text = "No scan selected";
                scanNotesTextBox.Text = "";
                scanNotesTextBox.Enabled = false;
                UseConfiguratio.Enabled = false;
                DeleteButton.Enabled = false;
                SetButton.Enabled = false;
                SetAButton.Enabled = false;
                DateLabel.Text = "";
            }
            else
            {
                scanNotesTextBox.Enabled = true;
                // The "Next Scan" row can carry notes, but no run-level action applies to it.
                if (index == nextRunIndex)
                {
                    groupBox1.Text = "Notes for next scan";
                    scanNotesTextBox.Text = mProfile.notesForNextRun;
                    DateLabel.Text = "";
                    UseConfiguratio.Enabled = false;
                    DeleteButton.Enabled = false;
                    SetButton.Enabled = false;
                    SetAButton.Enabled = false;
                }
                else
                {
                    UseConfiguratio.Enabled = true;
                    SetButton.Enabled = true;
                    DeleteButton.Enabled = true;
                    SetAButton.Enabled = true;
                    groupBox1.Text = "Notes for scan " + (mCurrentSelection + 1);
                    // The stored notes replace whatever text was left in the box from the previous
                    // row.
                    scanNotesTextBox.Text = mProfile.GetIndex(mCurrentSelection).Notes;
                    string LastTime = "";
                    // A run without a recorded start time still shows the "Time Recorded:" prefix,
                    // followed by nothing.
                    if (mProfile.GetIndex(mCurrentSelection).StartTime != null)
                    {
                        LastTime = mProfile.GetIndex(mCurrentSelection).StartTime;
                    }
                    DateLabel.Text = "Time Recorded: " + LastTime;
                }
            }
        }

        /// <summary>
        /// Only mouse clicks on cells call UpdateNotes here.
        /// </summary>
        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks pass -1 and clear the panel.
            UpdateNotes(e.RowIndex);
        }

        /// <summary>
        /// Keeps the selection in step when the current row moves by keyboard.
        /// </summary>
        private void dataGridView1_CurrentCellChanged(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentCell != null)
            {
                // CurrentCell is null while the grid is empty or being rebound, so those moves are
                // ignored.
                UpdateNotes(dataGridView1.CurrentCell.RowIndex);
            }
        }

        /// <summary>
        /// The notes are written back on every leave. mChangesMade is set only when the text
        /// actually differs.
        /// </summary>
        private void scanNotesTextBox_Leave(object sender, EventArgs e)
        {
            // Real runs lie below the run count. The "Next Scan" row, whose index equals the run
            // count, falls to the next branch.
            if (mCurrentSelection != -1 && mCurrentSelection < mProfile.GetTotalRuns())
            {
                // The notes go to the run in mCurrentSelection, so this must run before a click on
                // another row changes it.
                if (!scanNotesTextBox.Text.Equals(mProfile.GetIndex(mCurrentSelection).Notes))
                {
                    mChangesMade = true;
                }
                mProfile.GetIndex(mCurrentSelection).Notes = scanNotesTextBox.Text;
            }
            else if (mCurrentSelection == nextRunIndex)
            {
                // Compared the other way round from the run branch, so the stored next-run notes
                // are the object whose Equals is called.
                if (!mProfile.notesForNextRun.Equals(scanNotesTextBox.Text))
                {
                    mChangesMade = true;
                }
                mProfile.notesForNextRun = scanNotesTextBox.Text;
            }
        }

        /// <summary>
        /// No title-bar close box, so CloseButton is the only way out and the unsaved-changes flag
        /// is always handed on.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                var myCp = base.CreateParams;
                // Adds a class-style bit instead of replacing the styles the base form chose.
                myCp.ClassStyle |= CP_NOCLOSE_BUTTON;

                return myCp;
            }
        }

        /// <summary>
        /// The Win32 CS_NOCLOSE class style.
        /// </summary>
        private const int CP_NOCLOSE_BUTTON = 512;


        /// <summary>
        /// Settings are copied only when the run has stored settings with a non-zero fileVersion.
        /// UpdateStepControls runs between the step fields and the combo-box indices.
        /// </summary>
        private void UseConfiguratio_Click(object sender, EventArgs e)
        {
            // Same row rule as the edit buttons: real runs only.
            if (mCurrentSelection < 0 || mCurrentSelection >= nextRunIndex) return;

            // A fileVersion of 0 is treated the same as having no stored settings.
            if (mProfile.GetIndex(mCurrentSelection).c4dSettingsForRun != null && mProfile.GetIndex(mCurrentSelection).c4dSettingsForRun.fileVersion != 0)
            {
                C4DParameters runSettings = mProfile.GetIndex(mCurrentSelection).c4dSettingsForRun;
                // These copies go into the shared parameters, not the profile, and this handler
                // does not set mChangesMade.
                mC4d.stepDecades = runSettings.stepDecades;
                mC4d.voltageStep = runSettings.voltageStep;
                mC4d.HG_OFF = runSettings.HG_OFF;
                mC4d.HG_On = runSettings.HG_On;
                mParent.UpdateStepControls();
                mC4d.FreqStartComboBoxIndexUI = runSettings.FreqStartComboBoxIndexUI;
                mC4d.FreqEndComboBoxIndexUI = runSettings.FreqEndComboBoxIndexUI;
                mC4d.VoltageEndComboBoxIndexUI = runSettings.VoltageEndComboBoxIndexUI;
                mC4d.VoltageStartComboBoxIndexUI = runSettings.VoltageStartComboBoxIndexUI;
                mC4d.SG_OFF = runSettings.SG_OFF;
                mC4d.SG_On = runSettings.SG_On;
                // Called once, after every field has been copied, so the main window rebuilds its
                // controls from the finished set of values.
                mParent.SetUpAdvControls(true,C4DProfilerV2.UIChanged.Both);

            }
        }

        /// <summary>
        /// Editing only the serial number does not set mChangesMade.
        /// </summary>
        private void C4DSerialNumber_Leave(object sender, EventArgs e)
        {
            // Written on every leave, whether or not the text changed.
            mProfile.C4DSerialNumber = C4DSerialNumber.Text;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base call also disposes the controls added to this form.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RunSelection));
            dataGridView1 = new System.Windows.Forms.DataGridView();
            SetAButton = new System.Windows.Forms.Button();
            SetButton = new System.Windows.Forms.Button();
            DeleteButton = new System.Windows.Forms.Button();
            CloseButton = new System.Windows.Forms.Button();
            ClearButton = new System.Windows.Forms.Button();
            scanNotesTextBox = new System.Windows.Forms.RichTextBox();
            DateLabel = new System.Windows.Forms.Label();
            groupBox1 = new System.Windows.Forms.GroupBox();
            UseConfiguratio = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            C4DSerialNumber = new System.Windows.Forms.TextBox();
            groupBox2 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;        
            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridView1.BackgroundColor = System.Drawing.SystemColors.ButtonHighlight;        
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Location = new System.Drawing.Point(12, 12);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.Size = new System.Drawing.Size(235, 284);
            dataGridView1.TabIndex = 0;
            dataGridView1.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridView1_CellClick);
            dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridView1_CellContentClick);
            dataGridView1.CurrentCellChanged += new System.EventHandler(dataGridView1_CurrentCellChanged);
            // 
            // SetAButton
            // 
            SetAButton.Anchor =  AnchorStyles.Bottom | AnchorStyles.Left;
            SetAButton.Location = new System.Drawing.Point(12, 302);
            SetAButton.Name = "SetAButton";
            SetAButton.Size = new System.Drawing.Size(75, 23);
            SetAButton.TabIndex = 1;
            SetAButton.Text = "Set Active";
            SetAButton.UseVisualStyleBackColor = true;
            SetAButton.Click += new System.EventHandler(SetAButton_Click);
            // 
            // SetButton
            // 
            SetButton.Anchor =  AnchorStyles.Bottom | AnchorStyles.Left;
            SetButton.Location = new System.Drawing.Point(93, 302);
            SetButton.Name = "SetButton";
            SetButton.Size = new System.Drawing.Size(75, 23);
            SetButton.TabIndex = 2;
            SetButton.Text = "Set Base";
            SetButton.UseVisualStyleBackColor = true;
            SetButton.Click += new System.EventHandler(SetButton_Click);
            // 
            // DeleteButton
            // 
            DeleteButton.Anchor =  AnchorStyles.Bottom | AnchorStyles.Left;
            DeleteButton.Location = new System.Drawing.Point(12, 331);
            DeleteButton.Name = "DeleteButton";
            DeleteButton.Size = new System.Drawing.Size(75, 23);
            DeleteButton.TabIndex = 3;
            DeleteButton.Text = "Delete Scan";
            DeleteButton.UseVisualStyleBackColor = true;
            DeleteButton.Click += new System.EventHandler(DeleteButton_Click);
            // 
            // CloseButton
            // 
            CloseButton.Anchor =  AnchorStyles.Bottom | AnchorStyles.Right;
            CloseButton.Location = new System.Drawing.Point(597, 331);
            CloseButton.Name = "CloseButton";
            CloseButton.Size = new System.Drawing.Size(75, 23);
            CloseButton.TabIndex = 4;
            CloseButton.Text = "Close";
            CloseButton.UseVisualStyleBackColor = true;
            CloseButton.Click += new System.EventHandler(CloseButton_Click);
            // 
            // ClearButton
            // 
            ClearButton.Anchor =  AnchorStyles.Bottom | AnchorStyles.Left ;
            ClearButton.Location = new System.Drawing.Point(172, 302);
            ClearButton.Name = "ClearButton";
            ClearButton.Size = new System.Drawing.Size(75, 23);
            ClearButton.TabIndex = 5;
            ClearButton.Text = "Clear Base";
            ClearButton.UseVisualStyleBackColor = true;
            ClearButton.Click += new System.EventHandler(ClearButton_Click);
            // 
            // scanNotesTextBox
            // 
            scanNotesTextBox.Anchor =  AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            scanNotesTextBox.Location = new System.Drawing.Point(6, 31);
            scanNotesTextBox.Name = "scanNotesTextBox";
            scanNotesTextBox.Size = new System.Drawing.Size(407, 169);
            scanNotesTextBox.TabIndex = 7;
            scanNotesTextBox.Text = "";
            scanNotesTextBox.Leave += new System.EventHandler(scanNotesTextBox_Leave);
            // 
            // DateLabel
            // 
            DateLabel.AutoSize = true;
            DateLabel.Location = new System.Drawing.Point(6, 15);
            DateLabel.Name = "DateLabel";
            DateLabel.Size = new System.Drawing.Size(35, 13);
            DateLabel.TabIndex = 9;
            DateLabel.Text = "label1";
            // 
            // groupBox1
            // 
            groupBox1.Anchor =  AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right; 
            groupBox1.Controls.Add(DateLabel);
            groupBox1.Controls.Add(scanNotesTextBox);
            groupBox1.Location = new System.Drawing.Point(253, 90);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(419, 206);
            groupBox1.TabIndex = 10;
            groupBox1.TabStop = false;
            groupBox1.Text = "Data";
            // 
            // UseConfiguratio
            // 
            UseConfiguratio.Anchor =  AnchorStyles.Bottom | AnchorStyles.Left ;
            UseConfiguratio.Location = new System.Drawing.Point(93, 331);
            UseConfiguratio.Name = "UseConfiguratio";
            UseConfiguratio.Size = new System.Drawing.Size(154, 23);
            UseConfiguratio.TabIndex = 11;
            UseConfiguratio.Text = "Use Configuration";
            UseConfiguratio.UseVisualStyleBackColor = true;
            UseConfiguratio.Click += new System.EventHandler(UseConfiguratio_Click);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 26);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(96, 13);
            label1.TabIndex = 12;
            label1.Text = "C4D serial number:";
            // 
            // C4DSerialNumber
            // 
            C4DSerialNumber.Anchor =  AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            C4DSerialNumber.Location = new System.Drawing.Point(108, 23);
            C4DSerialNumber.MaxLength = 64;
            C4DSerialNumber.Name = "C4DSerialNumber";
            C4DSerialNumber.Size = new System.Drawing.Size(304, 20);
            C4DSerialNumber.TabIndex = 13;
            C4DSerialNumber.Leave += new System.EventHandler(C4DSerialNumber_Leave);
            // 
            // groupBox2
            // 
            groupBox2.Anchor =  AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox2.Controls.Add(C4DSerialNumber);
            groupBox2.Controls.Add(label1);
            groupBox2.Location = new System.Drawing.Point(254, 19);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(418, 65);
            groupBox2.TabIndex = 14;
            groupBox2.TabStop = false;
            groupBox2.Text = "Device Information";
            // 
            // RunSelection
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(684, 362);
            Controls.Add(groupBox2);
            Controls.Add(UseConfiguratio);
            Controls.Add(groupBox1);
            Controls.Add(ClearButton);
            Controls.Add(CloseButton);
            Controls.Add(DeleteButton);
            Controls.Add(SetButton);
            Controls.Add(SetAButton);
            Controls.Add(dataGridView1);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MinimumSize = new System.Drawing.Size(700, 400);
            Name = "RunSelection";
            ShowInTaskbar = false;
            Text = "Scan Selection";
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        #region Private Variables

        private IContainer components;
        /// <summary>
        /// Row index equals run index because sorting and user-added rows are off.
        /// </summary>
        private DataGridView dataGridView1;
        private Button SetAButton;
        private Button SetButton;
        private Button DeleteButton;
        private Button CloseButton;
        private Button ClearButton;
        /// <summary>
        /// Notes editor for the selected row; disabled when no row is selected.
        /// </summary>
        private RichTextBox scanNotesTextBox;
        private Label DateLabel;
        private GroupBox groupBox1;
        /// <summary>
        /// "Use Configuration" button; enabled only for real runs.
        /// </summary>
        private Button UseConfiguratio;
        private Label label1;
        /// <summary>
        /// Serial number box, limited to 64 characters.
        /// </summary>
        private TextBox C4DSerialNumber;
        private GroupBox groupBox2;

        #endregion
    }
}
