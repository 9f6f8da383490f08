/*
 * Main form logic for profiling a C4D channel: the constructor runs the device selector, builds a
 * serial, USB or hardware-free analysis interface, fills the controls and creates the controller
 * that owns the profile. A scan is a chain of calls. Run_Click zeroes the channel and calls
 * PrepareToSample, then SamplerNext programs amplitude, frequency and head gain for the
 * controller's next sample and asks for a block of readings. The device's completion callback
 * posts a stopped-scan message, and its handler stores the average, plots it and calls SamplerNext
 * again until no sample is left. The shared state is the C4DParameters object in _c4d, which the
 * controller and dialogs receive by ref, and its sampling flag enables or disables most of the UI.
 * GraphRedraw rebuilds the chart from the stored samples, with one series per amplitude and gain
 * combination, and then fits the axes.
 */
using C4DInterface;
using C4DProfilerV2.Dialogs;
using SolmeZa;
using SolmeZa.WindForms;
using cylaRia;
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.Settings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms; 
using System.Windows.Forms.DataVisualization.Charting;
using SoftwareUpdateLibrary;

using Microsoft.Win32;
using System.Globalization;
using System.Threading;
using System.Data;
using SolmeZa.PrintPreview;
using System.Drawing.Drawing2D;

namespace C4DProfilerV2
{

    public partial class C4DProfilerV2 : CommonFormHelpers
    {
        #region Properties and private variables
        /// <summary>
        /// Every method reads the shared parameters through this property. The controller and the
        /// run-selection dialog get the backing field by ref, and FileOpenC4D replaces the field
        /// with the settings stored in a loaded profile.
        /// </summary>
        private C4DParameters C4dParameters { get { return _c4d; } }
        private IDevInterface mDeviceInterface = null;
        /// <summary>
        /// Owns the current profile, with its scans, base scan and current selection. The
        /// constructor creates it after the controls are set up, and newFileClicked replaces it.
        /// Many handlers dereference it without a null check.
        /// </summary>
        private C4D_Controler mC4D_Controler = null;
        /// <summary>
        /// Assigned only in the constructor after a device is chosen, so it stays null when Quit is
        /// picked. QuitChosen reports exactly that case. UpdateStatus, the channel handlers and the
        /// zero button all read it without a null check.
        /// </summary>
        readonly private DeviceManager mDeviceManager = null;
        /// <summary>
        /// Passed to the ECorderSpeed constructor in SamplingSpeed, either as the serial speed
        /// itself or as the speed requested from the hardware sampling tools.
        /// </summary>
        public const Int16 Default_ecorder_sampling_speed = 12;
        /// <summary>
        /// Exists only while the serial port is being set up in the constructor. CloseLoadingWindow
        /// hides it and clears the reference.
        /// </summary>
        Dialogs.DeviceLoading deviceLoading = null;                
        /// <summary>
        /// OnFormClosing sets this flag when it cancels the close. CallC4DConfigurator clears it,
        /// calls Close, and launches the configurator only if the flag is still false afterwards.
        /// </summary>
        private bool mDidUserCancelTheQuit = false;
        Dialogs.eCorderStartUp startUpDialog = null;
        private SoftwareUpdateI SoftwareUpdateI = null;
        /// <summary>
        /// FileOpenC4D sets this before any of its checks. It is read only by the non-USB Shown
        /// handler, so a file given on the command line or dropped on the form suppresses the
        /// welcome center.
        /// </summary>
        private bool fileLoadedDontShowWelecomeCenter = false;
        #endregion

        #region Init, UI Setups and Closing         
        /// <summary>
        /// Sample currently being measured. SamplerNext moves the old value into previousSample
        /// before fetching the next one. The stopped-scan handler writes the averaged reading into
        /// this sample and plots it against previousSample.
        /// </summary>
        private ProfilerSample CurrentSample = null;
        private ProfilerSample previousSample = null;
        /// <summary>
        /// Called to pas requests from Application.Args 
        /// </summary>
        /// <param name="args"></param>
        public void ApendArgs(string[] args)
        {
            // A null argument array is ignored.
            if (args == null)
                return;
            // Only a two-entry array is handled, and the second entry is treated as the file. A
            // path is opened only when its extension passes FileTest.
            if (args.Count() == 2)
            {
                // 2nd value should the the profile to open
                if (FileTest(args[1]))
                {
                    FileOpenC4D(args[1]);
                }
            }
        }

        /// <summary>
        /// Builds "AssemblyName (version)", with the version text formatted by
        /// CommonFormHelpers.VersionString.
        /// </summary>
        public static string AppAndVersionString()
        {
            return Assembly.GetExecutingAssembly().GetName().Name + " (" +
                CommonFormHelpers.VersionString(Assembly.GetExecutingAssembly().GetName().Version) + ")";
        }
        
        public void UpdateAppName()
        {
            // The title shows the application and version, plus a space and the file name without
            // its folder when fileName is not null.
            this.Text = this.Text = AppAndVersionString() + (C4dParameters != null && C4dParameters.fileName != null ? " " + Path.GetFileName(C4dParameters.fileName) : "");
        }


        /// <summary>
        /// Adds the serial devices to the selector dialog first and the attached USB devices after
        /// them.
        /// </summary>
        public void FindAllDevices(Dialogs.DeviceSelector dialog)
        {
            SolmeZa.DebugLogging.DebugWriteLine(IssueLevelE.Info, "FindAllDevices Stating");
            C4DSerialLib.SerialInterfaceC4D serialIn = new C4DSerialLib.SerialInterfaceC4D();
            IEDaqLimitedAccessI mDevice = new UsbDeviceInterface("");
            SolmeZa.DebugLogging.DebugWriteLine(IssueLevelE.Info, "FindAllDevices Getting list {0}", serialIn == null);
            List<C4DInterface.C4DSharedStruct> listOfSerialDevice = null;
            if (serialIn != null)
            {
                listOfSerialDevice = serialIn.GetListOfDevices();
                dialog.AddDevices(listOfSerialDevice);
            }

            SolmeZa.DebugLogging.DebugWriteLine(IssueLevelE.Info, "FindAllDevices Adding list usb");
            var listOfAttchedDevices = mDevice.GetListOfAttachedDevices(usingInBetweenData: false);
            SolmeZa.DebugLogging.DebugWriteLine(IssueLevelE.Info, "FindAllDevices Adding list");
            dialog.AddDevices(listOfAttchedDevices);
            SolmeZa.DebugLogging.DebugWriteLine(IssueLevelE.Info, "FindAllDevices going");
        }

        /// <summary>
        /// True when Quit was chosen in the device selector, so the form was not set up.
        /// </summary>
        public bool QuitChosen { get { return mDeviceManager == null; } }

        private enum DeviceState { ComPort, USBPort, AnalysisMode, Quit };
        /// <summary>
        /// Returns how the form should talk to hardware and sets mDeviceInterface to match. With a
        /// single device found the dialog is not shown and that device is used.
        /// </summary>
        private DeviceState FindAllDevicesDialog()
        {
            
            DeviceState returnType = DeviceState.AnalysisMode;

            Dialogs.DeviceSelector dialog = new Dialogs.DeviceSelector(this);
            
            FindAllDevices(dialog);

            C4DSharedStruct picked = null;
            if (dialog.OnlyOneDevice())
            {
                picked = dialog.ReturnFirstDevice();
            }
            else
            {
                dialog.ShowDialog();                
                picked = dialog.PickedDevice();
            }
            // With nothing picked, the Quit selection ends setup and the Analysis selection
            // installs the hardware-free AnalysisMode interface. Any other selection falls through
            // to the serial branch below with a null device.
            if (picked == null)
            {
                if (dialog.SelectionPicked() == Dialogs.DeviceSelector.QuitSelection)
                {                    
                    return DeviceState.Quit;
                }
                // no Hardware Device found
                if (picked == null && dialog.SelectionPicked() == Dialogs.DeviceSelector.AnalysisSelection)
                {
                    mDeviceInterface = new AnalysisMode();
                    return DeviceState.AnalysisMode; 
                }
            }

            // The picked device's MUsb flag selects the USB interface. Every other case, including
            // a null pick that reaches this point, builds a serial interface.
            if (picked != null && picked.MUsb)
            {
                mDeviceInterface = new UsbInterfaceV2(this);
                returnType = DeviceState.USBPort;
            }
            else
            {
                mDeviceInterface = new C4DSerialLib.SerialInterfaceC4D();
                
                returnType = DeviceState.ComPort;
            }
            mDeviceInterface.DeviceSelected(picked);

            return returnType;
        }

        /// <summary>
        /// Calling this with no loading window shown only clears the reference.
        /// </summary>
        private void CloseLoadingWindow()
        {
            if (deviceLoading != null)
            {
                deviceLoading.Hide();
            }
            deviceLoading = null;          
        }

        /// <summary>
        /// Runs on the worker thread that the constructor starts for USB devices. It posts a status
        /// message, connects, passes the channel pairs from SetUpC4DDevices to the device manager,
        /// and finally posts the setup-changed message. That last message is addressed to the
        /// primary windows thread, where the constructor's handler enables sampling and rebuilds
        /// the channel list.
        /// </summary>
        private void usbDeviceStartup()
        {
            NotificationCenterV2.GetNc().RegisterEvent(new EventMessageV2(
                                           InterfaceFactoryNS.ClassId.PowerLabPortal,
                                           InterfaceFactoryNS.ClassId.ECorderPortalMB,
                                           InterfaceFactoryNS.RalvivoThreadsV2.PrimaryWindowsThread,
                                           InterfaceFactoryNS.MessageId.RefreshOpenMenuItems,
                                           InterfaceFactoryNS.PayLoadType.String,
                                           string.Format("Initializing e-corder"),
                                           InterfaceFactoryNS.PayLoadType.None,
                                           null)
                                       );

            Thread.Sleep(100);

            mDeviceInterface.ConnectUsb();

            // The cast relies on the constructor starting this thread only in the USBPort state,
            // where mDeviceInterface was built as UsbInterfaceV2.
            List<KeyValuePair<int, int>> usbSetUpValues = ((UsbInterfaceV2)mDeviceInterface).SetUpC4DDevices();
            NotificationCenterV2.GetNc().RegisterEvent(new EventMessageV2(
                                                                       InterfaceFactoryNS.ClassId.PowerLabPortal,
                                                                       InterfaceFactoryNS.ClassId.ECorderPortalMB,
                                                                       InterfaceFactoryNS.RalvivoThreadsV2.PrimaryWindowsThread,
                                                                       InterfaceFactoryNS.MessageId.RefreshOpenMenuItems,
                                                                       InterfaceFactoryNS.PayLoadType.String,
                                                                       string.Format("Initializing e-corder"),
                                                                       InterfaceFactoryNS.PayLoadType.None,
                                                                       null)
                                                                   );
            mDeviceManager.SetUSB(usbSetUpValues);
            
            NotificationCenterV2.GetNc().RegisterEvent(    new EventMessageV2(
                                            InterfaceFactoryNS.ClassId.PowerLabPortal,
                                            InterfaceFactoryNS.ClassId.ECorderPortalMB,
                                            InterfaceFactoryNS.RalvivoThreadsV2.PrimaryWindowsThread,
                                            InterfaceFactoryNS.MessageId.PowerLabSetupChanged,
                                            PayLoadType.None, null,
                                                          PayLoadType.None, null));
        }

        /// <summary>
        /// Backing store for C4dParameters. It is passed by ref to the controller and the
        /// run-selection dialog, and FileOpenC4D may replace it with the settings from a loaded
        /// profile.
        /// </summary>
        private C4DParameters _c4d = new C4DParameters();

