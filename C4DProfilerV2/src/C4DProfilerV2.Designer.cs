using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using SolmeZa.PrintPreview;
using SolmeZa.WindForms;

namespace C4DProfilerV2
{

    partial class C4DProfilerV2
    {

        private void printToolStripButton_Click(object sender, System.EventArgs e)
        {
            Print(false);            
        }

        private void printPreviewButton_Click(object sender, System.EventArgs e)
        {
            Print(true);
        }

        private void Print(bool preview)
        {
            // Put up the serial number
            var t = chart1.Titles[0].Text;
            if (mC4D_Controler != null && mC4D_Controler.Profile != null)
            {
                chart1.Titles[0].Text = "C4D Serial Number:" + mC4D_Controler.Profile.C4DSerialNumber;
            }
            else
            {
                chart1.Titles[0].Text = "C4D Serial Number:";
            }

            PrintDialog dlgPrint = new PrintDialog();



            PrintingManager theManger = chart1.Printing;
            dlgPrint.PrinterSettings = theManger.PrintDocument.PrinterSettings;
            dlgPrint.PrinterSettings.DefaultPageSettings.Landscape = true;

            if (preview)
            {
                using (AppPrintPreviewDialog ppd = new AppPrintPreviewDialog())
                {
                    ppd.Document = theManger.PrintDocument;
                    ppd.ShowDialog();
                }
            }
            else if (dlgPrint.ShowDialog() == DialogResult.OK)
            {
                theManger.PrintDocument.PrinterSettings = dlgPrint.PrinterSettings;
                theManger.Print(false);
            }
            chart1.Titles[0].Text = t;

        }