        /// <summary>
        /// 2Open is a File to OPen, if length == 0 then no file to Open
        /// </summary>
        /// <param name="file2Open"></param>
        public C4DProfilerV2(string file2Open)
        {
            // Must run first, because everything below uses the chart, the menu items and the
            // combo boxes that it creates.
            this.InitializeComponent();

            // Call Upgrade to update settings for new version, if applied.
            if (Properties.Settings.Default.UpdateSettings)
            {
                // Copies user settings from an earlier installed version. The flag is then cleared
                // and saved so the upgrade runs only once.
                Properties.Settings.Default.Upgrade();
                // To prevent looping upgrade, reset the setting after upgrading.
                Properties.Settings.Default.UpdateSettings = false;
                Properties.Settings.Default.Save();                
            }
         



            // Force creating of the Notification Center
            if (!this.IsHandleCreated)
                this.CreateHandle();
            // A window handle is forced to exist before the form is handed to the notification
            // center.
            NotificationCenterV2.CreateNotificationCenter(this);

            // Register Methods to be called when an event comes from usbinterface, ecorder or PowerLab Portal (this if for the ecorder)
            NotificationCenterV2.GetNc().Register(PowerLabUpdateStatusEvent,
                                                       InterfaceFactoryNS.ClassId.ECorderPortalMB);
            // The attached tooltip handler is empty, so the chart shows no tooltip text.
            chart1.GetToolTipText += Chart1_GetToolTipText; 

            // Stays disabled unless the serial setup below succeeds.
            c4DConfiguratorToolStripMenuItem.Enabled = false;

            // This may show the modal device selector before the form itself is visible.
            DeviceState deviceSelectState = FindAllDevicesDialog();

            

            // On Quit the constructor returns before mDeviceManager, the controller and the Shown
            // handler are set up, and they stay null; Program.Main then does not run the form.
            if (deviceSelectState == DeviceState.Quit)
            {
                // Returning here leaves mDeviceManager, the controller and the Shown handlers
                // unset.
                return;
            }

            mDeviceManager = new DeviceManager();
            // Enabled again by a successful serial setup, or by the setup-changed handler once a
            // device reports ready.
            toolStripMontiorMode.Enabled = false;

            if (deviceSelectState == DeviceState.ComPort && mDeviceInterface.IsSerialSource())
            {

                deviceLoading = new Dialogs.DeviceLoading();                

                deviceLoading.Show();
                deviceLoading.Refresh();

                // Unsupported devices are removed only when the port opened. The version and
                // channel list are read from the remaining devices.
                bool SetUpDone = ((C4DSerialLib.SerialInterfaceC4D)mDeviceInterface).SetUpComPort();

                if (SetUpDone)
                {
                    ((C4DSerialLib.SerialInterfaceC4D)mDeviceInterface).RemoveUnsupportedDevices();
                }

                if (SetUpDone)
                {
                    double deviceVersion = ((C4DSerialLib.SerialInterfaceC4D)mDeviceInterface).Version();
                    mDeviceManager.SetSerialChannels(((C4DSerialLib.SerialInterfaceC4D)mDeviceInterface).GetChanList(), deviceVersion);
                    CloseLoadingWindow();
                    // Warns only for versions strictly between 0 and 11. For example, 10.5 warns,
                    // while 11 or 0 do not.
                    if (deviceVersion < 11 && deviceVersion > 0)
                    {
                        MessageBox.Show(this, "This hardware device is not supported by this software, please update your hardware.", "Unsupported hardware (Version " + deviceVersion.ToString(CultureInfo.InvariantCulture) + ")", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }

                    
                    // Posts the same setup-changed message that the USB worker sends, so both
                    // paths update controls, sampling permission and the channel list through one
                    // handler.
                    NotificationCenterV2.GetNc().RegisterEvent(new EventMessageV2(
                                                                        InterfaceFactoryNS.ClassId.PowerLabPortal,
                                                                        InterfaceFactoryNS.ClassId.ECorderPortalMB,
                                                                        InterfaceFactoryNS.RalvivoThreadsV2.PrimaryWindowsThread,
                                                                        InterfaceFactoryNS.MessageId.PowerLabSetupChanged,
                                                                        InterfaceFactoryNS.PayLoadType.None, null,
                                                                                      InterfaceFactoryNS.PayLoadType.None, null));

                    c4DConfiguratorToolStripMenuItem.Enabled = true;
                    toolStripMontiorMode.Enabled = true;
                }
                else
                {
                    // The window is closed before the message box, so the box is not shown under
                    // the loading window.
                    CloseLoadingWindow();
                    MessageBox.Show(this, "Please check your C4D setup, another application may be using your device.", "No C4D Serial device available.", MessageBoxButtons.OK);
                }
            }
            
            // The chart area is rebuilt before the controls are filled and before any file is
            // loaded.
            this.SetUpGraph();

            // Analysis mode connects to nothing. USB connects on a worker thread, and the serial
            // interface connects here on the UI thread.
            if (deviceSelectState != DeviceState.AnalysisMode)
            {
                if (deviceSelectState == DeviceState.USBPort)
                {
                    Thread t = new Thread(new ThreadStart(usbDeviceStartup));
                    t.Start();
                }
                else
                {
                    mDeviceInterface.ConnectUsb();
                }
            }
            // The false argument makes the voltage and frequency lists fall back to their default
            // full ranges.
            this.SetUpControls(false);
            // Force Index Changed Event
            this.VoltageStartComboBox.SelectedIndex = C4dParameters.VoltageStartComboBoxIndexUI = 1;

            // Created after the controls so it starts from the parameter values the controls have
            // just written.
            this.mC4D_Controler = new C4D_Controler(ref _c4d);

            // USB sessions get the startup dialog and the no-device warning when the form is
            // shown. Every other session gets only the update check and the welcome center.
            if (deviceSelectState == DeviceState.USBPort && mDeviceInterface.IsUsbSource())
            {
                this.Shown += new System.EventHandler(this.C4DProfilerV2_Shown);
            }
            else
            {
                this.Shown += new System.EventHandler(this.C4DProfilerV2_ShownNonUSB);
            }

            //
            // Handle Drag and Drop
            //
            AllowDrop = true;
            // Drag and drop accepts a single profile file and opens it through the same path as
            // the menu.
            DragEnter += new DragEventHandler(this.Form1_DragEnter);
            DragDrop += new DragEventHandler(this.Form1_DragDrop);
            // An empty string means no file was requested.
            if (file2Open != String.Empty) 
            {                
                if (FileTest(file2Open))
                {
                    // start of up of file
                    FileOpenC4D(file2Open);
                }
            }
            
        }
        #region DragDrop Handlers
        void Form1_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops get the Copy effect. Anything else keeps the default None effect, so
            // the drop is refused.
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) { e.Effect = DragDropEffects.Copy; }
        }
        /// <summary>
        /// string.Equals is ordinal and case-sensitive here, so "run.c4d2prof" passes and
        /// "run.C4D2PROF" does not.
        /// </summary>
        private bool FileTest(String file)
        {
            // Is it a project file
            return System.IO.Path.GetExtension(System.IO.Path.GetFileName(file)).Equals(".c4d2prof");
        }
        void Form1_DragDrop(object sender, DragEventArgs e)
        {
            // Dropping more than one file, or a file with another extension, does nothing.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);            
            if (files.Count() == 1 && FileTest(files[0]))
            {
                // Set up the file to open after the UI is all setup
                FileOpenC4D(files[0]);               
            }                      
        }
        #endregion

        /// <summary>
        /// Runs its checks in a fixed order: a shutdown skips everything, a running scan must be
        /// stopped, unsaved data is offered for saving, and only then is the device disconnected.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            // During a Windows shutdown the prompts and the disconnect are both skipped.
            if (e.CloseReason == CloseReason.WindowsShutDown) return;

            if (C4dParameters.sampling == true)
            {
                var dlg = MessageBox.Show(this, "Stop sampling ?", "C4D is currently recording", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (dlg == DialogResult.Yes)
                {
                    // StopSamping resets the channel and the UI. The interface's own StopSampling
                    // call then follows it.
                    this.StopSamping();
                    mDeviceInterface.StopSampling();
                }
                else
                {
                    // Answering No keeps both the scan and the window running, and flags the
                    // cancel for CallC4DConfigurator.
                    e.Cancel = true;
                    mDidUserCancelTheQuit = true;
                    return;
                }
            }

            #region Did current file need saving
            if (C4dParameters.savedFileUpToDate == false)
            {
                DialogResult rs = MessageBox.Show(this, "Do you want to save your changes?", "C4D Profiler V2", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                switch (rs)
                {
                    case DialogResult.Yes:
                        // SaveFile leaves savedFileUpToDate false when the Save As dialog is
                        // cancelled or writing fails, so the check below keeps the window open.
                        SaveFile(SaveTypeE.saveE);
                        if (C4dParameters.savedFileUpToDate)
                            break;
                        // Not saved (Save As cancelled or failed): stay open.
                        e.Cancel = true;
                        mDidUserCancelTheQuit = true;
                        return;
                    case DialogResult.No:
                        break;
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        mDidUserCancelTheQuit = true;
                        return;
                }
            }
            #endregion

            // Called for every interface type, including serial and analysis, once closing is
            // allowed.
            mDeviceInterface.DisConnectUsb();
        }



        /// <summary>
        /// Shown handler for USB sessions. The modal startup dialog runs first, and device presence
        /// is checked only after it closes. An Ignore result from that dialog suppresses the
        /// missing-device message.
        /// </summary>
        private void C4DProfilerV2_Shown(object sender, EventArgs e)
        {
            UpdateAppName();
            startUpDialog = new Dialogs.eCorderStartUp();
            DialogResult rs = startUpDialog.ShowDialog();


            NotificationCenterV2.GetNc().RegisterEvent(new EventMessageV2(
                                            InterfaceFactoryNS.ClassId.PowerLabPortal,
                                            InterfaceFactoryNS.ClassId.ECorderPortalMB,
                                            InterfaceFactoryNS.RalvivoThreadsV2.PrimaryWindowsThread,
                                            InterfaceFactoryNS.MessageId.RefreshOpenMenuItems,
                                            InterfaceFactoryNS.PayLoadType.String,
                                            string.Format("Initializing e-corder"),
                                            InterfaceFactoryNS.PayLoadType.None,
                                            null));



            if (mDeviceManager.C4DAttached() == false && rs != DialogResult.Ignore)
            {
                MessageBox.Show(this, "No C4D Device was found, please check your setup and run C4D Profiler again.", "No C4D Device found.", MessageBoxButtons.OK,  MessageBoxIcon.Information);
            }
            
            
            // The update check and the optional welcome center come after the device check.
            OnStartUpSoftwareUpdates();
            // Set Up Welcome Center
            if (Properties.Settings.Default.ShowWelcomeCenterOnStartUp == true)
            {
                toolStripWelcomeCentre_Click(null, null);
            }

        }

        /// <summary>
        /// Shown handler for serial and analysis sessions. The welcome center is skipped when a
        /// file has already been opened at startup.
        /// </summary>
        private void C4DProfilerV2_ShownNonUSB(object sender, EventArgs e)
        {
            UpdateAppName();
            OnStartUpSoftwareUpdates();
            // Set Up Welcome Center, unless a file was already loaded
            if (Properties.Settings.Default.ShowWelcomeCenterOnStartUp == true && !fileLoadedDontShowWelecomeCenter)
            {
                toolStripWelcomeCentre_Click(null, null);
            }
        }

        private void toolStripWelcomeCentre_Click(object sender, EventArgs e)
        {

            ShowWelcomCentre();
        }

        /// <summary>
        /// The settings object carries the current preferences into the welcome center, and its
        /// possibly changed values are saved afterwards. A NewFile result with a path opens that
        /// profile, and an OpenFile result runs the normal open dialog.
        /// </summary>
        private void ShowWelcomCentre()
        {
            WelComeCenterSettings settings = new WelComeCenterSettings(this.Icon, this.Icon, "c4d2prof",
                                                                        Properties.Settings.Default.ShowWelcomeCenterOnStartUp,
                                                                        Properties.Settings.Default.WelcomeCenterProjectHome);
            
            WelcomeCenter wc = new WelcomeCenter(settings);
            
            wc.ShowDialog();
            Properties.Settings.Default.ShowWelcomeCenterOnStartUp = settings.ShowWelcomeCenterOnStartUp;
            Properties.Settings.Default.WelcomeCenterProjectHome = settings.WelcomeCenterProjectHome;
            Properties.Settings.Default.Save();
            if (wc.LoadFile == WelcomeCenter.ActionE.NewFile && wc.File2Open != string.Empty)
            {
                if (FileTest(wc.File2Open))
                {
                    FileOpenC4D(wc.File2Open);
                }
            }
            else if (wc.LoadFile == WelcomeCenter.ActionE.OpenFile)
            {
                openToolStripMenuItem_Click(this, null);                
            }
            
        }

       

        /// <summary>
        /// Refills every scan-setting control from the parameters. With open true the stored
        /// voltage and frequency indexes are restored, otherwise the defaults are applied. The
        /// enable states and scan buttons are then refreshed.
        /// </summary>
        private void SetUpControls(bool open)
        {

            StepDecadeComboBox.Items.Clear();
            // Each entry's text is (enum value + 1) × 5, so value 0 shows "5" and value 3 shows
            // "20". The selection below uses the enum value as the list index.
            for (var s = StepDecades.Five; s <= StepDecades.Twenty; s++)
            {
                StepDecadeComboBox.Items.Add("" + ((int)s + 1) * 5);
            }
            StepDecadeComboBox.SelectedIndex = (int)C4dParameters.stepDecades;

            // The three entries line up with the voltageStep enum by position, since the selected
            // index is the enum value cast to int.
            VoltageComboBox.Items.Clear();
            VoltageComboBox.Items.Add("5%");
            VoltageComboBox.Items.Add("10%");
            VoltageComboBox.Items.Add("20%");
            VoltageComboBox.SelectedIndex = (int)C4dParameters.voltageStep;

            HG_Off_CheckBox.Checked = C4dParameters.HG_OFF;
            HG_ONCheckBox.Checked = C4dParameters.HG_On;

            // Restores the slope toggle from the saved graph setting. Changing Checked here can
            // fire the toggle handler, which redraws the graph.
            slopecheckBox.Checked = (C4dParameters.graphSetting == Graph.Slope);            

            SetUpAdvControls(open, UIChanged.Both);
            UpdateControls();
            GraphSelectionButtonSetup();            
        }

        /// <summary>
        /// While sampling, file, print, copy, zero and help commands are disabled and the whole
        /// menu bar is turned off. Monitor mode additionally needs sampling permission and an
        /// attached C4D.
        /// </summary>
        private void ToolBarSetup()
        {
            UpdateAppName();
            bool not_sampling = !C4dParameters.sampling;

            openToolStripButton.Enabled = not_sampling;
            newToolStripButton.Enabled = not_sampling;
            saveToolStripButton.Enabled = not_sampling;
            printToolStripButton.Enabled = not_sampling;
            printPreviewButton.Enabled = not_sampling;
            SaveTextButton.Enabled = not_sampling;

            saveAsToolStripMenuItem.Enabled = not_sampling;

            copyToolStripButton.Enabled = not_sampling;
            zeroButton.Enabled = not_sampling;
            helpToolStripButton.Enabled = not_sampling;
            slopecheckBox.Enabled = not_sampling;
            SaveImageToolStripButton.Enabled = not_sampling;
            RunDropDownButton.Enabled = not_sampling;

            menuStrip1.Enabled = not_sampling;
            toolStripWelcomeCentre.Enabled = not_sampling;

            bool okForMonitor  = (C4dParameters.canSampling
                              && mDeviceManager != null && mDeviceManager.C4DAttached());
            toolStripMontiorMode.Enabled = not_sampling && okForMonitor;
            monitorWindowToolStripMenuItem.Enabled = not_sampling && okForMonitor;
        }

        private void AdvControlsUpdate(bool sampling)
        {
            bool not_sampling = !sampling;
            this.VoltageStartComboBox.Enabled = not_sampling;
            this.VoltageEndComboBox.Enabled = not_sampling;
            this.FreqEndComboBox.Enabled = not_sampling;
            this.FreqStartComboBox.Enabled = not_sampling;
        }



            /// <summary>
            /// Central refresh that sets the run button, the step and gain controls, the bottom
            /// bar, the range lists, the scan buttons, the toolbar and the notes title.
            /// </summary>
            private void UpdateControls()
        {
            VoltageComboBox.Enabled = !C4dParameters.sampling;
            StepDecadeComboBox.Enabled = !C4dParameters.sampling;
            HG_ONCheckBox.Enabled = (!C4dParameters.sampling);
            HG_Off_CheckBox.Enabled = (!C4dParameters.sampling);


            // Stays enabled during a scan, when it shows the Stop image and a click ends the scan.
            RunButton.Enabled = (C4dParameters.canSampling && mDeviceManager != null && mDeviceManager.C4DAttached());

            if (!C4dParameters.sampling)
                RunButton.Image = Properties.Resources.Go;
            else
                RunButton.Image = Properties.Resources.Stop;

            // Channel switching is allowed only between scans and only when more than one channel
            // exists.
            channelComboBox.Enabled = ((!C4dParameters.sampling)
                                       && mDeviceManager != null
                                       && mDeviceManager.ChannelCount() > 1);
            SetUpBottomToolBar(C4dParameters.sampling);
            AdvControlsUpdate(C4dParameters.sampling);
            GraphSelectionButtonSetup();
            ToolBarSetup();
            UpdateDetailsInfo();
        }

        /// <summary>
        /// The label shows the selection one-based, so selection 0 reads "Scan Number: 1". Back is
        /// enabled above index 0, and forward below total runs minus one. For example, with 3 runs
        /// and selection 2, forward is disabled. Profile is assumed to be non-null whenever the
        /// controller exists.
        /// </summary>
        private void SetUpBottomToolBar(bool sampling)
        {



            if (mC4D_Controler != null &&  mC4D_Controler.Profile.currentSelection >= 0)
                RunDropDownButton.Text = "Scan Number: " + (mC4D_Controler.Profile.currentSelection + 1).ToString();
            else
                RunDropDownButton.Text = "No Scan Selected";

            RunDropDownButton.Enabled = (!sampling);

            if (mC4D_Controler == null || mC4D_Controler.Profile.currentSelection <= 0
                || sampling)
            {
                backStatusLabel.Enabled = false;
            }
            else
            {
                backStatusLabel.Enabled = true;
            }

            if (mC4D_Controler != null && mC4D_Controler.Profile.currentSelection < mC4D_Controler.Profile.GetTotalRuns() - 1)
            {
                forwardStatusLabel.Enabled = true;
            }
            else
            {
                forwardStatusLabel.Enabled = false;
            }
        }
        /// <summary>
        /// Pushes step, amplitude and head-gain values from the parameters back into the controls.
        /// Both head-gain boxes end up mirroring the parameters whichever branch runs.
        /// </summary>
        public void UpdateStepControls()
        {
            StepDecadeComboBox.SelectedIndex = (int)C4dParameters.stepDecades;
            VoltageComboBox.SelectedIndex = (int)C4dParameters.voltageStep;

            if (C4dParameters.HG_OFF == true)
            {
                HG_Off_CheckBox.Checked = C4dParameters.HG_OFF;
                HG_ONCheckBox.Checked = C4dParameters.HG_On;
            }
            else
            {
                HG_ONCheckBox.Checked = C4dParameters.HG_On;
                HG_Off_CheckBox.Checked = C4dParameters.HG_OFF;
            }

        }
        public enum UIChanged { Voltage, Freq, Both };
        /// <summary>
        /// Rebuilds the voltage list, the frequency list or both. Every index assignment also fires
        /// the matching SelectedIndexChanged handler, which writes the index to the parameters and
        /// may swap start and end.
        /// </summary>
        public void SetUpAdvControls(bool open, UIChanged changed)
        {
            if (changed == UIChanged.Both || changed == UIChanged.Voltage)
            {
                // Both voltage lists hold the same entries, so start and end indexes point into
                // one shared table.
                var VstepOptions = C4D_Controler.Vstep5Options();

                VoltageStartComboBox.Items.Clear();
                VoltageEndComboBox.Items.Clear();
                for (int x = 0; x < VstepOptions.Length; x++)
                {
                    VoltageStartComboBox.Items.Add(VstepOptions[x].ToString() + " %");
                    VoltageEndComboBox.Items.Add(VstepOptions[x].ToString() + " %");
                }
                
                if (!open)
                {
                    VoltageStartComboBox.SelectedIndex = C4dParameters.VoltageStartComboBoxIndexUI = 0;
                    // The default voltage range spans the whole table, from index 0 to the last
                    // entry.
                    VoltageEndComboBox.SelectedIndex = C4dParameters.VoltageEndComboBoxIndexUI = C4D_Controler.Vstep5Options().Length - 1;
                }
                else
                {
                    // When restoring, the stored indexes must fall inside the new list. An
                    // out-of-range value makes SelectedIndex throw ArgumentOutOfRangeException.
                    VoltageStartComboBox.SelectedIndex = C4dParameters.VoltageStartComboBoxIndexUI;
                    VoltageEndComboBox.SelectedIndex = C4dParameters.VoltageEndComboBoxIndexUI;
                }
            }

            if (changed == UIChanged.Both || changed == UIChanged.Freq)
            {
                // The frequency table depends on the current parameters, such as the
                // steps-per-decade choice, so it is rebuilt whenever those change.
                var freqOptions = C4D_Controler.FreqOptionskHZ(C4dParameters);

                FreqEndComboBox.Items.Clear();
                FreqStartComboBox.Items.Clear();
                for (int x = 0; x < freqOptions.Length; x++)
                {
                    String localize = "N1";
                    // Values up to 100 kHz show one decimal, and larger values show none. For
                    // example, 1.2345 rounds to 1.23 and displays "1.2 kHz", while 123.456 rounds
                    // to 123 and displays "123 kHz".
                    if (freqOptions[x] > 100) localize = "N0";
                    // The rounded value is printed and re-parsed in the invariant culture, then
                    // formatted with the current culture's separators.
                    FreqEndComboBox.Items.Add(double.Parse(RoundToSignificantDigits(freqOptions[x], 3).ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture).ToString(localize) + " kHz");
                    FreqStartComboBox.Items.Add(double.Parse(RoundToSignificantDigits(freqOptions[x], 3).ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture).ToString(localize) + " kHz");
                }

                //Set the default index
                if (!open)
                {
                    // Each steps-per-decade choice gets its own default window, set by start index
                    // and by a distance from the end of the table. Start is first forced to 0, so
                    // CheckFreqIndex sees start ≤ end while the end moves. These fixed start
                    // indexes assume the table is long enough.
                    if(StepDecadeComboBox.SelectedIndex == (int)StepDecades.Twenty)
                    {
                        FreqStartComboBox.SelectedIndex = C4dParameters.FreqStartComboBoxIndexUI = 0;
                        // For the Twenty setting the end is seven entries before the last and the
                        // start is index 34. If 34 lies past that end, CheckFreqIndex swaps the
                        // two.
                        FreqEndComboBox.SelectedIndex = C4dParameters.FreqEndComboBoxIndexUI = C4D_Controler.FreqOptionskHZ(C4dParameters).Length - 7;
                        FreqStartComboBox.SelectedIndex = C4dParameters.FreqStartComboBoxIndexUI = 34;
                    }
                    else
                    if (StepDecadeComboBox.SelectedIndex == (int)StepDecades.Ten)
                    {
                        FreqStartComboBox.SelectedIndex = C4dParameters.FreqStartComboBoxIndexUI = 0;
                        FreqEndComboBox.SelectedIndex = C4dParameters.FreqEndComboBoxIndexUI = C4D_Controler.FreqOptionskHZ(C4dParameters).Length - 4;
                        FreqStartComboBox.SelectedIndex = C4dParameters.FreqStartComboBoxIndexUI = 17;
                    }
                    else
                    if (StepDecadeComboBox.SelectedIndex == (int)StepDecades.Fifteen)
                    {
                        FreqStartComboBox.SelectedIndex = C4dParameters.FreqStartComboBoxIndexUI = 0;
                        FreqEndComboBox.SelectedIndex = C4dParameters.FreqEndComboBoxIndexUI = C4D_Controler.FreqOptionskHZ(C4dParameters).Length - 5;
                        FreqStartComboBox.SelectedIndex = C4dParameters.FreqStartComboBoxIndexUI = 26;
                    }
                    else
                    { 
                        FreqStartComboBox.SelectedIndex = C4dParameters.FreqStartComboBoxIndexUI = 0;
                        FreqEndComboBox.SelectedIndex = C4dParameters.FreqEndComboBoxIndexUI = C4D_Controler.FreqOptionskHZ(C4dParameters).Length - 2;
                        FreqStartComboBox.SelectedIndex = C4dParameters.FreqStartComboBoxIndexUI = 9;
                    }
                }
                else
                {
                    // A restored file reuses its saved frequency indexes, which must be valid in
                    // the rebuilt table.
                    FreqStartComboBox.SelectedIndex = C4dParameters.FreqStartComboBoxIndexUI;
                    FreqEndComboBox.SelectedIndex = C4dParameters.FreqEndComboBoxIndexUI;
                }
            }
        }

        /// <summary>
        /// Narrows both voltage lists to the currently chosen range, then selects its first and
        /// last entries. Afterwards the stored indexes count within the shortened list. For
        /// example, a stored range of 2 to 5 gives four entries with indexes 0 to 3.
        /// </summary>
        private void BaseLineControls()
        {
            var VstepOptions = C4D_Controler.Vstep5Options();

            VoltageStartComboBox.Items.Clear();
            VoltageEndComboBox.Items.Clear();
            for (int x = C4dParameters.VoltageStartComboBoxIndexUI; x <= C4dParameters.VoltageEndComboBoxIndexUI; x++)
            {
                VoltageStartComboBox.Items.Add(VstepOptions[x].ToString() + " %");
                VoltageEndComboBox.Items.Add(VstepOptions[x].ToString() + " %");
            }
            VoltageStartComboBox.SelectedIndex = C4dParameters.VoltageStartComboBoxIndexUI = 0;
            VoltageEndComboBox.SelectedIndex = C4dParameters.VoltageEndComboBoxIndexUI = VoltageEndComboBox.Items.Count - 1;
        }




        /// <summary>
        /// Last status text. UpdateStatus keeps it so that a channel change can redisplay it with
        /// the new channel prefix.
        /// </summary>
        private string mstate = "";

        /// <summary>
        /// A null argument keeps the previous message. A valid channel selection is prefixed as
        /// "Channel: n - message".
        /// </summary>
        private void UpdateStatus(string state = null)
        {
            if (state != null)
                mstate = state;
            if (channelComboBox.SelectedIndex >= 0 && channelComboBox.SelectedIndex < mDeviceManager.ChannelCount())
                toolStripStatusLabel1.Text = channelComboBox.Items[channelComboBox.SelectedIndex].ToString() + " - " + mstate;
            else
                toolStripStatusLabel1.Text = mstate;

        }


        /// <summary>
        /// Handles the setup-changed message, which arrives from the serial setup in the
        /// constructor or from the USB worker. It grants sampling permission, refreshes the
        /// controls and the channel list, and writes a ready or not-connected status.
        /// </summary>
        private void PowerLabUpdateStatusEvent(object sender, EventMessageV2 e)
        {
            if (e != null && e.MessageId == InterfaceFactoryNS.MessageId.PowerLabSetupChanged)
            {
                var currentlyAt = new StringBuilder("");
                C4dParameters.canSampling = true;
                if (C4dParameters.sampling == true && !C4dParameters.canSampling)
                {
                    StopSamping();
                    mDeviceInterface.StopSampling();
                }
                UpdateControls();
                // Rebuilding the channel list selects index 0, which fires the channel handler and
                // sets ChannelSeleted and SupportSysGain.
                ChannelMenuSetup();
                // Set the Date Status text
                if (mDeviceManager.C4DAttached() == false)
                {
                    currentlyAt.Append("No C4D Device connected.");
                }
                else
                {
                    if (mDeviceInterface.IsUsbSource() == true)
                    {
                        currentlyAt.Append("e-corder ready.");
                        toolStripMontiorMode.Enabled = true;
                    }
                    else
                    {
                        currentlyAt.Append("device ready.");
                        toolStripMontiorMode.Enabled = true;
                    }
                }

                UpdateStatus(C4dParameters.canSampling ? currentlyAt.ToString(): "e-corder offline.");

                if (!C4dParameters.canSampling)
                {
                    if (C4dParameters.canSampling == true)
                    {
                        C4dParameters.canSampling = false;
                    }
                }
            }
        }


        private void PowerLabStartedSampling(object sender, EventMessageV2 e)
        {
        }
        
        /// <summary>
        /// Registered in PrepareToSample and removed in StopSamping, so it reacts only during a
        /// scan. It ignores every message except StoppedScan. When no average is available the
        /// point is skipped, but the scan still moves on.
        /// </summary>
        private void PowerLabStoppedSampling(object sender, EventMessageV2 e)
        {
            if (e != null && e.MessageId == InterfaceFactoryNS.MessageId.StoppedScan)
            {
                // Check the amount of data available
                bool found = false;
                double average = mDeviceInterface.GetAvgSampleValue(out found);
                if (found)
                {

                    // The stored point keeps the sample's own frequency and takes the averaged
                    // reading as its value.
                    CurrentSample.SetValues(
                    CurrentSample.Settings.Frequency,
                    average
                    );
                    // Plotted against the previous sample so that slope mode can compute a
                    // gradient.
                    UpdateGraph(CurrentSample, previousSample);
                }
                if (C4dParameters.sampling)
                {
                    SamplerNext();
                }
            }

        }


        /// <summary>
        /// Divides by a power of ten that puts the magnitude in [0.1, 1), rounds, and scales back.
        /// For example, 1234.5 with 3 digits uses 10^(3+1) = 10000, and 0.12345 rounds to 0.123,
        /// giving 1230. Zero is returned early because Log10(0) is negative infinity. Math.Round
        /// uses banker's rounding by default.
        /// </summary>
        private double RoundToSignificantDigits(double d, int digits)
        {
            if (d == 0)
                return 0;

            double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1);
            return scale * (Math.Round(d / scale, digits));
        }