        private void CopyChartToClipboard()
        {

            // Remove the Title
            chart1.Titles[0].Visible = false; ;
            using (Graphics g = this.CreateGraphics())
            using (Metafile m = new Metafile(g.GetHdc(), EmfType.EmfPlusDual))
            {
                g.ReleaseHdc();
                using (Graphics gg = Graphics.FromImage(m))
                {
                    var pritingBerry = chart1.BackColor;
                    chart1.BackColor = Color.Transparent;
                    chart1.Printing.PrintPaint(gg, this.ClientRectangle);
                // Restore Berry        
                chart1.BackColor = pritingBerry;
            }
                SolmeZa.ClipboardMetafileHelper.PutEnhMetafileOnClipboard(this.Handle, m);
            }
            chart1.Titles[0].Visible = true;
        }
        // Check to see if need saving, return true to continue
        private bool CheckCurrentFile()
        {
            if (C4dParameters.sampling == true)
                return false;

            if (C4dParameters.savedFileUpToDate == false)
            {
                DialogResult rs = MessageBox.Show(this, "Do you want to save changes?", " C4D Profiler V2", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                switch (rs)
                {
                    case DialogResult.Cancel:
                        return false;
                    case DialogResult.Yes:
                        this.SaveFile(SaveTypeE.saveE);
                        // Goes on only when the save went through.
                        return C4dParameters.savedFileUpToDate;
                }
                C4dParameters.savedFileUpToDate = true;
            }
            return true;
        }
        private void newFileClicked(object sender, System.EventArgs e)
        {
            if (!CheckCurrentFile())
                return;


            mC4D_Controler = new C4D_Controler(ref _c4d);
            C4dParameters.fileName = string.Empty;
            this.SetUpGraph();
            UpdateControls();
        }
        private void SaveError(string message)
        {
            string msg = "Error saving file";
            if (!String.IsNullOrEmpty(message))
                msg = msg + ":\n" + message;

            MessageBox.Show(msg,
                            "C4D App",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
        }

        private enum SaveTypeE { saveE, saveAs };
        private void SaveFile(SaveTypeE type)
        {
            if (type == SaveTypeE.saveE)
            {
                if (string.IsNullOrEmpty(C4dParameters.fileName) || C4dParameters.fullFilePath == string.Empty)
                {
                    type = SaveTypeE.saveAs;
                }
            }


            saveFileDialogC4D.FileName = Path.GetFileName(C4dParameters.fileName);
            if (mC4D_Controler == null || mC4D_Controler.Profile == null || mC4D_Controler.Profile.Empty())
            {
                MessageBox.Show(this, "No data available to save.", "Cannot save.", MessageBoxButtons.OK);
                return;
            }
            if (type == SaveTypeE.saveAs)
            {
                // Display the dialog. If the user clicks OK, create 
                // the new file.
                if (saveFileDialogC4D.ShowDialog() != DialogResult.OK)
                    return;
                C4dParameters.fullFilePath = saveFileDialogC4D.FileName;
            }
            try
            {
                string forSaving = C4dParameters.fileName;
                if (type == SaveTypeE.saveAs)
                {
                    forSaving = saveFileDialogC4D.FileName;
                }

                // Create Folder if it does not exist
                var fi = new FileInfo(forSaving);
                var pathParent = fi.Directory;
                if (!pathParent.Exists)
                {
                    // Then Create the directory
                    pathParent.Create();
                }

                C4dParameters.fileName = forSaving;
                // So to is not say to save, once the file is written
                C4dParameters.savedFileUpToDate = mC4D_Controler.Profile.SaveToFile(forSaving, C4dParameters);
            }
            catch (ArgumentNullException amex)
            {
                SaveError(amex.Message);
            }
            catch (InvalidOperationException iopex)
            {
                SaveError(iopex.Message);
            }
            catch (IOException ioex)
            {
                SaveError(ioex.Message);
            }
            catch (UnauthorizedAccessException uaex)
            {
                SaveError(uaex.Message);
            }

            RecentsToolStripMenuItem.AddRecentItem(C4dParameters.fullFilePath);
            UpdateAppName();
        }

        private void SaveTextButton_Click(object sender, EventArgs e)
        {
            saveTextFileDialog.FileName = Path.GetFileNameWithoutExtension(Path.GetFileName(C4dParameters.fileName)) + ".txt";
            if (mC4D_Controler == null || mC4D_Controler.Profile == null || mC4D_Controler.Profile.Empty())
            {
                MessageBox.Show(this, "No data available to save.", "Cannot save.", MessageBoxButtons.OK);
                return;
            }
            if (saveTextFileDialog.ShowDialog() != DialogResult.OK)
                return;

            try
            {
                string fileName = saveTextFileDialog.FileName;
                var sb = GetInformationAsText();
                UTF8Encoding encoding = new UTF8Encoding();
                StreamWriter textOut = new StreamWriter(fileName, false, encoding);
                textOut.Write(sb.ToString());
                textOut.Close();
            }
            catch (ArgumentNullException amex)
            {
                SaveError(amex.Message);
            }
            catch (InvalidOperationException iopex)
            {
                SaveError(iopex.Message);
            }
            catch (IOException ioex)
            {
                SaveError(ioex.Message);
            }
            catch (UnauthorizedAccessException uaex)
            {
                SaveError(uaex.Message);
            }

        }

        private StringBuilder GetInformationAsText()
        {
            bool hasScanA = mC4D_Controler.GetCountA() > 0;
            if (!hasScanA)
            {
                return new StringBuilder("");
            }

            int count = mC4D_Controler.GetCountA();
            bool hasScanB = mC4D_Controler.GetCountB() > 0 &&

                            (mC4D_Controler.GetCountB() == mC4D_Controler.GetCountA()) &&
                            (!mC4D_Controler.IsA_AndB_theSame());

            if (!hasScanA)
                return new StringBuilder();

            ProfilerPlan aPlan = null;
            if (hasScanA)
                aPlan = mC4D_Controler.Profile.GetA();

            int exactSize = 0;
            if (aPlan != null)
                exactSize = (aPlan.Count() + 1) * 70;

            StringBuilder sb = new StringBuilder(exactSize);

            string date = "Date recorded" + "\t"
                          + mC4D_Controler.Profile.GetA().StartTime.ToString();
            string headers = "Frequency (Hz)" + "\t" + "Amplitude (%)" + "\t" + "Head Gain" + "\t" + "Result (V)" + "\t"
                    + "Reference Result (V)" + "\t" + "Difference (V)";

            sb.AppendLine(date);
            sb.AppendLine(headers);
            if (aPlan != null)
            {


                for (int x = 0; x < count; x++)
                {
                    StringBuilder line = new StringBuilder();
                    line.Append(aPlan.ProfilerData[x].Settings.Frequency.ToString(CultureInfo.InvariantCulture) + "\t");
                    line.Append(aPlan.ProfilerData[x].Settings.Amplitude.ToString() + "\t");
                    line.Append((aPlan.ProfilerData[x].Settings.HG ? "1" : "0") + "\t");
                    line.Append((hasScanA ? mC4D_Controler.Profile.GetA().ProfilerData[x].Raw.ToString("N6") : "") + "\t");
                    line.Append((hasScanB ? mC4D_Controler.Profile.GetB().ProfilerData[x].Raw.ToString("N6") : "") + "\t");
                    line.Append((hasScanA && hasScanB ? (mC4D_Controler.Profile.GetA().ProfilerData[x].Raw - mC4D_Controler.Profile.GetB().ProfilerData[x].Raw).ToString("N6") : "") + "\t");
                    sb.AppendLine(line.ToString());
                }
            }

            return sb;
        }

        private void saveFileClicked(object sender, System.EventArgs e)
        {
            SaveFile(SaveTypeE.saveE);
        }

        private void FileOpenC4D(string filename)
        {
            
            // Stop Show of Welecome Center on this one
            fileLoadedDontShowWelecomeCenter = true;

            if (!CheckCurrentFile())
                return;

            if (C4dParameters.sampling)
                return;


            try
            {
                if (!System.IO.File.Exists(filename))
                {
                    return;
                }

                if (mC4D_Controler == null)
                {
                    mC4D_Controler = new C4D_Controler(ref _c4d);
                }

                mC4D_Controler.Profile = C4DProfile.CreateFromFile(filename);

                // Restore to the same value
                bool saveSampling = C4dParameters.canSampling;
                int saveChanSeleted = C4dParameters.ChannelSeleted;
                _c4d = mC4D_Controler.Profile.c4DSettingForSaving;
                C4dParameters.fileName = C4dParameters.fullFilePath = filename;
                C4dParameters.canSampling = saveSampling;
                C4dParameters.savedFileUpToDate = true;

                int newIndex;
                int newChannel;
                if (!mDeviceManager.CheckChannel(C4dParameters.ChannelSeleted, out newIndex, out newChannel))
                {
                    C4dParameters.ChannelSeleted = newChannel;
                }

                if (newIndex >= 0 && newIndex < channelComboBox.Items.Count)
                    channelComboBox.SelectedIndex = newIndex;
                // Store current Voltage / Freq values
                int x = C4dParameters.VoltageStartComboBoxIndexUI;
                int y = C4dParameters.VoltageEndComboBoxIndexUI;
                int m = C4dParameters.FreqStartComboBoxIndexUI;
                int n = C4dParameters.FreqEndComboBoxIndexUI;
                this.SetUpControls(true);
                this.UpdateControls();

                // Restore same start/end valuse for Voltage/Freq
                if (FreqStartComboBox.Items.Count > m)
                    FreqStartComboBox.SelectedIndex = C4dParameters.FreqStartComboBoxIndexUI = m;

                if (FreqEndComboBox.Items.Count > n)
                    FreqEndComboBox.SelectedIndex = C4dParameters.FreqEndComboBoxIndexUI = n;

                if (VoltageStartComboBox.Items.Count > x)
                    VoltageStartComboBox.SelectedIndex = C4dParameters.VoltageStartComboBoxIndexUI = x;

                if (VoltageEndComboBox.Items.Count > y)
                    VoltageEndComboBox.SelectedIndex = C4dParameters.VoltageEndComboBoxIndexUI = y;

                this.GraphRedraw();
                this.GraphSelectionButtonSetup();

                RecentsToolStripMenuItem.AddRecentItem(filename);
            }
            catch (ArgumentNullException amex)
            {
                SaveError(amex.Message);
            }
            catch (InvalidOperationException iopex)
            {
                SaveError(iopex.Message);
            }
        }
        private void openToolStripButton_Click(object sender, System.EventArgs e)
        {
            //Open up a File 
            profileOpenFileDialog.FileName = "";
            if (profileOpenFileDialog.ShowDialog() != DialogResult.OK)
                return;
            String filename = profileOpenFileDialog.FileName;

            FileOpenC4D(filename);
        }

        private void SaveImageToolStripButton_Click(object sender, EventArgs e)
        {
            profilerImageSaveFileDialog.FileName = Path.GetFileNameWithoutExtension(Path.GetFileName(C4dParameters.fileName)) + ".png";
            if (profilerImageSaveFileDialog.ShowDialog() != DialogResult.OK)
                return;
            var value = chart1.Titles[0].Text;
            // Need to Ad Score Card
            if (mC4D_Controler.Profile.GetA() == null)
            {
                chart1.Titles[0].Text = "Filename:" + Path.GetFileName(profilerImageSaveFileDialog.FileName);
            }
            else
            {
                chart1.Titles[0].Text = "Filename:" + Path.GetFileName(profilerImageSaveFileDialog.FileName) + "  Date recorded: " + mC4D_Controler.Profile.GetA().StartTime.ToString();
            }
            try
            {
                chart1.SaveImage(profilerImageSaveFileDialog.FileName, ImageFormat.Png);
            }
            catch (Exception exex)  // GDI+ gives a failed write as a generic error
            {
                SaveError(exex.Message);
            }
            chart1.Titles[0].Text = value;
        }
        #region Menu Stip


        private void helpToolStripButton_Click(object sender, System.EventArgs e)
        {
            this.contentsToolStripMenuItem_Click(sender, null);
        }

        private void newToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.newFileClicked(sender, e);
        }

        private void openToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.openToolStripButton_Click(sender, e);
        }