        /// <summary>
        /// Pushes v outward by 5% of the range's magnitude, upward when max is true and downward
        /// otherwise. A zero range uses v itself. For example, v = 10 with range 0 gives 10.5 as a
        /// maximum or 9.5 as a minimum, and a negative range still moves in the same directions.
        /// </summary>
        private double IncreaseNumber(double v, double range, bool max)
        {
            if (range == 0)
                range = v;

            double multipler = 0.05;
            double addsub = (range * multipler);
            if (max == true)
            {
                if (v + addsub >= v)
                {                                   
                    return v + addsub;
                }                
                else
                {                
                    return v - addsub;
                }                
            }
            else
            {
                if (v + addsub <= v)
                {
                    return v + addsub;
                }                
                else
                {
                    return v - addsub;
                }                
            }



        }
        /// <summary>
        /// Fits both axes to every plotted point. Y is padded by 1% of each end's magnitude,
        /// snapped outward to an even multiple of 1/scale, then rounded to digits significant
        /// figures where that does not cut into the data. X never starts below 0.
        /// </summary>
        private void FindMinMaxPointsAndSet(Chart chart)
        {
            // With no points these starting extremes survive and the ±10000 check below catches
            // them, so the axes are left unchanged.
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double minX = double.MaxValue;
            double minY = double.MaxValue;

            ChartArea graph = chart.ChartAreas[0];

            for (int i = 0; i < chart.Series.Count; i++)
            {
                for (int x = 0; x < chart.Series[i].Points.Count; x++)
                {
                    // Every Y value of a multi-value point counts toward the Y limits.
                    for (int y = 0; y < chart.Series[i].Points[x].YValues.Count(); y++)
                    {
                        double X = chart.Series[i].Points[x].XValue;
                        double Y = chart.Series[i].Points[x].YValues[y];

                        if (X > maxX) { maxX = X; };
                        if (Y > maxY) { maxY = Y; };
                        if (X < minX) { minX = X; };
                        if (Y < minY) { minY = Y; };



                    }
                }
            }
            // Something when wrong
            if (maxX < -10000 || maxY < -10000 || minX > 10000 || minY > 10000)
                return;

            // XAxis Start at 0
            if (minX < 0)
                minX = 0;



            // The Y span picks the snapping step and the label precision. For example, a range of
            // 0.46 gives scale 100 (steps of 0.01) and 3 digits.
            int scale = 100;
            int digits = 2;
            double range = maxY - minY;
            if (range > 1)
            {
                scale = 10;
                digits = 2;

            }
            else if (range > 0.1)
            {
                scale = 100;
                digits = 3;
            }
            else if (range > 0.01)
            {
                scale = 1000;
                digits = 4;
            }
            else
            {
                {
                    scale = 10000;
                    digits = 5;
                }
            }

            // Worked case: Y from 0.12 to 0.58 with scale 100 gives (0.12 − 0.0012)·100 = 11.88,
            // floored to 11 and made even as 10, so 0.10. At the top, 58.58 is ceiled to 59 and
            // made even as 60, so 0.60. Odd steps always move outward, including for negative
            // values.
            double minYPad = System.Math.Abs(minY * 0.01);
            double maxYPad = System.Math.Abs(maxY * 0.01);
            double scaledMinY = System.Math.Floor((minY - minYPad) * scale);

            double scaledMaxY = System.Math.Ceiling((maxY + maxYPad) * scale);
            if (System.Math.Abs(scaledMinY) % 2 > 0) scaledMinY = scaledMinY - 1;
            if (System.Math.Abs(scaledMaxY) % 2 > 0) scaledMaxY = scaledMaxY + 1;
            double minY2 = scaledMinY / scale;
            double maxY2 = scaledMaxY / scale;

            minY = minY2;
            maxY = maxY2;

            // X starts at the whole number at or below the data and ends 1% past the maximum,
            // rounded up to a tenth. For example, X from 3.3 to 5.3 gives 3 and ceil(53.53)/10 =
            // 5.4.
            double minX2 = System.Math.Floor(minX);
            double maxX2 = System.Math.Ceiling((maxX * 1.01) * 10) / 10;

            if (minX2 >= maxX2)
                maxX2 = maxX2 + 0.5;


            // Min and Max keep significant-figure rounding from pulling a limit inside the padded
            // range. If every Y is equal, for example all 0, the collapsed range is widened by
            // 0.25 on each side.
            double Ya = Math.Min(RoundToSignificantDigits(minY, digits), minY);
            double Yb = Math.Max(RoundToSignificantDigits(maxY,digits), maxY);

            if (Ya >= Yb)
            {
                Yb = Yb + 0.25;
                Ya = Ya - 0.25;
            }
            graph.AxisX.Minimum = minX2;
            graph.AxisX.Maximum = maxX2;
            graph.AxisX.Interval = 1.0;

            graph.AxisY.Minimum = Ya;
            graph.AxisY.Maximum = Yb;
            graph.AxisX.LabelStyle.Format = "F3";
            graph.AxisY.LabelStyle.Format = "F" + digits.ToString();
           
        }



        /// <summary>
        /// Holds the best hit from FindNearestPointD: series, point and Y-value indexes, the hit's
        /// pixel position and its data values. ValueSet stays false until SetResult is called, and
        /// the -1 defaults mark an empty result.
        /// </summary>
        private class NearestResult
        {
            private int mBestS = -1;
            private int mBestP = -1;
            private int mBestY = -1;
            private PointD mMouseLoc = new PointD(-1, -1);
            private PointD mBestValues = new PointD(-1, -1);

            private bool mFound = false;

            public void SetResult(int s, int p, int y, PointD mouseLoc, PointD bestValues)
            {
                mBestS = s;
                mBestP = p;
                mBestY = y;
                mMouseLoc = mouseLoc;
                mBestValues = bestValues;
                mFound = true;
            }
            public int SeriesIndex()
            {
                return mBestS;
            }
            public bool ValueSet()
            {
                return mFound;
            }
            public float MouseX()
            {
                return (float)mMouseLoc.X;
            }
            public float MouseY()
            {
                return (float)mMouseLoc.Y;
            }
            /// <summary>
            /// With unLog, the stored log10 X is turned back into a frequency divided by
            /// HZ_Convert.
            /// </summary>
            public double ValueX(bool unLog)
            {
                if (unLog)
                {
                    return System.Math.Pow(10, mBestValues.X) / C4D_Controler.HZ_Convert;
                }
                else
                {
                    return mBestValues.X;
                }
            }
            /// <summary>
            /// With unLog, the stored value is raised back from log10.
            /// </summary>
            public double ValueY(bool unLog)
            {
                if (unLog)
                {
                    return System.Math.Pow(10, mBestValues.Y);
                }
                else
                {
                    return mBestValues.Y;
                }
            }

        }



        /// <summary>
        /// Finds the plotted point closest to the mouse in pixels, searching every series and every
        /// Y value. Candidates whose X or Y offset alone exceeds the best distance so far are
        /// skipped, since the straight-line distance can never be smaller than either offset. No
        /// result is set when every point is 100000 pixels or more away.
        /// </summary>
        private NearestResult FindNearestPointD(ref PointD mouse, Chart chart)
        {
            var result = new NearestResult();
            // Max distance to count, above this is too far 
            double bestDistance = 100000;

            //
            // Run XDistance First
            //
            for (int i = 0; i < chart.Series.Count; i++)
            {

                for (int x = 0; x < chart.Series[i].Points.Count; x++)
                {

                    double current_x = chart.Series[i].Points[x].XValue;
                    double x_pixel = chart.ChartAreas[0].AxisX.ValueToPixelPosition(current_x) - 1;
                    var yGraph = chart.ChartAreas[0].AxisY;

                    // Tell if to X Due to Min
                    if (Math.Abs(x_pixel - mouse.X) > bestDistance)
                        continue;

                    for (int y = 0; y < chart.Series[i].Points[x].YValues.Count(); y++)
                    {

                        double Y = chart.Series[i].Points[x].YValues[y];
                        double y_pixel = yGraph.ValueToPixelPosition(Y) - 1;

                        if (Math.Abs(y_pixel - mouse.Y) > bestDistance)
                            continue;
                        PointD pixelPoint = new PointD(x_pixel, y_pixel);
                        double distance = PointD.GetDistanceBetweenPoints(mouse, pixelPoint);
                        if (distance < bestDistance)
                        {
                            bestDistance = distance;
                            result.SetResult(i, x, y, pixelPoint, new PointD(current_x, Y));
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Cleared by SetUpGraph and set by UpdateGraph when the first point is plotted. It stops
        /// mouse tracking on an empty chart.
        /// </summary>
        private Boolean mSampleAdded = false;

        /// <summary>
        /// Shows the nearest point's values in title 0 and moves both cursors onto it. It also
        /// records the point for the right-click configurator menu. Printing and image saving
        /// overwrite the same title for a moment.
        /// </summary>
        private void chart1_MouseMove(object sender, MouseEventArgs e)
        {
            if (mSampleAdded == false)
            {
                chart1.Titles[0].Visible = true;
                chart1.Titles[0].Text = "";
                return;
            }

            var chart = chart1;
            ChartArea graph = chart.ChartAreas[0];

            PointD mouse = new PointD(e.X, e.Y);

            NearestResult nr;
            try
            {
                // A NullReferenceException from the search only blanks the title.
                nr = FindNearestPointD(ref mouse, chart);
            }
            catch (NullReferenceException)
            {
                chart1.Titles[0].Text = "";
                return;
            }

            if (nr.ValueSet() == false || nr.MouseX() < 0 || nr.MouseY() < 0)
            {
                chart1.Titles[0].Visible = true;
                chart1.Titles[0].Text = "";
                return;
            }
            chart1.Titles[0].Visible = true;
            graph.CursorX.SetCursorPixelPosition(
            new PointF(nr.MouseX(), nr.MouseY()), false);

            graph.CursorY.SetCursorPixelPosition(
            new PointF(nr.MouseX(), nr.MouseY()), false);

            string name = " Amplitude(%):" + chart.Series[nr.SeriesIndex()].Name;

            // Small values get six decimals so they do not round to zero. For example, 0.0004
            // shows as 0.000400 rather than 0.0004 with F4.
            string formatType = "F4";
            {
                double testValue = nr.ValueY(C4dParameters.log_Y);

                if (Math.Abs(testValue) < 0.001)
                    formatType = "F6";
            }

            // Placeholder order: {0} X title, {1} X value, {4} series name, {2} Y title, {3} Y
            // value.
            chart1.Titles[0].Text = String.Format(" {0}:{1:F4}, {4}, {2} {3:" + formatType + "}",
                                                  C4D_Controler.XAxisTitle(false), nr.ValueX(C4dParameters.log_X),
                                                  C4D_Controler.YAxisTitle(false, C4dParameters.graphSetting),
                                                  nr.ValueY(C4dParameters.log_Y),
                                                  name);

            // Parsing succeeds only for two-part names like "20 HG:On". Names with an SG suffix
            // have three parts, so OKValues is false and the right-click menu is not offered.
            mLastPointSeen.OKValues = SeriesName2Values(chart.Series[nr.SeriesIndex()].Name, out mLastPointSeen.Amp, out mLastPointSeen.GainOn);
            mLastPointSeen.Freqency = (float)nr.ValueX(C4dParameters.log_X);
        }

        /// <summary>
        /// Last point under the mouse, passed as amplitude, frequency and gain to the configurator.
        /// OKValues is false until a series name has parsed.
        /// </summary>
        private class LastPointSeen
        {
            public int Amp = 0;
            public float Freqency = 0.0f;
            public bool GainOn = false;
            public bool OKValues = false;

            public LastPointSeen()
            {
                OKValues = false;
            }
        }


        private LastPointSeen mLastPointSeen = new LastPointSeen();


        /// <summary>
        /// Converts mouse pixels into axis values. The chart's percentage layout is mapped first to
        /// the chart area, then to the inner plot, and the result is scaled by the axis limits. NaN
        /// marks positions outside the plot. Y is inverted because pixel rows grow downward. For
        /// example, a mouse halfway across the plot maps to the midpoint of the X axis.
        /// </summary>
        private PointD LocationInChart(double xMouse, double yMouse)
        {
            var chart = chart1;
            ChartArea localCA = chart.ChartAreas[0];


            PointD posInPercent = new PointD(xMouse / (double)chart.Width * 100.0,
                yMouse / (double)chart.Height * 100.0);
            if (posInPercent.X < localCA.Position.X ||
                posInPercent.X > localCA.Position.Right ||
                posInPercent.Y < localCA.Position.Y ||
                posInPercent.Y > localCA.Position.Bottom)
                return new PointD(Double.NaN, Double.NaN);

            PointD posMouseInPercent = new PointD(
                (posInPercent.X - localCA.Position.X) / localCA.Position.Width * 100.0,
                (posInPercent.Y - localCA.Position.Y) / localCA.Position.Height * 100.0);
            if (posMouseInPercent.X < localCA.InnerPlotPosition.X ||
                posMouseInPercent.X > localCA.InnerPlotPosition.Right ||
                posMouseInPercent.Y < localCA.InnerPlotPosition.Y ||
                posMouseInPercent.Y > localCA.InnerPlotPosition.Bottom)
                return new PointD(Double.NaN, Double.NaN);

            PointD posInPercentInTheCA = new PointD(
                (posMouseInPercent.X - localCA.InnerPlotPosition.X) / localCA.InnerPlotPosition.Width,
                (posMouseInPercent.Y - localCA.InnerPlotPosition.Y) / localCA.InnerPlotPosition.Height);
            double valueXMouse = posInPercentInTheCA.X * (localCA.AxisX.Maximum - localCA.AxisX.Minimum) + localCA.AxisX.Minimum;
            double valueYMouse = (1.0 - posInPercentInTheCA.Y) * (localCA.AxisY.Maximum - localCA.AxisY.Minimum) + localCA.AxisY.Minimum;
            return new PointD(valueXMouse, valueYMouse);

        }

        private void Chart1_GetToolTipText(object sender, ToolTipEventArgs e)
        {
        }


        /// <summary>
        /// Sets amplitude 0 on every known channel, including the selected one. USB interfaces are
        /// also told to apply that state to each device.
        /// </summary>
        private void ZeroOtherC4DDevices()
        {
            for (int x = 0; x < mDeviceManager.ChannelCount(); x++)
            {
                int current = mDeviceManager.GetDeviceIndex(x).chan;
                mDeviceInterface.SetAmplitude(current, 0, "set amp " + (0).ToString());
                if (mDeviceInterface is IDevInterfaceUsb)
                {
                    (mDeviceInterface as IDevInterfaceUsb).SetDeviceToCurrentSettingState(current, true);
                }
            }
        }

        /// <summary>
        /// Prepares the scan before the first sample is set. It registers the stopped-scan handler,
        /// resets the controller for the selected channel's lowest frequency, marks the data
        /// unsaved, clears slope mode and the chart, narrows X to the chosen decades, and silences
        /// all channels. USB devices then start streaming.
        /// </summary>
        private void PrepareToSample()
        {
            // Need to know when a scan has finished EDAQ_Usb_OperationFinished or EDAQ_Stopped

            NotificationCenterV2.GetNc().Register(PowerLabStoppedSampling, InterfaceFactoryNS.ClassId.ECorderPortalMB);

            if (mC4D_Controler == null)
                mC4D_Controler = new C4D_Controler(ref _c4d);
            else
                mC4D_Controler.GetReadyToSample(ref _c4d, mDeviceManager.GetDeviceIndex(channelComboBox.SelectedIndex).MinFrequencySupported);

            C4dParameters.savedFileUpToDate = false;
            // Need to be draw again
            this.slopecheckBox.Checked = false;
            UpdateControls();
            this.SetUpGraph();

            // Indexes in this list line up with the frequency combo entries, so a selected index
            // reads its frequency directly.
            int[] FreqList = C4D_Controler.FreqList(C4dParameters);

            if (this.FreqEndComboBox.SelectedIndex >= 0 && this.FreqEndComboBox.SelectedIndex < FreqList.Count() &&
                this.FreqStartComboBox.SelectedIndex >= 0 && this.FreqStartComboBox.SelectedIndex < FreqList.Count())
            {
                // Save into Case some other freq range is desired
                var endFreq = FreqList[this.FreqEndComboBox.SelectedIndex];
                // The X axis snaps outward to whole decades: list values 2000 and 200000 give
                // log10 3.30 and 5.30, so the axis runs from 3 to 6.
                var startFreq = FreqList[this.FreqStartComboBox.SelectedIndex];

                var freqLow = System.Math.Log10((double)startFreq);
                var freqHigh = System.Math.Log10((double)endFreq);

                this.chart1.ChartAreas[0].AxisX.Minimum = System.Math.Floor(System.Math.Log10((double)startFreq));
                this.chart1.ChartAreas[0].AxisX.Maximum = System.Math.Ceiling(System.Math.Log10((double)endFreq));
            }

            ZeroOtherC4DDevices();            
            if (this.mDeviceInterface.IsUsbSource())
            {                
                // USB streaming starts here with a count of 0 and no callback. Each block is then
                // gathered by CollectSamples in SampleNext200Samples.
                this.mDeviceInterface.StartSampling(C4dParameters.ChannelSeleted, SamplingSpeed.SpeedIndex(), 0, null);
            }
        }

        /// <summary>
        /// Serial devices always use the fixed speed. Other interfaces ask the hardware sampling
        /// tools for the closest speed their maximum samples-per-second rate allows.
        /// </summary>
        private ECorderSpeed SamplingSpeed
        {
            get
            {
                if (this.mDeviceInterface.IsSerialSource())
                {
                    return new ECorderSpeed(Default_ecorder_sampling_speed);
                }
                return (new HardWareSamplingTools(this.mDeviceInterface.MaxSamplePerSecondsIn())).SpeedRequested(new ECorderSpeed(Default_ecorder_sampling_speed));
            }
        }

        /// <summary>
        /// Requests numberOfSamples readings for the current settings with CallBackWhenDone
        /// attached. Serial devices start a counted run for each block, and streaming devices
        /// collect from the running stream.
        /// </summary>
        private void SampleNext200Samples()
        {
            if (!C4dParameters.sampling)
                return;

            const int numberOfSamples = 250;

            C4dParameters.sampling = true;

            if (this.mDeviceInterface.IsSerialSource())
            {                
                mDeviceInterface.StartSampling(C4dParameters.ChannelSeleted, SamplingSpeed.SpeedIndex(), numberOfSamples,  new C4DInterface.CallBackWhenDone(CallBackWhenDone));
            }
                        
            else mDeviceInterface.CollectSamples(C4dParameters.ChannelSeleted, SamplingSpeed.SpeedIndex(), numberOfSamples, new C4DInterface.CallBackWhenDone(CallBackWhenDone));
        }

        /// <summary>
        /// Turns the device's completion callback into a StoppedScan message for the primary
        /// windows thread, so the stopped-scan handler runs on the UI thread whichever thread
        /// called back.
        /// </summary>
        private void CallBackWhenDone()
        {
            NotificationCenterV2.GetNc().RegisterEvent(new EventMessageV2(InterfaceFactoryNS.ClassId.PowerLabPortal, InterfaceFactoryNS.ClassId.ECorderPortalMB,
                                InterfaceFactoryNS.RalvivoThreadsV2.PrimaryWindowsThread, InterfaceFactoryNS.MessageId.StoppedScan, InterfaceFactoryNS.PayLoadType.None, null, InterfaceFactoryNS.PayLoadType.None, null));
        }

        /// <summary>
        /// Acts as a start and stop toggle. Starting requires permission, an attached C4D on the
        /// selected channel and, once per channel, an accepted zero dialog. sampling is set before
        /// PrepareToSample because SamplerNext and SampleNext200Samples return at once while it is
        /// false.
        /// </summary>
        private void Run_Click(object sender, EventArgs e)
        {
            if (C4dParameters.sampling == true)
            {
                StopSamping();
                mDeviceInterface.StopSampling();
                return;
            }

            // Stop starting button geting pressed twice
            if (C4dParameters.sampling || !C4dParameters.canSampling)
                return;

            if (!mDeviceManager.C4DAttached() || !mDeviceInterface.IsThereAc4D(C4dParameters.ChannelSeleted))
            {
                DialogResult r  = MessageBox.Show(this, "Please check your hardware and restart the C4D software.", "No C4D device found", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
            }

            C4DZeroWindow needZero = new C4DZeroWindow(C4dParameters.ChannelSeleted, mDeviceInterface);
            // The device state is saved before zeroing, and StopSamping restores it through
            // RestoreState when the scan ends.
            mDeviceInterface.SaveDeviceState(C4dParameters.ChannelSeleted);
            // Only Zero a c4d 1 time a run
            if (!mDeviceManager.GetDeviceIndex(channelComboBox.SelectedIndex).ZeroedRun
                && needZero.ShowDialog() != DialogResult.OK)
            {

                return;
            }
            //
            // Can change in between selection of c4dChannels
            //
            mDeviceManager.GetDeviceIndex(channelComboBox.SelectedIndex).ZeroedRun = true;
            // The system-gain flag decides whether series names and status text include SG.
            C4dParameters.SupportSysGain =
                mDeviceManager.GetDeviceIndex(channelComboBox.SelectedIndex).SysGainHeadExist;

            C4dParameters.sampling = true;

            PrepareToSample();
            SamplerNext();
        }

        /// <summary>
        /// Resets the channel's amplitude, frequency and front end and deregisters the stopped-scan
        /// handler before checking the sampling flag, so repeat calls still reset the hardware.
        /// Only the first call after a scan restores the saved state and refreshes the UI and
        /// graph.
        /// </summary>
        private void StopSamping()
        {
            if (this.mDeviceInterface.IsUsbSource())               
                  this.mDeviceInterface.StopSampling();


            mDeviceInterface.SetAmplitude(C4dParameters.ChannelSeleted, 0, "set amp " + (0).ToString());
            mDeviceInterface.SetFrequency(C4dParameters.ChannelSeleted, 0, "set freq " + (0).ToString());
            mDeviceInterface.UpdateFE(C4dParameters.ChannelSeleted, false);

            NotificationCenterV2.GetNc().DeRegister(PowerLabStoppedSampling, ClassId.ECorderPortalMB);
            if (!C4dParameters.sampling)
                return;
            // this is done last not first
            C4dParameters.sampling = false;

            mDeviceInterface.RestoreState(C4dParameters.ChannelSeleted);

            UpdateStatus("Done");
            UpdateControls();
            GraphRedraw();
        }

        /// <summary>
        /// Posts StopSamping to the UI thread with BeginInvoke, so the calling thread only queues
        /// the work.
        /// </summary>
        private void StopSampingBackGround()
        {
            this.BeginInvoke((Action)(() =>
            {
                StopSamping();
            }));
        }

        /// <summary>
        /// Advances the scan by one setting. The next sample comes from the controller, and its
        /// amplitude, frequency and head gain are sent to the channel before a block of readings is
        /// requested. A null sample means the plan is finished.
        /// </summary>
        private void SamplerNext()
        {
            if (!C4dParameters.sampling)
                return;


            // Shifting current into previous before replacing it gives the stopped-scan handler
            // the pair it needs for slope plotting.
            ProfilerSample nextSample = mC4D_Controler.GetNextSample();
            previousSample = CurrentSample;
            CurrentSample = nextSample;
            if (nextSample == null)
            {
                // Stop Sampling in the background, the UI thread has to be running.
                Thread t = new Thread(new ThreadStart(StopSampingBackGround));
                t.IsBackground = false; // it will stop when done
                t.Start();
                return;
            }
            else
            {
                nextSample.Settings.Amplitude.ToString();

            }

            // The frequency is shown divided by HZ_Convert and labelled kHz.
            string status1 =
            "Amplitude: " + nextSample.Settings.Amplitude.ToString() +
            "% Frequency: " + (nextSample.Settings.Frequency / C4D_Controler.HZ_Convert).ToString(CultureInfo.InvariantCulture) + "kHz" +
            " HG: " + nextSample.Settings.HG.ToString();

            C4DSettings setting = nextSample.Settings;

            mDeviceInterface.SetAmplitude(C4dParameters.ChannelSeleted, setting.Amplitude, "set amp " + setting.Amplitude.ToString());

            // The device receives the frequency divided by HZ_Convert, while the log text carries
            // the undivided value.
            mDeviceInterface.SetFrequency(C4dParameters.ChannelSeleted, setting.Frequency / C4D_Controler.HZ_Convert,
                                         "set freq " + setting.Frequency.ToString());
            mDeviceInterface.SetHeadgain(C4dParameters.ChannelSeleted, setting.HG, "set headgain " + (setting.HG ? "on" : "off"));

            UpdateStatus(status1);

            SampleNext200Samples();

            return;

        }


        /// <summary>
        /// Builds the series key, such as "20 HG:On", or "20 HG:On SG:Off" when the channel
        /// supports system gain. Every amplitude and gain combination gets its own series.
        /// </summary>
        private string SeriesName(int amp, bool hg, bool sg)
        {
            string s = " HG:" + (hg ? "On" : "Off");
            if (C4dParameters.SupportSysGain)
            {
                s = s + " SG:" + (sg ? "On" : "Off");
            }
            return amp.ToString() + s;
        }
        /// <summary>
        /// second value is true if the hg is ON / OFF
        /// </summary>
        /// <param name="name"></param>
        /// <param name="amp"></param>
        /// <param name="hg"></param>
        /// <returns></returns>
        private bool SeriesName2Values(string name, out int amp, out bool hg)
        {
            // "20 HG:On" splits into "20" and "HG:On", giving amp 20 and hg true. Any other part
            // count returns false with amp 0 and hg false.
            var parts = name.Split(' ');
            hg = false;
            amp = 0;
            if (parts.Length != 2)
                return false;

            var parsed = Int32.TryParse(parts[0], out amp);
            hg = parts[1].Contains("On");

            return parsed;
        }

        /// <summary>
        /// True unless the text contains "Off", so "HG:On" and an empty string both give true.
        /// </summary>
        private bool HG_Bool(string text)
        {
            return text.Contains("Off") == true ? false : true;
        }

        /// <summary>
        /// Fetches the next sample, shows its settings in the status bar and plots its frequency
        /// against its amplitude, adding a series if needed. It stops sampling when the controller
        /// has no samples left.
        /// </summary>
        private void SamplerTick(object sender, EventArgs e)
        {
            ProfilerSample nextSample = mC4D_Controler.GetNextSample();


            if (nextSample == null)
            {
                StopSamping();
                return;
            }

            {
                string status1 =
                "Amplitude:" + nextSample.Settings.Amplitude.ToString() +
                " Frequency:" + nextSample.Settings.Frequency.ToString(CultureInfo.InvariantCulture) + " HG:" + nextSample.Settings.HG.ToString();
                if (C4dParameters.SupportSysGain)
                {
                    status1 = status1 + " SG:" + nextSample.Settings.SG.ToString();
                }
                UpdateStatus(status1);
            }

            String sn = SeriesName(nextSample.Settings.Amplitude, nextSample.Settings.HG, nextSample.Settings.SG);
            if (SeriesAlreadyExist(chart1, sn) == false)
            {
                chart1.Series.Add(sn);
                chart1.Series[sn].ChartType = SeriesChartType.Line;
            }

            DataPoint point = new DataPoint(nextSample.Settings.Frequency, nextSample.Settings.Amplitude);
            chart1.Series[sn].Points.Add(point);
        }

        /// <summary>
        /// Linear search by series name. An empty collection returns false.
        /// </summary>
        private bool SeriesAlreadyExist(Chart chart, string newSeries)
        {
            if (chart.Series == null)
                return false;
            if (chart.Series.Count == 0)
                return false;

            for (int i = 0; i < chart.Series.Count; i++)
            {
                if (chart.Series[i].Name == newSeries)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Replaces the chart area with a fresh one named "C4DRun" and removes every series, so
        /// each redraw starts empty. The X axis starts at 3 to 6.5 and the Y limits come from the
        /// controller. The later cursor lines override colour, width and dash set first, so both
        /// cursors end up navy, 1 px and solid.
        /// </summary>
        private void SetUpGraph()
        {
            mSampleAdded = false;

            ChartArea chartArea1 = new ChartArea("C4DRun");
            chartArea1.AxisX.Minimum = 3;
            chartArea1.AxisX.Maximum = 6.5;
            chartArea1.AxisX.Interval = 1.0;


            chartArea1.AxisY.Minimum = C4D_Controler.MinResponse(C4dParameters.log_Y);
            chartArea1.AxisY.Maximum = C4D_Controler.MaxResponse(C4dParameters.log_Y);



            chartArea1.AxisX.Title = C4D_Controler.XAxisTitle(C4dParameters.log_X);
            chartArea1.AxisY.Title = C4D_Controler.YAxisTitle(C4dParameters.log_Y, C4dParameters.graphSetting);

            chart1.ChartAreas.Clear();
            chart1.ChartAreas.Add(chartArea1);
            chart1.Series.Clear();

            System.Windows.Forms.DataVisualization.Charting.Cursor cursorY = chart1.ChartAreas[0].CursorY;
            System.Windows.Forms.DataVisualization.Charting.Cursor cursorX = chart1.ChartAreas[0].CursorX;

            cursorY.LineWidth = 2;
            cursorY.LineDashStyle = ChartDashStyle.DashDot;
            cursorY.LineColor = Color.Red;
            cursorY.SelectionColor = Color.Yellow;


            cursorX.LineWidth = 2;
            cursorX.LineDashStyle = ChartDashStyle.DashDot;
            cursorX.LineColor = Color.Red;

            // Log Axis

            chartArea1.AxisX.IsLogarithmic = false;
            chartArea1.AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;

            //
            // Cursor / Mouse Pointer
            //
            chartArea1.CursorX.IsUserEnabled = true;
            chartArea1.CursorX.IsUserSelectionEnabled = false;
            chartArea1.CursorY.IsUserEnabled = true;
            chartArea1.CursorY.IsUserSelectionEnabled = false;
            chartArea1.CursorX.LineColor = Color.Navy;
            chartArea1.CursorX.LineWidth = 1;
            chartArea1.CursorY.LineDashStyle = ChartDashStyle.Solid;
            chartArea1.CursorX.Interval = 0;
            chartArea1.CursorY.LineColor = Color.Navy;
            chartArea1.CursorY.LineWidth = 1;
            chartArea1.CursorY.LineDashStyle = ChartDashStyle.Solid;
            chartArea1.CursorY.Interval = 0;
            // Axis Lines
            chartArea1.AxisX.LineWidth = 2;
            chartArea1.AxisY.LineWidth = 2;
            //
            // Remove Grid Line - To Make Window cleaner (i.e. try not to distract from actual lines)

            chartArea1.AxisY.MajorGrid.LineColor = Color.Transparent;
            chartArea1.AxisX.MajorGrid.LineColor = Color.Transparent;

            // The shaded threshold band is added only when plain values are plotted, not slopes.
            if (!slopecheckBox.Checked)
            {
                AddThresholdStripLine();
            }
        }

        /// <summary>
        /// A zero-width strip repeating every 3 Y units, drawn only by its 3-px red border.
        /// </summary>
        private void AddHorizRepeatingStripLines()
        {
            // Red threshold line
            StripLine stripLine1 = new StripLine();
            stripLine1.StripWidth = 0.0;
            stripLine1.BorderColor = Color.Red;
            stripLine1.BorderWidth = 3;
            stripLine1.Interval = 3;
            stripLine1.BackColor = Color.FromArgb(120, Color.Red);
            stripLine1.BackSecondaryColor = Color.Black;
            stripLine1.BackGradientStyle = GradientStyle.LeftRight;
            this.chart1.ChartAreas[0].AxisY.StripLines.Add(stripLine1);
        }

        /// <summary>
        /// An Interval of 0 draws a single strip, here from Y = 3 to 5 (offset 3, width 2), in
        /// translucent red.
        /// </summary>
        private void AddThresholdStripLine()
        {
            // Red threshold line
            StripLine stripLine1 = new StripLine();

            stripLine1.Interval = 0;
            stripLine1.IntervalOffset = 3;
            stripLine1.BackColor = Color.FromArgb(40, Color.IndianRed);
            stripLine1.StripWidth = 2;
            stripLine1.ForeColor = System.Drawing.Color.Black;
            this.chart1.ChartAreas[0].AxisY.StripLines.Add(stripLine1);
        }




        /// <summary>
        /// Tests a ≥ b with 0.1% tolerance. For example, a = 999.5 and b = 1000 pass because 999.5
        /// × 1.001 = 1000.4995. For two zeros the test is false.
        /// </summary>
        private bool DoubleCheck_GTE(double a, double b)
        {
            double min_filter = 1.001;
            if (a * min_filter > b)
                return true;
            return false;
        }

        /// <summary>
        /// Replots every stored sample in the controller's order. It keeps those inside the full
        /// voltage table and frequency list, not the Begin and End selections, and then fits the
        /// axes. previousSample advances even for skipped samples, so a slope can use a point that
        /// was not drawn.
        /// </summary>
        private void GraphRedraw()
        {
            this.SetUpGraph();
            if (mC4D_Controler == null)
                return;

            mC4D_Controler.ResetDrawPoint();

            ProfilerSample sample = mC4D_Controler.GetNextGraphSample(C4dParameters);
            ProfilerSample previousSample = null;
            int[] Voltage = C4D_Controler.Vstep5Options();

            int[] FreqList = C4D_Controler.FreqList(C4dParameters);
            int voltStart = Voltage[0];
            int voltEnd = Voltage[Voltage.Count() - 1];

            int freqStart = 0;
            int freqEnd = FreqList.Count() - 1;

            while (sample != null)
            {

                // plots of the point
                if (sample.Settings.Amplitude >= voltStart && sample.Settings.Amplitude <= voltEnd
                   && DoubleCheck_GTE(sample.Settings.Frequency, FreqList[freqStart])
                   && DoubleCheck_GTE(FreqList[freqEnd], sample.Settings.Frequency))
                {
                    UpdateGraph(sample, previousSample);
                }
                previousSample = sample;
                sample = mC4D_Controler.GetNextGraphSample(C4dParameters);
            }
            FindMinMaxPointsAndSet(chart1);
        }

        /// <summary>
        /// Log Y clamps only negative readings to 0.0001 (log10 = −4). A reading of exactly 0 gives
        /// negative infinity. X is log10 of the frequency, or the frequency divided by HZ_Convert.
        /// </summary>
        private DataPoint CalulateValue(ProfilerSample current)
        {

            double hitLogY = current.Raw;
            double hitLogX = current.Freq;


            if (C4dParameters.log_Y == true && hitLogY < 0)
                hitLogY = 0.0001;


            double x = C4dParameters.log_X ? System.Math.Log10(hitLogX) : hitLogX / C4D_Controler.HZ_Convert;
            double y = C4dParameters.log_Y ? System.Math.Log10(hitLogY) : hitLogY;
            return new DataPoint(x, y);

        }

        /// <summary>
        /// Returns false for the first point and when frequency falls, which starts a new sweep.
        /// Otherwise it returns dy/dx between the two points in the current axis units. For
        /// example, from (3, 0.2) to (3.5, 0.4) it gives 0.4. Equal X values divide by zero as
        /// doubles, giving infinity or NaN rather than an exception.
        /// </summary>
        private bool CalulateSlope(ProfilerSample current, ProfilerSample previous, out DataPoint result)
        {
            //
            // Y Axis Values
            //
            double hitLogY = current.Raw;

            // X Axis Values
            double hitLogX = current.Freq;

            double x = C4dParameters.log_X ? System.Math.Log10(hitLogX) : hitLogX / C4D_Controler.HZ_Convert;
            double y = C4dParameters.log_Y ? System.Math.Log10(hitLogY) : hitLogY;



            if (previous == null || previous.Settings.Frequency > current.Settings.Frequency)
            {
                // returns a value that is not displayed
                // Get the point 1 sample ready for slope calculation
                result = new DataPoint(x, 0);
                return false;

            }

            //
            // Y Axis Values
            //
            double lastPointHitLogY = previous.Raw;

            // X Axis Values
            double lastPointHitLogX = previous.Freq;

            double lastPointX = C4dParameters.log_X ? System.Math.Log10(lastPointHitLogX) : lastPointHitLogX / C4D_Controler.HZ_Convert;
            double lastPointY = C4dParameters.log_Y ? System.Math.Log10(lastPointHitLogY) : lastPointHitLogY;

            var slope = (y - lastPointY) / (x - lastPointX);
            result = new DataPoint(x, slope);

            return true;

        }
        /// <summary>
        /// Adds one sample to its amplitude and gain series, creating the series as a line with
        /// circle markers. In slope mode nothing is added when CalulateSlope returns false. The
        /// first point that is added sets mSampleAdded, turns off log scaling on both axes and
        /// orders the legend by series.
        /// </summary>
        private void UpdateGraph(ProfilerSample current, ProfilerSample previous)
        {
            if (current == null)
                return;

            String sn = SeriesName(current.Settings.Amplitude, current.Settings.HG, current.Settings.SG);
            if (SeriesAlreadyExist(chart1, sn) == false)
            {
                chart1.Series.Add(sn);
                chart1.Series[sn].ChartType = SeriesChartType.Line;

                var theSeries = chart1.Series[sn];
                // The final chart type is Line, since the FastPoint assignment is replaced on the
                // next line.
                theSeries.ChartType = SeriesChartType.FastPoint;
                theSeries.ChartType = SeriesChartType.Line;
                theSeries.XValueType = ChartValueType.Double;
                theSeries.YValueType = ChartValueType.Double;
                theSeries.MarkerStyle = MarkerStyle.Circle;
                
            }
            bool added = true;
            if (!slopecheckBox.Checked)
            {
                chart1.Series[sn].Points.Add(CalulateValue(current));
            }
            else
            {
                DataPoint result;
                added = CalulateSlope(current, previous, out result);
                if (added)
                {
                    chart1.Series[sn].Points.Add(result);
                }
            }
            // issue with slope
            if (mSampleAdded == false && added == true)
            {
                mSampleAdded = true;
                this.chart1.ChartAreas["C4DRun"].AxisX.IsLogarithmic = false;
                this.chart1.ChartAreas["C4DRun"].AxisY.IsLogarithmic = false;


                if (this.chart1.Legends.Any())
                {
                    this.chart1.Legends.First().LegendItemOrder = LegendItemOrder.SameAsSeriesOrder;
                }
            }

            return;
        }

        /// <summary>
        /// Enables user cursors and selection on the existing area, then fills it with the fixed
        /// series from AddData.
        /// </summary>
        private void GraphPlay()
        {
            //
            // Log Axis
            // 
            var chartArea1 = chart1.ChartAreas[0];

            chartArea1.AxisX.IsLogarithmic = false;
            chartArea1.AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;

            //
            // Cursor / Mouse Pointer
            //
            chartArea1.CursorX.IsUserEnabled = true;
            chartArea1.CursorX.IsUserSelectionEnabled = true;
            chartArea1.CursorY.IsUserEnabled = true;
            chartArea1.CursorY.IsUserSelectionEnabled = true;
            chartArea1.CursorX.LineColor = Color.Navy;
            chartArea1.CursorX.LineWidth = 1;
            chartArea1.CursorY.LineDashStyle = ChartDashStyle.Solid;
            chartArea1.CursorX.Interval = 0;
            chartArea1.CursorY.LineColor = Color.Navy;
            chartArea1.CursorY.LineWidth = 1;
            chartArea1.CursorY.LineDashStyle = ChartDashStyle.Solid;
            chartArea1.CursorY.Interval = 0;


            AddData();

        }

        /// <summary>
        /// Replaces all series with two fixed curves. "My Data2" has points at x = 5i + 0.1 with y
        /// = 5/(i+1), so i = 1 gives (5.1, 2.5). It relies on Clear leaving it as Series[0].
        /// </summary>
        private void AddData()
        {
            chart1.Series.Clear();
            chart1.Series.Add("My Data2");


            var theSeries = chart1.Series["My Data2"];
            theSeries.ChartType = SeriesChartType.FastPoint;

            theSeries.ChartType = SeriesChartType.Line;
            theSeries.XValueType = ChartValueType.Double;
            theSeries.YValueType = ChartValueType.Double;
            theSeries.MarkerStyle = MarkerStyle.Circle;


            DataPoint point1 = new DataPoint(1, 3);
            for (int i = 0; i < 10; i++)
            {
                point1 = new DataPoint((double)i * 5 + 0.1, 5.0 / (i + 1));
                chart1.Series[0].Points.Add(point1);
            }
            chart1.Series.Add("My Data3");
            chart1.Series["My Data3"].ChartType = SeriesChartType.Line;

            chart1.Series["My Data3"].ChartType = SeriesChartType.Line;
            for (int i = 0; i < 10; i++)
            {
                point1 = new DataPoint((double)i * 1 + 0.1, 1.0 / (i + 2));
                chart1.Series[1].Points.Add(point1);
            }
        }

        /// <summary>
        /// Stores the mode and redraws, which also adds or drops the threshold band.
        /// </summary>
        private void slopecheckBox_CheckedChanged(object sender, EventArgs e)
        {
            C4dParameters.graphSetting = slopecheckBox.Checked ? Graph.Slope : Graph.PhaseResponse;
            this.GraphRedraw();
        }

        private void C4DProfilerV2_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// AutoCheck is off, so the click does not flip the box. The parameter is toggled instead
        /// and both boxes are reread, so any change the parameters make to the other flag is shown.
        /// </summary>
        private void HG_ONCheckBox_Click(object sender, EventArgs e)
        {
            C4dParameters.HG_On = !HG_ONCheckBox.Checked;
            HG_ONCheckBox.Checked = C4dParameters.HG_On;
            HG_Off_CheckBox.Checked = C4dParameters.HG_OFF;
        }

        private void HG_Off_CheckBox_Click(object sender, EventArgs e)
        {
            C4dParameters.HG_OFF = !HG_Off_CheckBox.Checked;
            HG_Off_CheckBox.Checked = C4dParameters.HG_OFF;
            HG_ONCheckBox.Checked = C4dParameters.HG_On;
        }

        private void SetUpButton_Click(object sender, EventArgs e)
        {
            SetUpGraph();
        }

        /// <summary>
        /// Rebuilds only the frequency lists for the new steps per decade. The voltage indexes read
        /// first are written back to both controls and the parameters afterwards.
        /// </summary>
        private void StepDecadeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int VoltageStartComboBoxIndexUI = VoltageStartComboBox.SelectedIndex;
            int VoltageEndComboBoxIndexUI = VoltageEndComboBox.SelectedIndex;


            C4dParameters.stepDecades = (StepDecades)StepDecadeComboBox.SelectedIndex;

            this.SetUpAdvControls(false, UIChanged.Freq);

            VoltageStartComboBox.SelectedIndex = C4dParameters.VoltageStartComboBoxIndexUI = VoltageStartComboBoxIndexUI;
            VoltageEndComboBox.SelectedIndex = C4dParameters.VoltageEndComboBoxIndexUI = VoltageEndComboBoxIndexUI;
        }

        private void VoltageComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            C4dParameters.voltageStep = (VoltageSteps)VoltageComboBox.SelectedIndex;
        }

        /// <summary>
        /// Re-entry guard: swapping the selections fires both SelectedIndexChanged handlers again,
        /// and each would call CheckFreqIndex.
        /// </summary>
        private bool _CheckingFreq = false;

        /// <summary>
        /// Keeps start ≤ end by swapping. For example, start 20 and end 10 become start 10 and end
        /// 20. Each assignment stores its new index through the handlers while the guard is set.
        /// </summary>
        private void CheckFreqIndex()
        {
            if (!_CheckingFreq && C4dParameters.FreqStartComboBoxIndexUI > C4dParameters.FreqEndComboBoxIndexUI)
            {
                _CheckingFreq = true;
                var endIndex = C4dParameters.FreqEndComboBoxIndexUI;

                var startIndex = C4dParameters.FreqStartComboBoxIndexUI;
                FreqStartComboBox.SelectedIndex = endIndex;
                FreqEndComboBox.SelectedIndex = startIndex;
                _CheckingFreq = false;
            }
        }
        private void FreqStartComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            C4dParameters.FreqStartComboBoxIndexUI = FreqStartComboBox.SelectedIndex;
            CheckFreqIndex();
        }

        private void FreqEndComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            C4dParameters.FreqEndComboBoxIndexUI = FreqEndComboBox.SelectedIndex;
            CheckFreqIndex();
        }

        bool _CheckingVoltage = false;

        /// <summary>
        /// Compares the controls' own indexes. It skips the swap while either list has no selection
        /// (−1), as happens while lists are being refilled.
        /// </summary>
        private void CheckVoltageIndex()
        {

            if (!_CheckingVoltage
                && VoltageStartComboBox.SelectedIndex > VoltageEndComboBox.SelectedIndex)
            {
                if (VoltageEndComboBox.SelectedIndex < 0 || VoltageStartComboBox.SelectedIndex < 0)
                    return;
                _CheckingVoltage = true;
                var endIndex = VoltageEndComboBox.SelectedIndex;

                var startIndex = VoltageStartComboBox.SelectedIndex;
                VoltageStartComboBox.SelectedIndex = endIndex;
                VoltageEndComboBox.SelectedIndex = startIndex;
                _CheckingVoltage = false;
            }
        }

        private void VoltageStartComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            C4dParameters.VoltageStartComboBoxIndexUI = VoltageStartComboBox.SelectedIndex;
            CheckVoltageIndex();
        }

        private void VoltageEndComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            C4dParameters.VoltageEndComboBoxIndexUI = VoltageEndComboBox.SelectedIndex;
            CheckVoltageIndex();
        }

        /// <summary>
        /// Numbers needs to be Right to left
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FreqStartComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index == -1)
            {
                return;
            }

            var comboBox = (ComboBox)sender;
            using (var brush = new SolidBrush(e.ForeColor))
            {
                e.DrawBackground();
                // Items are drawn right to left.
                e.Graphics.DrawString(comboBox.Items[e.Index].ToString(),
                                      e.Font, brush, e.Bounds, new StringFormat(StringFormatFlags.DirectionRightToLeft));
                e.DrawFocusRectangle();
            }
        }