        private void saveToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SaveFile(SaveTypeE.saveE);
        }

        private void saveAsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SaveFile(SaveTypeE.saveAs);

        }


        private void printToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            printToolStripButton_Click(sender, e);
        }

        private void printPreviewToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            printPreviewButton_Click(sender, e);
        }

        private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            Application.Exit();
        }

        private void copyToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            string text = GetInformationAsText().ToString();
            // With no scan there is no text, which the clipboard refuses.
            if (text.Length > 0)
                Clipboard.SetText(text);
        }

        private void copyImageToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            CopyChartToClipboard();
        }

        private void scanListToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.runSelectionButton_MouseClick(sender, null);
        }

        private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            Dialogs.About dlg = new Dialogs.About(this.mDeviceInterface.GetHardWareDetails(), mDeviceManager);
            dlg.ShowDialog();
        }

        private void contentsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            String startPath = Application.StartupPath + @"\Documentation\C4D Profiler V2 User Manual.pdf";
            if (File.Exists(startPath))
            {
                try
                {
                    System.Diagnostics.Process.Start(startPath);
                }
                catch
                { }
            }
        }

        private void openDemoFolderToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            string folder = Path.Combine( Path.GetDirectoryName(Application.ExecutablePath), "Demo Files");
            if (!Directory.Exists(folder))
                return;
            string windowsDir = Environment.GetEnvironmentVariable("WINDIR");
            System.Diagnostics.Process prc = new System.Diagnostics.Process();
            prc.StartInfo.FileName = windowsDir + "\\explorer.exe";
            prc.StartInfo.Arguments = folder;
            prc.Start();

        }

        #endregion

        #region Menu Strip Second

        private void saveAsTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SaveTextButton_Click(sender, e);
        }

        private void saveAsImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SaveImageToolStripButton_Click(sender, e);
        }

        private void OpenHardWareManualFolder_Click(object sender, EventArgs e)
        {
            string folder = Path.Combine( Path.GetDirectoryName( Application.ExecutablePath), "Documentation");
            if (!Directory.Exists(folder))
                return;

            string windowsDir = Environment.GetEnvironmentVariable("WINDIR");
            System.Diagnostics.Process prc = new System.Diagnostics.Process();
            prc.StartInfo.FileName = windowsDir + "\\explorer.exe";
            prc.StartInfo.Arguments = folder;
            prc.Start();
        }
        #endregion

      #region Windows Form Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public System.Windows.Forms.DataVisualization.Charting.Chart chart1;
        private System.Windows.Forms.Button RunButton;
        private System.Windows.Forms.ComboBox StepDecadeComboBox;
        private System.Windows.Forms.ComboBox VoltageComboBox;
        private System.Windows.Forms.CheckBox HG_ONCheckBox;
        private System.Windows.Forms.CheckBox HG_Off_CheckBox;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.CheckBox slopecheckBox;
        private System.Windows.Forms.Label FreqEndComboBoxText;
        private System.Windows.Forms.ComboBox FreqEndComboBox;
        private System.Windows.Forms.ComboBox FreqStartComboBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox VoltageStartComboBox;
        private System.Windows.Forms.ComboBox VoltageEndComboBox;
        private System.Windows.Forms.Button buttonSetB;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton newToolStripButton;
        private System.Windows.Forms.ToolStripButton openToolStripButton;
        private System.Windows.Forms.ToolStripButton saveToolStripButton;
        private System.Windows.Forms.ToolStripButton printToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator;
        private System.Windows.Forms.ToolStripButton copyToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton helpToolStripButton;
        private CheckBox buttonB;
        private CheckBox buttonA_B;
        private ToolStripButton zeroButton;
        private GroupBox groupBox2;
        private SaveFileDialog saveFileDialogC4D;
        private OpenFileDialog profileOpenFileDialog;
        private ToolStripButton SaveImageToolStripButton;
        private SaveFileDialog profilerImageSaveFileDialog;
        private Label label3;
        private Label label4;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton SaveTextButton;
        private ToolStripButton printPreviewButton;
        private SaveFileDialog saveTextFileDialog;
        private ComboBox channelComboBox;
        private Label label1;
        private RadioButton runSelectionButton;
        private ToolStripDropDownButton RunDropDownButton;
        private ToolStripMenuItem runSelectionToolStripMenuItem;
        private ToolStripStatusLabel backStatusLabel;
        private ToolStripStatusLabel forwardStatusLabel;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem printToolStripMenuItem;
        private ToolStripMenuItem printPreviewToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem copyImageToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem scanListToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem contentsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem openDemoFolderToolStripMenuItem;
        private ToolStripMenuItem saveAsTextToolStripMenuItem;
        private ToolStripMenuItem saveAsImageToolStripMenuItem;
        private ToolStripMenuItem OpenHardWareManualFolder;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem checkForUpdatesToolStripMenuItem;
        private ToolStripMenuItem softwareUpdatesOptionsToolStripMenuItem;
        private ToolStripMenuItem c4DConfiguratorToolStripMenuItem;
        private GroupBox groupBox3;
        private Label label5;
        private ToolStripButton toolStripMontiorMode;
        private ToolStripButton toolStripWelcomeCentre;
        private ToolStripMenuItem monitorWindowToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripMenuItem welcomeCenterToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator8;
        private RecentFilesMenuItem RecentsToolStripMenuItem;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea3 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend3 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series7 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.DataPoint dataPoint21 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(1.000012D, 2.000015D);
            System.Windows.Forms.DataVisualization.Charting.DataPoint dataPoint22 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(2D, 2D);
            System.Windows.Forms.DataVisualization.Charting.DataPoint dataPoint23 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(3D, 1D);
            System.Windows.Forms.DataVisualization.Charting.DataPoint dataPoint24 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(4D, 5D);
            System.Windows.Forms.DataVisualization.Charting.DataPoint dataPoint25 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(6D, 2D);
            System.Windows.Forms.DataVisualization.Charting.Title datePointTitle = new System.Windows.Forms.DataVisualization.Charting.Title();
            System.Windows.Forms.DataVisualization.Charting.Title additionalTitle = new System.Windows.Forms.DataVisualization.Charting.Title();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(C4DProfilerV2));
            this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.RecentsToolStripMenuItem = new RecentFilesMenuItem(this.FileOpenC4D);
            this.StepDecadeComboBox = new System.Windows.Forms.ComboBox();
            this.VoltageComboBox = new System.Windows.Forms.ComboBox();
            this.HG_ONCheckBox = new System.Windows.Forms.CheckBox();
            this.HG_Off_CheckBox = new System.Windows.Forms.CheckBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.backStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.RunDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.runSelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.forwardStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.slopecheckBox = new System.Windows.Forms.CheckBox();
            this.FreqEndComboBoxText = new System.Windows.Forms.Label();
            this.FreqEndComboBox = new System.Windows.Forms.ComboBox();
            this.FreqStartComboBox = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.VoltageStartComboBox = new System.Windows.Forms.ComboBox();
            this.VoltageEndComboBox = new System.Windows.Forms.ComboBox();
            this.buttonSetB = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.runSelectionButton = new System.Windows.Forms.RadioButton();
            this.channelComboBox = new System.Windows.Forms.ComboBox();
            this.buttonA_B = new System.Windows.Forms.CheckBox();
            this.buttonB = new System.Windows.Forms.CheckBox();
            this.RunButton = new System.Windows.Forms.Button();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.newToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.openToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.saveToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.SaveTextButton = new System.Windows.Forms.ToolStripButton();
            this.SaveImageToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.printToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.printPreviewButton = new System.Windows.Forms.ToolStripButton();
            this.copyToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.zeroButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.helpToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripMontiorMode = new System.Windows.Forms.ToolStripButton();
            this.toolStripWelcomeCentre = new System.Windows.Forms.ToolStripButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.saveFileDialogC4D = new System.Windows.Forms.SaveFileDialog();
            this.profileOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.profilerImageSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.saveTextFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printPreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scanListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.c4DConfiguratorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.monitorWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenHardWareManualFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.openDemoFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.checkForUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.softwareUpdatesOptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.welcomeCenterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // chart1
            // 
            this.chart1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chart1.BorderlineColor = System.Drawing.Color.Black;
            this.chart1.BorderlineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Solid;
            chartArea3.AxisX.LineWidth = 3;
            chartArea3.AxisY.LineWidth = 3;
            chartArea3.BorderWidth = 3;
            chartArea3.CursorY.Interval = 0.1D;
            chartArea3.CursorY.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Milliseconds;
            chartArea3.CursorY.IsUserEnabled = true;
            chartArea3.CursorY.IsUserSelectionEnabled = true;
            chartArea3.Name = "ChartArea1";
            this.chart1.ChartAreas.Add(chartArea3);
            this.chart1.Cursor = System.Windows.Forms.Cursors.Cross;
            legend3.Name = "Legend1";
            this.chart1.Legends.Add(legend3);
            this.chart1.Location = new System.Drawing.Point(12, 138);
            this.chart1.Name = "chart1";
            this.chart1.Palette = System.Windows.Forms.DataVisualization.Charting.ChartColorPalette.Berry;
            series7.BorderColor = System.Drawing.Color.FromArgb(192, 255, 192);
            series7.ChartArea = "ChartArea1";
            series7.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.StepLine;
            series7.LabelBackColor = System.Drawing.Color.FromArgb(0, 192, 192);
            series7.Legend = "Legend1";
            series7.MarkerBorderColor = System.Drawing.Color.FromArgb(192, 64, 0);
            series7.MarkerBorderWidth = 3;
            series7.MarkerColor = System.Drawing.Color.Blue;
            series7.Name = "Series1";
            dataPoint21.BackImageTransparentColor = System.Drawing.Color.FromArgb(0, 192, 0);
            dataPoint21.BorderWidth = 3;
            dataPoint21.Color = System.Drawing.Color.FromArgb(0, 192, 192);
            dataPoint21.MarkerColor = System.Drawing.Color.FromArgb(0, 192, 192);
            series7.Points.Add(dataPoint21);
            series7.Points.Add(dataPoint22);
            series7.Points.Add(dataPoint23);
            series7.Points.Add(dataPoint24);
            series7.Points.Add(dataPoint25);
            this.chart1.Series.Add(series7);
            this.chart1.Size = new System.Drawing.Size(1036, 540);
            this.chart1.TabIndex = 1;
            this.chart1.Text = "____";
            datePointTitle.Alignment = System.Drawing.ContentAlignment.TopCenter;
            datePointTitle.BackColor = System.Drawing.Color.LightCyan;
            datePointTitle.Name = "DataPoint:";
            additionalTitle.BorderColor = System.Drawing.Color.Black;
            additionalTitle.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Bottom;
            additionalTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            additionalTitle.Name = "Title1";
            additionalTitle.Visible = false;
            this.chart1.Titles.Add(datePointTitle);
            this.chart1.Titles.Add(additionalTitle);
            this.chart1.Customize += new System.EventHandler(this.chart1_Customize);
            this.chart1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chart1_MouseDown);
            this.chart1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.chart1_MouseMove);
            // 
            // StepDecadeComboBox
            // 
            this.StepDecadeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.StepDecadeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StepDecadeComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StepDecadeComboBox.FormattingEnabled = true;
            this.StepDecadeComboBox.Location = new System.Drawing.Point(92, 26);
            this.StepDecadeComboBox.Name = "StepDecadeComboBox";
            this.StepDecadeComboBox.Size = new System.Drawing.Size(90, 23);
            this.StepDecadeComboBox.TabIndex = 16;
            this.StepDecadeComboBox.SelectedIndexChanged += new System.EventHandler(this.StepDecadeComboBox_SelectedIndexChanged);
            // 
            // VoltageComboBox
            // 
            this.VoltageComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.VoltageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.VoltageComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.VoltageComboBox.FormattingEnabled = true;
            this.VoltageComboBox.Location = new System.Drawing.Point(92, 53);
            this.VoltageComboBox.Name = "VoltageComboBox";
            this.VoltageComboBox.Size = new System.Drawing.Size(90, 23);
            this.VoltageComboBox.TabIndex = 17;
            this.VoltageComboBox.SelectedIndexChanged += new System.EventHandler(this.VoltageComboBox_SelectedIndexChanged);
            // 
            // HG_ONCheckBox
            // 
            this.HG_ONCheckBox.AutoCheck = false;
            this.HG_ONCheckBox.AutoSize = true;
            this.HG_ONCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HG_ONCheckBox.Location = new System.Drawing.Point(15, 27);
            this.HG_ONCheckBox.Name = "HG_ONCheckBox";
            this.HG_ONCheckBox.Size = new System.Drawing.Size(67, 20);
            this.HG_ONCheckBox.TabIndex = 21;
            this.HG_ONCheckBox.Text = "HG On";
            this.HG_ONCheckBox.UseVisualStyleBackColor = true;
            this.HG_ONCheckBox.Click += new System.EventHandler(this.HG_ONCheckBox_Click);
            // 
            // HG_Off_CheckBox
            // 
            this.HG_Off_CheckBox.AutoCheck = false;
            this.HG_Off_CheckBox.AutoSize = true;
            this.HG_Off_CheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HG_Off_CheckBox.Location = new System.Drawing.Point(15, 52);
            this.HG_Off_CheckBox.Name = "HG_Off_CheckBox";
            this.HG_Off_CheckBox.Size = new System.Drawing.Size(66, 20);
            this.HG_Off_CheckBox.TabIndex = 22;
            this.HG_Off_CheckBox.Text = "HG Off";
            this.HG_Off_CheckBox.UseVisualStyleBackColor = true;
            this.HG_Off_CheckBox.Click += new System.EventHandler(this.HG_Off_CheckBox_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.backStatusLabel,
            this.RunDropDownButton,
            this.forwardStatusLabel,
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 681);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1060, 22);
            this.statusStrip1.TabIndex = 26;
            this.statusStrip1.Text = "statusStrip";
            // 
            // backStatusLabel
            // 
            this.backStatusLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.backStatusLabel.Image = global::C4DProfilerV2.Properties.Resources.GoToPrevious;
            this.backStatusLabel.Name = "backStatusLabel";
            this.backStatusLabel.Size = new System.Drawing.Size(16, 17);
            this.backStatusLabel.Text = "Go back";
            this.backStatusLabel.Click += new System.EventHandler(this.backStatusLabel_Click);
            // 
            // RunDropDownButton
            // 
            this.RunDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.RunDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.runSelectionToolStripMenuItem});
            this.RunDropDownButton.Image = ((System.Drawing.Image)(resources.GetObject("RunDropDownButton.Image")));
            this.RunDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.RunDropDownButton.Name = "RunDropDownButton";
            this.RunDropDownButton.Size = new System.Drawing.Size(96, 20);
            this.RunDropDownButton.Text = "Scan Selection";
            this.RunDropDownButton.DropDownOpened += new System.EventHandler(this.RunDropDownButton_DropDownOpened);
            this.RunDropDownButton.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.RunDropDownButton_DropDownItemClicked);
            // 
            // runSelectionToolStripMenuItem
            // 
            this.runSelectionToolStripMenuItem.Name = "runSelectionToolStripMenuItem";
            this.runSelectionToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.runSelectionToolStripMenuItem.Text = "Scan Selection";
            // 
            // forwardStatusLabel
            // 
            this.forwardStatusLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.forwardStatusLabel.Image = global::C4DProfilerV2.Properties.Resources.GoToNextHS;
            this.forwardStatusLabel.Name = "forwardStatusLabel";
            this.forwardStatusLabel.Size = new System.Drawing.Size(16, 17);
            this.forwardStatusLabel.Text = "Go forward";
            this.forwardStatusLabel.Click += new System.EventHandler(this.forwardStatusLabel_Click);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(16, 17);
            this.toolStripStatusLabel1.Text = "   ";
            // 
            // slopecheckBox
            // 
            this.slopecheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.slopecheckBox.AutoSize = true;
            this.slopecheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.slopecheckBox.Location = new System.Drawing.Point(84, 22);
            this.slopecheckBox.Name = "slopecheckBox";
            this.slopecheckBox.Size = new System.Drawing.Size(90, 26);
            this.slopecheckBox.TabIndex = 33;
            this.slopecheckBox.Text = "Show Slope";
            this.slopecheckBox.UseVisualStyleBackColor = true;
            this.slopecheckBox.CheckedChanged += new System.EventHandler(this.slopecheckBox_CheckedChanged);
            // 
            // FreqEndComboBoxText
            // 
            this.FreqEndComboBoxText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.FreqEndComboBoxText.AutoSize = true;
            this.FreqEndComboBoxText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FreqEndComboBoxText.Location = new System.Drawing.Point(289, 7);
            this.FreqEndComboBoxText.Name = "FreqEndComboBoxText";
            this.FreqEndComboBoxText.Size = new System.Drawing.Size(29, 15);
            this.FreqEndComboBoxText.TabIndex = 37;
            this.FreqEndComboBoxText.Text = "End";
            // 
            // FreqEndComboBox
            // 
            this.FreqEndComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.FreqEndComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FreqEndComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FreqEndComboBox.FormattingEnabled = true;
            this.FreqEndComboBox.Location = new System.Drawing.Point(289, 25);
            this.FreqEndComboBox.Name = "FreqEndComboBox";
            this.FreqEndComboBox.Size = new System.Drawing.Size(90, 23);
            this.FreqEndComboBox.TabIndex = 35;
            this.FreqEndComboBox.SelectedIndexChanged += new System.EventHandler(this.FreqEndComboBox_SelectedIndexChanged);
            // 
            // FreqStartComboBox
            // 
            this.FreqStartComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.FreqStartComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FreqStartComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FreqStartComboBox.FormattingEnabled = true;
            this.FreqStartComboBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.FreqStartComboBox.Location = new System.Drawing.Point(192, 25);
            this.FreqStartComboBox.Name = "FreqStartComboBox";
            this.FreqStartComboBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.FreqStartComboBox.Size = new System.Drawing.Size(90, 23);
            this.FreqStartComboBox.TabIndex = 34;
            this.FreqStartComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.FreqStartComboBox_DrawItem);
            this.FreqStartComboBox.SelectedIndexChanged += new System.EventHandler(this.FreqStartComboBox_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(191, 7);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(39, 15);
            this.label7.TabIndex = 39;
            this.label7.Text = "Begin";
            // 
            // VoltageStartComboBox
            // 
            this.VoltageStartComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.VoltageStartComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.VoltageStartComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.VoltageStartComboBox.FormattingEnabled = true;
            this.VoltageStartComboBox.Location = new System.Drawing.Point(191, 52);
            this.VoltageStartComboBox.Name = "VoltageStartComboBox";
            this.VoltageStartComboBox.Size = new System.Drawing.Size(90, 23);
            this.VoltageStartComboBox.TabIndex = 38;
            this.VoltageStartComboBox.SelectedIndexChanged += new System.EventHandler(this.VoltageStartComboBox_SelectedIndexChanged);
            // 
            // VoltageEndComboBox
            // 
            this.VoltageEndComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.VoltageEndComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.VoltageEndComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.VoltageEndComboBox.FormattingEnabled = true;
            this.VoltageEndComboBox.Location = new System.Drawing.Point(289, 51);
            this.VoltageEndComboBox.Name = "VoltageEndComboBox";
            this.VoltageEndComboBox.Size = new System.Drawing.Size(90, 23);
            this.VoltageEndComboBox.TabIndex = 40;
            this.VoltageEndComboBox.SelectedIndexChanged += new System.EventHandler(this.VoltageEndComboBox_SelectedIndexChanged);
            // 
            // buttonSetB
            // 
            this.buttonSetB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSetB.Location = new System.Drawing.Point(276, 22);
            this.buttonSetB.Name = "buttonSetB";
            this.buttonSetB.Size = new System.Drawing.Size(90, 26);
            this.buttonSetB.TabIndex = 46;
            this.buttonSetB.Text = "Set Base";
            this.buttonSetB.UseVisualStyleBackColor = true;
            this.buttonSetB.Click += new System.EventHandler(this.buttonSetB_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.groupBox1.Controls.Add(this.runSelectionButton);
            this.groupBox1.Controls.Add(this.channelComboBox);
            this.groupBox1.Controls.Add(this.buttonA_B);
            this.groupBox1.Controls.Add(this.buttonB);
            this.groupBox1.Controls.Add(this.buttonSetB);
            this.groupBox1.Controls.Add(this.slopecheckBox);
            this.groupBox1.Controls.Add(this.RunButton);
            this.groupBox1.Location = new System.Drawing.Point(14, 56);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(372, 80);
            this.groupBox1.TabIndex = 48;
            this.groupBox1.TabStop = false;
            // 
            // runSelectionButton
            // 
            this.runSelectionButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.runSelectionButton.AutoCheck = false;
            this.runSelectionButton.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.runSelectionButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.runSelectionButton.Location = new System.Drawing.Point(180, 23);
            this.runSelectionButton.Name = "runSelectionButton";
            this.runSelectionButton.Size = new System.Drawing.Size(90, 26);
            this.runSelectionButton.TabIndex = 53;
            this.runSelectionButton.TabStop = true;
            this.runSelectionButton.Text = "Scan list";
            this.runSelectionButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.runSelectionButton.UseVisualStyleBackColor = true;
            this.runSelectionButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.runSelectionButton_MouseClick);
            // 
            // channelComboBox
            // 
            this.channelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.channelComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.channelComboBox.FormattingEnabled = true;
            this.channelComboBox.Location = new System.Drawing.Point(84, 51);
            this.channelComboBox.Name = "channelComboBox";
            this.channelComboBox.Size = new System.Drawing.Size(90, 24);
            this.channelComboBox.TabIndex = 54;
            this.channelComboBox.SelectedIndexChanged += new System.EventHandler(this.channelComboBox_SelectedIndexChanged);
            // 
            // buttonA_B
            // 
            this.buttonA_B.Appearance = System.Windows.Forms.Appearance.Button;
            this.buttonA_B.AutoCheck = false;
            this.buttonA_B.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.buttonA_B.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonA_B.Location = new System.Drawing.Point(180, 49);
            this.buttonA_B.Name = "buttonA_B";
            this.buttonA_B.Size = new System.Drawing.Size(90, 26);
            this.buttonA_B.TabIndex = 52;
            this.buttonA_B.Text = "Sub Base";
            this.buttonA_B.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.buttonA_B.UseVisualStyleBackColor = true;
            this.buttonA_B.Click += new System.EventHandler(this.buttonA_B_Click);
            // 
            // buttonB
            // 
            this.buttonB.Appearance = System.Windows.Forms.Appearance.Button;
            this.buttonB.AutoCheck = false;
            this.buttonB.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.buttonB.Enabled = false;
            this.buttonB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonB.Location = new System.Drawing.Point(276, 50);
            this.buttonB.Name = "buttonB";
            this.buttonB.Size = new System.Drawing.Size(90, 26);
            this.buttonB.TabIndex = 51;
            this.buttonB.Text = "Go to Base";
            this.buttonB.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.buttonB.UseVisualStyleBackColor = true;
            this.buttonB.Click += new System.EventHandler(this.buttonB_Click);
            // 
            // RunButton
            // 
            this.RunButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RunButton.Image = ((System.Drawing.Image)(resources.GetObject("RunButton.Image")));
            this.RunButton.Location = new System.Drawing.Point(6, 22);
            this.RunButton.Name = "RunButton";
            this.RunButton.Size = new System.Drawing.Size(60, 54);
            this.RunButton.TabIndex = 3;
            this.RunButton.UseVisualStyleBackColor = false;
            this.RunButton.Click += new System.EventHandler(this.Run_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripButton,
            this.openToolStripButton,
            this.toolStripSeparator3,
            this.saveToolStripButton,
            this.SaveTextButton,
            this.SaveImageToolStripButton,
            this.toolStripSeparator,
            this.printToolStripButton,
            this.printPreviewButton,
            this.copyToolStripButton,
            this.toolStripSeparator1,
            this.zeroButton,
            this.toolStripSeparator2,
            this.helpToolStripButton,
            this.toolStripMontiorMode,
            this.toolStripWelcomeCentre});
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1060, 25);
            this.toolStrip1.TabIndex = 49;
            this.toolStrip1.Text = "ReZero";
            // 
            // newToolStripButton
            // 
            this.newToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.newToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("newToolStripButton.Image")));
            this.newToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.newToolStripButton.Name = "newToolStripButton";
            this.newToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.newToolStripButton.Text = "&New";
            this.newToolStripButton.Click += new System.EventHandler(this.newFileClicked);
            // 
            // openToolStripButton
            // 
            this.openToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.openToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("openToolStripButton.Image")));
            this.openToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripButton.Name = "openToolStripButton";
            this.openToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.openToolStripButton.Text = "&Open";
            this.openToolStripButton.Click += new System.EventHandler(this.openToolStripButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // saveToolStripButton
            // 
            this.saveToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("saveToolStripButton.Image")));
            this.saveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripButton.Name = "saveToolStripButton";
            this.saveToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.saveToolStripButton.Text = "&Save";
            this.saveToolStripButton.Click += new System.EventHandler(this.saveFileClicked);
            // 
            // SaveTextButton
            // 
            this.SaveTextButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SaveTextButton.Image = ((System.Drawing.Image)(resources.GetObject("SaveTextButton.Image")));
            this.SaveTextButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SaveTextButton.Name = "SaveTextButton";
            this.SaveTextButton.Size = new System.Drawing.Size(23, 22);
            this.SaveTextButton.Text = "Save As Text";
            this.SaveTextButton.Click += new System.EventHandler(this.SaveTextButton_Click);
            // 
            // SaveImageToolStripButton
            // 
            this.SaveImageToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SaveImageToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("SaveImageToolStripButton.Image")));
            this.SaveImageToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SaveImageToolStripButton.Name = "SaveImageToolStripButton";
            this.SaveImageToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.SaveImageToolStripButton.Text = "Save Image";
            this.SaveImageToolStripButton.Click += new System.EventHandler(this.SaveImageToolStripButton_Click);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // printToolStripButton
            // 
            this.printToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.printToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("printToolStripButton.Image")));
            this.printToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printToolStripButton.Name = "printToolStripButton";
            this.printToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.printToolStripButton.Text = "&Print";
            this.printToolStripButton.Click += new System.EventHandler(this.printToolStripButton_Click);
            // 
            // printPreviewButton
            // 
            this.printPreviewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.printPreviewButton.Image = ((System.Drawing.Image)(resources.GetObject("printPreviewButton.Image")));
            this.printPreviewButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printPreviewButton.Name = "printPreviewButton";
            this.printPreviewButton.Size = new System.Drawing.Size(23, 22);
            this.printPreviewButton.Text = "Print Preview";
            this.printPreviewButton.Click += new System.EventHandler(this.printPreviewButton_Click);
            // 
            // copyToolStripButton
            // 
            this.copyToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.copyToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("copyToolStripButton.Image")));
            this.copyToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.copyToolStripButton.Name = "copyToolStripButton";
            this.copyToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.copyToolStripButton.Text = "&Copy";
            this.copyToolStripButton.Click += new System.EventHandler(this.copyToolStripButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // zeroButton
            // 
            this.zeroButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.zeroButton.Image = ((System.Drawing.Image)(resources.GetObject("zeroButton.Image")));
            this.zeroButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.zeroButton.Name = "zeroButton";
            this.zeroButton.Size = new System.Drawing.Size(35, 22);
            this.zeroButton.Text = "Zero";
            this.zeroButton.Click += new System.EventHandler(this.zeroButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // helpToolStripButton
            // 
            this.helpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.helpToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("helpToolStripButton.Image")));
            this.helpToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.helpToolStripButton.Name = "helpToolStripButton";
            this.helpToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.helpToolStripButton.Text = "He&lp";
            this.helpToolStripButton.Click += new System.EventHandler(this.helpToolStripButton_Click);
            // 
            // toolStripMontiorMode
            // 
            this.toolStripMontiorMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripMontiorMode.Image = global::C4DProfilerV2.Properties.Resources._1409_Monitor_16x16;
            this.toolStripMontiorMode.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripMontiorMode.Name = "toolStripMontiorMode";
            this.toolStripMontiorMode.Size = new System.Drawing.Size(23, 22);
            this.toolStripMontiorMode.Text = "Monitor Mode";
            this.toolStripMontiorMode.Click += new System.EventHandler(this.toolStripMontiorMode_Click);
            // 
            // toolStripWelcomeCentre
            // 
            this.toolStripWelcomeCentre.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripWelcomeCentre.Image = global::C4DProfilerV2.Properties.Resources.OrganizerHS;
            this.toolStripWelcomeCentre.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripWelcomeCentre.Name = "toolStripWelcomeCentre";
            this.toolStripWelcomeCentre.Size = new System.Drawing.Size(23, 22);
            this.toolStripWelcomeCentre.Text = "Welcome Centre";
            this.toolStripWelcomeCentre.Click += new System.EventHandler(this.toolStripWelcomeCentre_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.VoltageComboBox);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.FreqEndComboBoxText);
            this.groupBox2.Controls.Add(this.StepDecadeComboBox);
            this.groupBox2.Controls.Add(this.FreqStartComboBox);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.FreqEndComboBox);
            this.groupBox2.Controls.Add(this.VoltageStartComboBox);
            this.groupBox2.Controls.Add(this.VoltageEndComboBox);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Location = new System.Drawing.Point(659, 56);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(389, 80);
            this.groupBox2.TabIndex = 50;
            this.groupBox2.TabStop = false;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(89, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 15);
            this.label1.TabIndex = 55;
            this.label1.Text = "Steps";
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(15, 55);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 16);
            this.label4.TabIndex = 52;
            this.label4.Text = "Amplitude:";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(11, 28);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(75, 16);
            this.label3.TabIndex = 51;
            this.label3.Text = "Frequency:";
            // 
            // saveFileDialogC4D
            // 
            this.saveFileDialogC4D.Filter = "C4D Profile Data (*.c4d2prof)|*.c4d2prof|All Files (*.*)|*.*";
            // 
            // profileOpenFileDialog
            // 
            this.profileOpenFileDialog.FileName = "profileOpenFileDialog";
            this.profileOpenFileDialog.Filter = "C4D Profile Data (*.c4d2prof)|*.c4d2prof|All Files (*.*)|*.*";
            // 
            // profilerImageSaveFileDialog
            // 
            this.profilerImageSaveFileDialog.Filter = "PNG Image (*.png)|*.png|All Files (*.*)|*.*";
            // 
            // saveTextFileDialog
            // 
            this.saveTextFileDialog.Filter = "C4D Text File (*.txt)|*.txt|All Files (*.*)|*.*";
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1060, 24);
            this.menuStrip1.TabIndex = 51;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.RecentsToolStripMenuItem,
            this.toolStripSeparator4,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.saveAsTextToolStripMenuItem,
            this.saveAsImageToolStripMenuItem,
            this.toolStripSeparator5,
            this.printToolStripMenuItem,
            this.printPreviewToolStripMenuItem,
            this.toolStripSeparator6,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("newToolStripMenuItem.Image")));
            this.newToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.newToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.newToolStripMenuItem.Text = "&New";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("openToolStripMenuItem.Image")));
            this.openToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.openToolStripMenuItem.Text = "&Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(147, 6);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("saveToolStripMenuItem.Image")));
            this.saveToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.saveAsToolStripMenuItem.Text = "Save As";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // saveAsTextToolStripMenuItem
            // 
            this.saveAsTextToolStripMenuItem.Name = "saveAsTextToolStripMenuItem";
            this.saveAsTextToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.saveAsTextToolStripMenuItem.Text = "Save As &Text";
            this.saveAsTextToolStripMenuItem.Click += new System.EventHandler(this.saveAsTextToolStripMenuItem_Click);
            // 
            // saveAsImageToolStripMenuItem
            // 
            this.saveAsImageToolStripMenuItem.Name = "saveAsImageToolStripMenuItem";
            this.saveAsImageToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.saveAsImageToolStripMenuItem.Text = "Save As &Image";
            this.saveAsImageToolStripMenuItem.Click += new System.EventHandler(this.saveAsImageToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(147, 6);
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("printToolStripMenuItem.Image")));
            this.printToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.printToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.printToolStripMenuItem.Text = "&Print";
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // printPreviewToolStripMenuItem
            // 
            this.printPreviewToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("printPreviewToolStripMenuItem.Image")));
            this.printPreviewToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printPreviewToolStripMenuItem.Name = "printPreviewToolStripMenuItem";
            this.printPreviewToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.printPreviewToolStripMenuItem.Text = "Print Pre&view";
            this.printPreviewToolStripMenuItem.Click += new System.EventHandler(this.printPreviewToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(147, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.copyImageToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.editToolStripMenuItem.Text = "&Edit";
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("copyToolStripMenuItem.Image")));
            this.copyToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.copyToolStripMenuItem.Text = "&Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // copyImageToolStripMenuItem
            // 
            this.copyImageToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("copyImageToolStripMenuItem.Image")));
            this.copyImageToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.copyImageToolStripMenuItem.Name = "copyImageToolStripMenuItem";
            this.copyImageToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.I)));
            this.copyImageToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.copyImageToolStripMenuItem.Text = "Copy As &Image";
            this.copyImageToolStripMenuItem.Click += new System.EventHandler(this.copyImageToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.scanListToolStripMenuItem,
            this.c4DConfiguratorToolStripMenuItem,
            this.monitorWindowToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // scanListToolStripMenuItem
            // 
            this.scanListToolStripMenuItem.Name = "scanListToolStripMenuItem";
            this.scanListToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.scanListToolStripMenuItem.Text = "Scan &List…";
            this.scanListToolStripMenuItem.Click += new System.EventHandler(this.scanListToolStripMenuItem_Click);
            // 
            // c4DConfiguratorToolStripMenuItem
            // 
            this.c4DConfiguratorToolStripMenuItem.Name = "c4DConfiguratorToolStripMenuItem";
            this.c4DConfiguratorToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.c4DConfiguratorToolStripMenuItem.Text = "&C4D Configurator…";
            this.c4DConfiguratorToolStripMenuItem.Click += new System.EventHandler(this.c4DConfiguratorToolStripMenuItem_Click);
            // 
            // monitorWindowToolStripMenuItem
            // 
            this.monitorWindowToolStripMenuItem.Name = "monitorWindowToolStripMenuItem";
            this.monitorWindowToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.monitorWindowToolStripMenuItem.Text = "&Monitor Window…";
            this.monitorWindowToolStripMenuItem.Click += new System.EventHandler(this.monitorWindowToolStripMenuItem_Click_1);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contentsToolStripMenuItem,
            this.OpenHardWareManualFolder,
            this.openDemoFolderToolStripMenuItem,
            this.toolStripSeparator7,
            this.checkForUpdatesToolStripMenuItem,
            this.softwareUpdatesOptionsToolStripMenuItem,
            this.toolStripSeparator9,
            this.welcomeCenterToolStripMenuItem,
            this.toolStripSeparator8,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // contentsToolStripMenuItem
            // 
            this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
            this.contentsToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.contentsToolStripMenuItem.Text = "&User Manual";
            this.contentsToolStripMenuItem.Click += new System.EventHandler(this.contentsToolStripMenuItem_Click);
            // 
            // OpenHardWareManualFolder
            // 
            this.OpenHardWareManualFolder.Name = "OpenHardWareManualFolder";
            this.OpenHardWareManualFolder.Size = new System.Drawing.Size(236, 22);
            this.OpenHardWareManualFolder.Text = "Open Hardware Manual Folder";
            this.OpenHardWareManualFolder.Click += new System.EventHandler(this.OpenHardWareManualFolder_Click);
            // 
            // openDemoFolderToolStripMenuItem
            // 
            this.openDemoFolderToolStripMenuItem.Name = "openDemoFolderToolStripMenuItem";
            this.openDemoFolderToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.openDemoFolderToolStripMenuItem.Text = "Open &Demo Folder";
            this.openDemoFolderToolStripMenuItem.Click += new System.EventHandler(this.openDemoFolderToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(233, 6);
            // 
            // checkForUpdatesToolStripMenuItem
            // 
            this.checkForUpdatesToolStripMenuItem.Name = "checkForUpdatesToolStripMenuItem";
            this.checkForUpdatesToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.checkForUpdatesToolStripMenuItem.Text = "Check for &updates";
            this.checkForUpdatesToolStripMenuItem.Click += new System.EventHandler(this.checkForUpdatesToolStripMenuItem_Click);
            // 
            // softwareUpdatesOptionsToolStripMenuItem
            // 
            this.softwareUpdatesOptionsToolStripMenuItem.Name = "softwareUpdatesOptionsToolStripMenuItem";
            this.softwareUpdatesOptionsToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.softwareUpdatesOptionsToolStripMenuItem.Text = "Software updates &options";
            this.softwareUpdatesOptionsToolStripMenuItem.Click += new System.EventHandler(this.softwareUpdatesOptionsToolStripMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(233, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.aboutToolStripMenuItem.Text = "&About C4D Profiler…";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.HG_Off_CheckBox);
            this.groupBox3.Controls.Add(this.HG_ONCheckBox);
            this.groupBox3.Location = new System.Drawing.Point(566, 59);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(87, 77);
            this.groupBox3.TabIndex = 59;
            this.groupBox3.TabStop = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(12, 8);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(39, 15);
            this.label5.TabIndex = 56;
            this.label5.Text = "Gains";
            // 
            // welcomeCenterToolStripMenuItem
            // 
            this.welcomeCenterToolStripMenuItem.Name = "welcomeCenterToolStripMenuItem";
            this.welcomeCenterToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.welcomeCenterToolStripMenuItem.Text = "&Welcome Center…";
            this.welcomeCenterToolStripMenuItem.ToolTipText = "Welcome Center";
            this.welcomeCenterToolStripMenuItem.Click += new System.EventHandler(this.toolStripWelcomeCentre_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(233, 6);
            // 
            // C4DProfilerV2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1060, 703);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.chart1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(900, 600);
            this.Name = "C4DProfilerV2";
            this.Text = "C4D Profiler V2";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.C4DProfilerV2_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