        /// <summary>
        /// Passes the parameters to SetA2BProfile, then redraws and refreshes the A/B buttons and
        /// the controls.
        /// </summary>
        private void buttonSetB_Click(object sender, EventArgs e)
        {
            this.mC4D_Controler.SetA2BProfile(C4dParameters);
            GraphRedraw();
            GraphSelectionButtonSetup();
            UpdateControls();
        }

        /// <summary>
        /// Same rule that enables the subtract-base button. It needs no scan running, equal
        /// non-zero counts for A and B, both complete, and A and B not the same scan. For example,
        /// 40 and 40 complete points from two scans pass.
        /// </summary>
        private bool A_BTest()
        {
            bool isSampling = C4dParameters.sampling;
            int countA = 0, countB = 0;
            bool A1 = false, B1 = false;
            bool OnlyOneChannel = true;

            if (mC4D_Controler != null)
            {
                countA = this.mC4D_Controler.GetCountA();
                countB = this.mC4D_Controler.GetCountB();
                A1 = countA > 0 && mC4D_Controler.IsA_Complete();
                B1 = countB > 0 && mC4D_Controler.IsB_Complete();
                OnlyOneChannel = this.mC4D_Controler.IsA_AndB_theSame();
            }

            return !isSampling && countB > 0 && countB == countA && A1 && B1 && !OnlyOneChannel;
        }

        /// <summary>
        /// buttonA_B is checked when subtract mode is active, and buttonB when the selection is the
        /// base scan. Subtract needs the full A_BTest rule, and Go to Base only needs base samples.
        /// Set Base is disabled while subtracting.
        /// </summary>
        private void GraphSelectionButtonSetup()
        {
            bool isSampling = C4dParameters.sampling;
            int countA = 0, countB = 0;
            DataMode previousPointsA_B = DataMode.GraphA;
            bool A1 = false, B1 = false;
            bool OnlyOneChannel = true;

            if (mC4D_Controler != null)
            {
                previousPointsA_B = C4dParameters.DataMode;
                countA = this.mC4D_Controler.GetCountA();
                countB = this.mC4D_Controler.GetCountB();
                A1 = countA > 0 && mC4D_Controler.IsA_Complete();
                B1 = countB > 0 && mC4D_Controler.IsB_Complete();
                OnlyOneChannel = this.mC4D_Controler.IsA_AndB_theSame();
            }

            this.buttonA_B.Checked = (previousPointsA_B == DataMode.GraphAB);

            if (mC4D_Controler != null)
            {
                this.buttonB.Checked = (mC4D_Controler.Profile.currentSelection >= 0
                                        && mC4D_Controler.Profile.currentSelection == mC4D_Controler.Profile.scanB);
            }
            else
            {
                this.buttonB.Checked = false;
            }
            this.buttonA_B.Enabled = (!isSampling && countB > 0 && countB == countA && A1 && B1 && !OnlyOneChannel) ? true : false;
            this.buttonB.Enabled = (!isSampling && countB > 0) ? true : false;
            this.buttonSetB.Enabled = !isSampling && A1 && (!this.buttonA_B.Checked);

            this.runSelectionButton.Enabled = !isSampling && true;
            UpdateDetailsInfo();
        }

        private void buttonA_Click(object sender, EventArgs e)
        {
            C4dParameters.DataMode = DataMode.GraphA;
            GraphRedraw();
            GraphSelectionButtonSetup();
        }

        /// <summary>
        /// Toggles between plain A and A-minus-base, then redraws.
        /// </summary>
        private void buttonA_B_Click(object sender, EventArgs e)
        {
            if (C4dParameters.DataMode == DataMode.GraphAB)
                C4dParameters.DataMode = DataMode.GraphA;
            else
                C4dParameters.DataMode = DataMode.GraphAB;

            GraphRedraw();
            GraphSelectionButtonSetup();
        }
        /// <summary>
        /// AutoCheck is off, so Checked is reset here and recomputed by GraphSelectionButtonSetup.
        /// A negative scanB means no base is set.
        /// </summary>
        private void buttonB_Click(object sender, EventArgs e)
        {
            this.buttonB.Checked = false;
            if (this.mC4D_Controler.Profile.scanB >= 0)
            {
                mC4D_Controler.Profile.currentSelection = this.mC4D_Controler.Profile.scanB;
                ChangeScan(this.mC4D_Controler.Profile.currentSelection);
            }
        }

        /// <summary>
        /// Needs at least one A sample. In the option dialog, OK copies the chart image, Cancel
        /// does nothing and any other result copies the tab-separated text.
        /// </summary>
        private void copyToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.mC4D_Controler.GetCountA() <= 0)
                return;

            CopyAndPasteOption dlg = new CopyAndPasteOption();
            var result = dlg.ShowDialog();
            if (result == DialogResult.Cancel)
                return;

            if (result == DialogResult.OK)
            {
                CopyChartToClipboard();
            }
            else
            {
                Clipboard.SetText(GetInformationAsText().ToString());
            }

        }

        /// <summary>
        /// Shows the zero dialog whether or not the channel is already zeroed. Accepting marks the
        /// channel zeroed, so Run_Click skips its own dialog. The channel is looked up by number
        /// through GetChannel, while Run_Click uses the combo position through GetDeviceIndex.
        /// </summary>
        private void zeroButton_Click(object sender, EventArgs e)
        {
            if (mDeviceManager.ChannelCount() <= 0)
                return;
            // Force a ReZero
            C4DZeroWindow dlg = new C4DZeroWindow(C4dParameters.ChannelSeleted, mDeviceInterface);
            if (dlg.ShowDialog() != DialogResult.OK)
                return;
            mDeviceManager.GetChannel(C4dParameters.ChannelSeleted).ZeroedRun = true;

        }

        /// <summary>
        /// The form's KeyPreview is on, so it sees these keys before its controls. Ctrl+C opens the
        /// copy choice, Ctrl+S saves as text and Ctrl+O opens a profile.
        /// </summary>
        private void C4DProfilerV2_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Modifiers & Keys.Control) == Keys.Control)
            {
                switch (e.KeyValue)
                {
                    case (int)Keys.C:
                        copyToolStripButton_Click(sender, e);
                        break;
                    case (int)Keys.S:
                        SaveTextButton_Click(sender, e);
                        break;
                    case (int)Keys.O:
                        openToolStripButton_Click(sender, e);
                        break;
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// Lists channels one-based, e.g. chan 0 as "Channel: 1". Selecting index 0 fires the
        /// channel handler. With no channels the list stays empty and disabled.
        /// </summary>
        private void ChannelMenuSetup()
        {
            this.channelComboBox.Items.Clear();
            int channels = mDeviceManager.ChannelCount();
            channelComboBox.Enabled = (channels > 1);
            if (channels < 1)
                return;
            for (int i = 0; i < channels; i++)
            {
                this.channelComboBox.Items.Add("Channel: " + (mDeviceManager.GetDeviceIndex(i).chan + 1).ToString());
            }
            this.channelComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Converts the list position to the hardware channel number and records whether that
        /// channel's head supports system gain.
        /// </summary>
        private void channelComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            C4dParameters.ChannelSeleted = mDeviceManager.GetDeviceIndex(channelComboBox.SelectedIndex).chan;
            C4dParameters.SupportSysGain = mDeviceManager.GetDeviceIndex(channelComboBox.SelectedIndex).SysGainHeadExist;
            this.UpdateStatus(null);
            this.ToolBarSetup();
        }

        /// <summary>
        /// The run-selection dialog gets the profile and the parameters by ref and may change the
        /// selection, base or mode, so the graph and buttons are refreshed afterwards. The menu
        /// calls this with a null event argument.
        /// </summary>
        private void runSelectionButton_MouseClick(object sender, MouseEventArgs e)
        {
            Dialogs.RunSelection dlg = new RunSelection(mC4D_Controler.Profile, ref _c4d, this);
            dlg.ShowDialog();
            GraphRedraw();
            GraphSelectionButtonSetup();
            UpdateControls();
        }

        private void ClearBButton_Click(object sender, EventArgs e)
        {
            if (mC4D_Controler != null)
            {
                mC4D_Controler.Profile.ClearB();
            }
            GraphRedraw();
            GraphSelectionButtonSetup();
        }

        #region Drop Down Menu Stuff
        /// <summary>
        /// Tag holds the zero-based scan index boxed as an int.
        /// </summary>
        private void MenuItemClickHandler(object sender, EventArgs e)
        {
            int newScan = (int)((ToolStripMenuItem)sender).Tag;
            if (newScan < 0)
                return;
            ChangeScan(newScan);
        }


        /// <summary>
        /// Rebuilt each time the drop-down opens, so it matches the current run count and base. For
        /// example, 3 runs with scanB 1 list "Scan Number 1", "Scan Number 2 (Base)" and "Scan
        /// Number 3".
        /// </summary>
        private void BuildMenuItems()
        {
            this.RunDropDownButton.DropDownItems.Clear();
            if (mC4D_Controler == null)
                return;

            int scans = mC4D_Controler.Profile.GetTotalRuns();
            ToolStripMenuItem[] items = new ToolStripMenuItem[scans];

            for (int i = 0; i < scans; i++)
            {
                items[i] = new ToolStripMenuItem();
                items[i].Name = "Scan Number " + (i + 1).ToString();
                items[i].Tag = i;
                items[i].Text = "Scan Number " + (i + 1).ToString() + ((mC4D_Controler.Profile.scanB == i) ? " (Base)" : "");
                items[i].Click += MenuItemClickHandler;
            }
            this.RunDropDownButton.DropDownItems.AddRange(items);
        }

        private void RunDropDownButton_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }


        private void RunDropDownButton_DropDownOpened(object sender, EventArgs e)
        {
            BuildMenuItems();
        }
        #endregion

        /// <summary>
        /// Custom X labels hold log10 values and are rewritten as 10^value / HZ_Convert. For
        /// example, a label "3" becomes 1000 / HZ_Convert. double.Parse reads the label with the
        /// current culture.
        /// </summary>
        private void chart1_Customize(object sender, EventArgs e) // adds the right values to the axis
        {
            foreach (CustomLabel label in chart1.ChartAreas[0].AxisX.CustomLabels)
            {
                var frequency = (System.Math.Pow((double)10, (double.Parse(label.Text)))) / C4D_Controler.HZ_Convert;
                label.Text = frequency.ToString(CultureInfo.InvariantCulture);

            }
        }
        /// <summary>
        /// Out-of-range scan indexes are ignored. Subtract mode falls back to plain A when the new
        /// selection no longer passes A_BTest.
        /// </summary>
        private void ChangeScan(int newScan)
        {
            int total = mC4D_Controler.Profile.GetTotalRuns();
            if (newScan >= 0 && newScan < total)
            {
                mC4D_Controler.Profile.currentSelection = newScan;
            }
            else
            {
                return;
            }
            if (C4dParameters.DataMode == DataMode.GraphAB && !A_BTest())
                C4dParameters.DataMode = DataMode.GraphA;

            GraphRedraw();
            GraphSelectionButtonSetup();
            UpdateControls();
            UpdateDetailsInfo();
        }

        /// <summary>
        /// Shows the selected scan's notes in the bottom title, at most the first three lines.
        /// Lines over 160 characters are cut to 160 plus "...". Empty notes or no selection hide
        /// the title.
        /// </summary>
        private void UpdateDetailsInfo()
        {
            if (mC4D_Controler == null || mC4D_Controler.Profile.currentSelection < 0 || mC4D_Controler.Profile.GetIndex(mC4D_Controler.Profile.currentSelection) == null)
            {
                chart1.Titles[1].Visible = false;
                return;
            }
            string text = mC4D_Controler.Profile.GetIndex(mC4D_Controler.Profile.currentSelection).Notes;
            
            if (text == string.Empty)
            {
                chart1.Titles[1].Visible = false;
                return;
            }
            chart1.Titles[1].Visible = true;
            var listOfstrings = text.Split(new[] { "\n" }, StringSplitOptions.None);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < listOfstrings.Length; i++)
            {
                if (i > 2)
                    break;
                if (listOfstrings[i].Length <= 160)
                    sb.Append(listOfstrings[i] + "\n");
                else
                    sb.Append(listOfstrings[i].Substring(0, 160) + "...\n");
            }
            chart1.Titles[1].Text = sb.ToString();
        }

        /// <summary>
        /// ChangeScan's range check means forward at the last scan does nothing.
        /// </summary>
        private void forwardStatusLabel_Click(object sender, EventArgs e)
        {
            ChangeScan(mC4D_Controler.Profile.currentSelection + 1);
        }

        private void backStatusLabel_Click(object sender, EventArgs e)
        {
            ChangeScan(mC4D_Controler.Profile.currentSelection - 1);
        }


        /// <summary>
        /// Builds the updater once, from the saved check preference, last check date and frequency.
        /// </summary>
        private void SetUpSoftwareUpdates()
        {
            if (SoftwareUpdateI == null)
            {
                string urlString = @"http://updatecheck.vendor.example/Updates.plist";
                Icon iconForParameter = Properties.Resources.App;
                var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                string productString = @"PRODUCT-ID-PLACEHOLDER";
                CheckForUpDatesParameters thisCheckUpDatesPromt = new CheckForUpDatesParameters(Properties.Settings.Default.CheckForUpdates,
                                                           Properties.Settings.Default.LastCheckedDate, Properties.Settings.Default.FreqencyOfChecking);
                SoftwareUpdateI = new SoftwareUpdate(productString, version, urlString, thisCheckUpDatesPromt, iconForParameter, "en");
            }
        }

        /// <summary>
        /// Copies the updater's three preferences into settings and saves only if at least one
        /// changed.
        /// </summary>
        private void SaveSoftwareUpdatesSettings()
        {
            if (SoftwareUpdateI == null || SoftwareUpdateI.UpdateParameterI() == null)
                return;


            bool update = false;
            if (Properties.Settings.Default.CheckForUpdates != SoftwareUpdateI.UpdateParameterI().CheckForUpdates)
            {
                update = true;
                Properties.Settings.Default.CheckForUpdates = SoftwareUpdateI.UpdateParameterI().CheckForUpdates;
            }

            if (Properties.Settings.Default.LastCheckedDate != SoftwareUpdateI.UpdateParameterI().LastCheckedDate)
            {
                update = true;
                Properties.Settings.Default.LastCheckedDate = SoftwareUpdateI.UpdateParameterI().LastCheckedDate;
            }

            if (Properties.Settings.Default.FreqencyOfChecking != (int)SoftwareUpdateI.UpdateParameterI().Frequency2Check)
            {
                update = true;
                Properties.Settings.Default.FreqencyOfChecking = (int)SoftwareUpdateI.UpdateParameterI().Frequency2Check;
            }
            if (update)
            {
                Properties.Settings.Default.Save();
            }

        }

        private void softwareUpdatesOptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetUpSoftwareUpdates();
            if (SoftwareUpdateI != null)
            {
                SoftwareUpdateI.ShowPreferenceWindow(this);
                SaveSoftwareUpdatesSettings();
            }

        }

        private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {

            SetUpSoftwareUpdates();
            if (SoftwareUpdateI != null)
            {
                SoftwareUpdateI.CheckForUpdate(this, true);
                SaveSoftwareUpdatesSettings();
            }

        }
        /// <summary>
        /// Checks for updates at startup only when the updater says it is due. The changed
        /// preferences are saved either way.
        /// </summary>
        private void OnStartUpSoftwareUpdates()
        {
            SetUpSoftwareUpdates();
            if (SoftwareUpdateI != null)
            {
                if (SoftwareUpdateI.TimeToCheckForUpdates(this))
                    SoftwareUpdateI.CheckForUpdate(this, false);
                SaveSoftwareUpdatesSettings();
            }

        }





        #endregion
        #region Monitor Mode here
        /// <summary>
        /// Needs an attached C4D and a USB or serial interface. USB device state is saved before
        /// the modal monitor window and restored after it. Monitor mode is on only while that
        /// window is open.
        /// </summary>
        private void RunMonitor()
        {
            if (mDeviceInterface != null
                    && mDeviceManager != null && mDeviceManager.C4DAttached()
                    && (mDeviceInterface.IsUsbSource() || mDeviceInterface.IsSerialSource()))
            {

                if (mDeviceInterface.IsUsbSource())
                    mDeviceInterface.SaveDeviceState(C4dParameters.ChannelSeleted);
                mDeviceInterface.SetMonitorMode(true);

                Icon iconForParameter = Properties.Resources.App;
                Monitor.MonitorWindow dlg = new Monitor.MonitorWindow(mDeviceInterface, mDeviceManager, iconForParameter, C4dParameters.ChannelSeleted);

                dlg.ShowDialog();
                if (mDeviceInterface.IsUsbSource())
                    mDeviceInterface.RestoreState(C4dParameters.ChannelSeleted);
                mDeviceInterface.SetMonitorMode(false);
            }
        }
        private void MonitorModetoolStripButton_Click(object sender, EventArgs e)
        {
            RunMonitor();
        }


        private void monitorWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RunMonitor();
        }

        #endregion
        #region C4D Configurator Here

        private void c4DConfiguratorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CallC4DConfigurator(string.Empty);
        }

        /// <summary>
        /// Looks for the configurator beside the uninstaller named in the registry, then in two
        /// fixed install folders. It closes this form first and starts the configurator only if the
        /// close was not cancelled by a prompt.
        /// </summary>
        private void CallC4DConfigurator(string args)
        {
            // Start the Configurator App
            string configuratorPath = "";
            bool fileExist = false;


            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine;
            string curuninstall = null;
            // A missing key leaves key null, and the lookup falls back to the fixed folders.
            key = key.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\eDAQ_C4DConfigurator");
            if (key != null)
            {
                curuninstall = (string)key.GetValue("UninstallString");

            }

            if (curuninstall != null)
            {
                configuratorPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(curuninstall), "C4D Configurator.exe");
                fileExist = File.Exists(configuratorPath);
            }
            if (!fileExist)
            {
                configuratorPath = "C:\\Program Files (x86)\\eDAQ\\C4D Configurator\\C4D Configurator.exe";
                fileExist = File.Exists(configuratorPath);
            }

            if (!fileExist)
            {
                configuratorPath = "C:\\Program Files\\eDAQ\\C4D Configurator\\C4D Configurator.exe";
                fileExist = File.Exists(configuratorPath);
            }

            if (fileExist)
            {
                try
                {
                    // Cleared first so an earlier cancelled quit cannot block this launch. Close
                    // runs OnFormClosing synchronously, which sets the flag if the user declines.
                    mDidUserCancelTheQuit = false;
                    this.Close();
                    if (!mDidUserCancelTheQuit)
                    {
                        if (args == String.Empty)
                            System.Diagnostics.Process.Start(configuratorPath);
                        else
                            System.Diagnostics.Process.Start(configuratorPath, args);
                    }
                }
                catch
                {
                    //  nothing to do... it is already closed
                }
            }
            else
            {
                MessageBox.Show(this, "C4D Configurator was not found on this computer.", "C4D Configurator not found.", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }

        /// <summary>
        /// Sends "C4DProfilerV2 channel frequency amplitude gain" with invariant numbers, e.g.
        /// "C4DProfilerV2 0 12.5 20 True", built from the last point under the mouse.
        /// </summary>
        private void OpenC4DConfigurator(object sender, EventArgs e)
        {
                int currentChannel = mDeviceManager.GetDeviceIndex(channelComboBox.SelectedIndex).chan;

            var delimiter = " ";
            string args = "C4DProfilerV2" + delimiter + currentChannel.ToString(cultureInfo) + delimiter + this.mLastPointSeen.Freqency.ToString(cultureInfo) + delimiter + this.mLastPointSeen.Amp.ToString(cultureInfo) + delimiter + this.mLastPointSeen.GainOn.ToString();
            CallC4DConfigurator(args);
        }

        /// <summary>
        /// Invariant number format, so decimals always use "." whatever the user's locale.
        /// </summary>
        public static NumberFormatInfo cultureInfo = CultureInfo.InvariantCulture.NumberFormat;

        /// <summary>
        /// A right-click installs a fresh one-item menu as the form's context menu. This happens
        /// only for serial interfaces and only after a point with parsable series values has been
        /// seen.
        /// </summary>
        private void chart1_MouseDown(object sender, MouseEventArgs e)
        {
            if (System.Windows.Forms.MouseButtons.Right == e.Button)
            {
                if (!mDeviceInterface.IsSerialSource())
                    return;
                if (mLastPointSeen == null || mLastPointSeen.OKValues == false)
                    return;

                ContextMenuStrip mnuStrip = new ContextMenuStrip();
                ToolStripMenuItem viewMenuItem = new ToolStripMenuItem("Open point in C4D Configurator");
                viewMenuItem.Click += new System.EventHandler(this.OpenC4DConfigurator);
                mnuStrip.Items.AddRange(new ToolStripItem[] { viewMenuItem });
                this.ContextMenuStrip = mnuStrip;

            }
        }

        #endregion

        /// <summary>
        /// The toolbar button and both menu entries lead to the same RunMonitor checks.
        /// </summary>
        private void toolStripMontiorMode_Click(object sender, EventArgs e)
        {
            RunMonitor();
        }
        private void monitorWindowToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            RunMonitor();
        }
    }
}
