/*
 * Finds ER8x5 units attached over USB and over a USB serial port, lists each with the operation it
 * can take, and writes new firmware to the rows the user checks. DeviceScan rebuilds the list
 * through FindEcorderDevices and FindSerialDevices, tagging every row with an InfoTag subclass
 * that carries the device, the image and a progress bar. bnUpdate_Click walks the checked rows:
 * serial rows run SendViaSerial on a worker thread, which builds an image with HF and streams it
 * in acknowledged blocks (DoSerialSend, WaitFor), while USB rows go through UpdateEC, which writes
 * a temporary enabler file and hands the device to the engine. serialPort1, HF and the StopThread
 * flag are shared by the UI thread and the worker, and a rescan follows any finished operation.
 */
using eDAQ.Devices;
using cylaRia;
using cylaRia.Factory;
using cylaRia.USB;
using HexAndEnablersLib;
using InterfaceFactoryNS;
using InterfaceFactoryNS.HardWare;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using ListViewEmbeddedControls;

namespace ER8x5_Converter
{
    public partial class Converter : Form
    {
        /// <summary>
        /// Both versions are appended to the window title; SerialVersion is also compared with the
        /// number each serial unit reports, to decide whether an update row is offered.
        /// </summary>
        private const string ECVersion = "1.55";
        private const int SerialVersion = 55;
        private const string kER815ER825Sig = "08250001";
        private const int kMinSerialVerToUpdateFrom = 9;
        /// <summary>
        /// Created on the first scan and reused by later scans and by IsER8x5.
        /// </summary>
        private IEDaqLimitedAccessI meDAQUSBDevice;
        /// <summary>
        /// Shared by SendViaSerial and MakeEnablerFileFromHex; each calls ProcessHex and
        /// CreateImage_B again, so HF.Prog holds the last image built.
        /// </summary>
        private HexFile HF;
        /// <summary>
        /// Set by WaitFor when it returns Error, and read by DoSerialSend for its message box.
        /// </summary>
        private string WFError;
        private Thread SerialUpdateThread;
        /// <summary>
        /// Set by the UI thread to ask the transfer to stop; DoSerialSend checks it once per block,
        /// and UpdateSerial clears it when the transfer returns.
        /// </summary>
        private bool StopThread;

        /// <summary>
        /// Row data kept in ListViewItem.Tag; PB is the bar embedded in the Progress column, and
        /// DoUpdate marks a row that bnUpdate_Click acts on.
        /// </summary>
        class InfoTag
        {
            public ProgressBar PB;
            public bool DoUpdate;
        }

        class InfoTagSerial : InfoTag
        {
            public Serial.FoundDevice Dev;
            /// <summary>
            /// The other row for the same port; lvCheck_ItemChecked unchecks it when this row is
            /// checked, so only one operation per port can be chosen.
            /// </summary>
            public ListViewItem ExclusiveTo;
            public byte[] Hex;
        }

        class InfoTagEC : InfoTag
        {
            public HardWareDevicePortInfo Dev;
        }
        /// <summary>
        /// Firmware images embedded as resources: the first goes to serial units being converted to
        /// the application firmware, the second to serial units being updated, and to the enabler
        /// file for USB units.
        /// </summary>
        readonly byte[] ES017EC_Hex = global::ER8x5_Converter.Properties.Resources.ER816ER826_ES017_v1_55_2023_02_21_PIC32MX695F512H;
        readonly byte[] ES018Ser_Hex = global::ER8x5_Converter.Properties.Resources.ER815_ER825__Rev_B_C__ES018_v55_2023_04_18;
        private string fileContent = string.Empty;
        private string filePath = string.Empty;

        public Converter()
        {
            InitializeComponent();
            HF = new HexFile();
            // HexFile debug output goes to DebugPrint, which discards it.
            HF.DebugPrint += new HexFile.DebugPrintDel(DebugPrint);
            Icon = global::ER8x5_Converter.Properties.Resources.app;
            NotificationCenterV2.CreateNotificationCenter(this);
            Text = Text + " " + ECVersion + "/" + SerialVersion;

        }

        /// <summary>
        /// Update repaints the bar at once instead of waiting for the next paint; callers running
        /// off the UI thread post this through BeginInvoke.
        /// </summary>
        private void SetPBFunc(ProgressBar pb, int pct)
        {
            pb.Value = pct;
            pb.Update();
        }

        private void DebugPrint(string text)
        {

        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            StopThreadIfNeeded();
            Close();
        }

        /// <summary>
        /// Sets the flag, then pumps messages until UpdateSerial clears it when its transfer
        /// returns or the thread has ended. This only waits while a transfer thread is held in
        /// SerialUpdateThread.
        /// </summary>
        private void StopThreadIfNeeded()
        {
            if (SerialUpdateThread != null)
            {
                StopThread = true;
                while (StopThread && SerialUpdateThread.IsAlive)
                {
                    Application.DoEvents();
                }
            }
        }

        //-----------------------------------------------------------------------------------------
        // Look for a hex file matching the naming template
        //-----------------------------------------------------------------------------------------

        private bool chk4HexFile(string dirPath)
        {
            // The pattern is matched against each full path, and the $ anchors it to the end, so
            // only the file name part has to fit the template.
            Regex reg = new Regex("ER815[+]ER825_\\(Rev B[+]C\\)_ES018_v[0-9][0-9]+_20[0-9][0-9]-[0-1][0-9]-[0-3][0-9]\\.[Hh][Ee][Xx]$");
            bool isFound = Directory.GetFiles(dirPath).Any(path => reg.IsMatch(path));
            MessageBox.Show(isFound.ToString(), "Matches", MessageBoxButtons.OK);
            return isFound;

        }

        //*************************************************************************
        // Ask user for hex file
        //*************************************************************************

        private void getHexFile()
        {
            string dirPath = Path.GetDirectoryName(Application.ExecutablePath);


            // The Downloads folder is only tried when the executable's folder has no match and the
            // OS major version is 6 or more.
            if (!chk4HexFile(dirPath))
            {
                // on Vista or later, try the Downloads folder if no hex file in exe folder

                if (Environment.OSVersion.Version.Major < 6)
                    return;

                dirPath =  KnownFolders.GetDownloadPath();
                if (!chk4HexFile(dirPath))
                    return;

            }

            if (!Directory.Exists(dirPath)) 
                return;

            OpenFileDialog fileSelectorDlg = new OpenFileDialog();
            fileSelectorDlg.InitialDirectory = dirPath;
            fileSelectorDlg.Filter = "hex files (*.hex)|*.hex|All files (*.*)|*.*";
            fileSelectorDlg.FilterIndex = 1;
            fileSelectorDlg.RestoreDirectory = true;
            fileSelectorDlg.Title = "Hex file found";


            // On OK the chosen path and its text are kept in filePath and fileContent; on cancel
            // both are reset to empty.
            if (fileSelectorDlg.ShowDialog() == DialogResult.OK)
            {
                filePath = fileSelectorDlg.FileName;
                MessageBox.Show(filePath, "Selected path", MessageBoxButtons.OK);
                //Read the contents of the selected file
                using (var reader = new StreamReader(fileSelectorDlg.OpenFile()))
                {                     
                    fileContent = reader.ReadToEnd();
                }

                MessageBox.Show(fileContent.Length.ToString(), "File Content at path: " + filePath, MessageBoxButtons.OK);
            

            }
            else
            {
                fileContent = string.Empty;
                filePath = string.Empty;
                MessageBox.Show("Empty", "Canceled open" + filePath, MessageBoxButtons.OK);
            }
        }

        //*************************************************************************

        private void bnRescan_Click(object sender, EventArgs e)
        {
            DeviceScan();
        }
        private void Form1_Shown(object sender, EventArgs e)
        {
            DeviceScan();
        }

        private void EnableDisable(bool en, bool close)
        {
            // The list and the Go button stay disabled while no row has DoUpdate set, such as when
            // only the "None" placeholder is shown.
            lvCheck.Enabled = en && AnyDevices();
            bnRescan.Enabled = en;
            bnUpdate.Enabled = en && AnyDevices() && AnyChecked();
            bnClose.Enabled = close;

        }

        private bool AnyChecked()
        {
            return lvCheck.Items.Cast<ListViewItem>().Any(lvi => lvi.Checked);
        }
        
        /// <summary>
        /// The device is opened in limited mode to read its hardware details; a unit counts as an
        /// ER8x5 when its BoxType is "ER825".
        /// </summary>
        private bool IsER8x5(HardWareDevicePortInfo dev)
        {
            meDAQUSBDevice.LimtedInitialize(dev);
            HardWareDetailsI hd = ((ConnectedDeviceInfoI)meDAQUSBDevice).DeviceHardwareDetails();
            if(hd == null) 
                return false;

            bool er8x5 = hd.BoxType == "ER825";
            meDAQUSBDevice.LimitedShutDown();
            return er8x5;
        }
        
        /// <summary>
        /// Controls are disabled and messages pumped first so the disabled state shows during the
        /// scan, which can take a while because every serial port is queried.
        /// </summary>
        private void DeviceScan()
        {
            EnableDisable(false, true);
            Application.DoEvents();
            lvCheck.Items.Clear();
            lvCheck.BeginUpdate();
            FindEcorderDevices();
            FindSerialDevices();
            lvCheck.EndUpdate();
            // With no devices, one "None" row is added and checkboxes are turned off, so there is
            // nothing to check and no Tag for AnyDevices to find.
            if(lvCheck.Items.Count == 0)
            {
                lvCheck.Items.Add("None");
                lvCheck.CheckBoxes = false;
            }
            else
            {
                lvCheck.CheckBoxes = true;
            }
            EnableDisable(true, true);
        }

        /// <summary>
        /// Returns 0 when the port will not open, when no reply arrives, or when the reply cannot
        /// be parsed; FindSerialDevices drops ports that give 0.
        /// </summary>
        private int GetVersionFrom(string port)
        {
            serialPort1.PortName = port; 
            try
            {
                serialPort1.Open();
            }
            catch(Exception e)
            {
                MessageBox.Show("Error opening serial port: " + e.Message, "ER815 Updater");
                return 0;
            }
            // The ESC line is sent before the query so a unit left in conversion mode answers the
            // "version" command.
            serialPort1.WriteLine("\x1b");                              // ESC to exit conversion mode
            serialPort1.WriteLine("version");

            int vn = 0;

            try 
            { 
                // Up to 10 lines are read, 50 ms apart, skipping any that lack "Version ER"; a
                // ReadLine timeout throws out of the loop into the catch below, keeping vn as it
                // is.
                for (int tries = 0; tries < 10; tries++) 
                {   
                    Thread.Sleep(50); 
                    string line = serialPort1.ReadLine().Trim();
                    if (line.Contains("Version ER"))
                    {
                        // A reply of exactly three tokens gives its last token as the version,
                        // e.g. "Version ER825 55" gives 55; a non-numeric last token leaves 0.
                        string[] eles = line.Split(' ');        // e.g. "Version ER825 55"
                        if (eles.Length == 3)
                        {
                            if (int.TryParse(eles[2], out vn))
                                break;

                            vn = 0; 
                           break;
                        }
                    }
                }
            } 
            catch 
            { 
                // In case there's no serial response.

            }
            serialPort1.Close();
            return vn;
        }

        private bool AnyDevices()
        {
            foreach (ListViewItem lvi in lvCheck.Items)
            {
                // True as soon as any row's Tag is a serial or USB tag with DoUpdate set; untagged
                // rows are passed over.
                if (lvi.Tag is InfoTagSerial && (lvi.Tag as InfoTagSerial).DoUpdate)
                    return true;
 
                if (lvi.Tag is InfoTagEC && (lvi.Tag as InfoTagEC).DoUpdate)
                    return true;
            }
            return false;
        }

        private void FindSerialDevices()
        {
            // Only devices whose port name is also among the current port names are queried, so an
            // entry without a present port is skipped.
            List<Serial.FoundDevice> serials = Serial.FindSerialDevices("VID_230E&PID_0301");
            string[] ports = Serial.usbser.GetPortNames();
            foreach (Serial.FoundDevice dev in serials)
            {
                if (!ports.Contains(dev.PortName)) continue;
                int vn = GetVersionFrom(dev.PortName);
                if (vn == 0)
                    continue;
                bool tooOld = vn < 1;
                // A unit below SerialVersion gets a second row offering the update, e.g. v40 gets
                // both rows, while v55 gets only the conversion row.
                bool willUpdate = !tooOld && vn < SerialVersion;
                if (tooOld)
                {
                    InfoTagSerial it1 = new InfoTagSerial{Dev= dev, DoUpdate = false};
                    ListViewItem lvi1 = NewLVI(dev.PortName, "ES018 Serial v" + vn, "Too old", it1);
                    
                    it1.ExclusiveTo = lvi1;
                    return;
                }

                InfoTagSerial it = new InfoTagSerial { Dev = dev, DoUpdate = true, Hex = ES017EC_Hex, PB = new ProgressBar { Minimum = 0, Maximum = 100, Value = 0, Style = ProgressBarStyle.Continuous } };
                ListViewItem lvi = NewLVI(dev.PortName, "ES018 Serial v" + vn, "Convert to ES017 (application)", it);

                if (willUpdate)
                {
                    InfoTagSerial it2 = new InfoTagSerial { Dev = dev, DoUpdate = true, Hex = ES018Ser_Hex, PB = new ProgressBar { Minimum = 0, Maximum = 100, Value = 0, Style = ProgressBarStyle.Continuous } };
                    ListViewItem lvi2 = NewLVI(dev.PortName, "ES018 Serial v" + vn, "Update to Serial v" + SerialVersion, it2);
                    // The two rows point at each other so that checking one unchecks the other.
                    it.ExclusiveTo = lvi2;
                    it2.ExclusiveTo = lvi;
                }
            }
        }

        /// <summary>
        /// Builds a row with port, type, operation and an empty fourth cell; when the tag has a bar
        /// it is embedded in column 3 of the row just added, hence the index Count - 1.
        /// </summary>
        private ListViewItem NewLVI(string portName, string type, string msg, InfoTag it)
        {
            ListViewItem lvi = new ListViewItem();
            lvi.Text = portName;
            lvi.SubItems.Add(type);
            lvi.SubItems.Add(msg);
            lvi.SubItems.Add("");

            lvi.Tag = it;
            lvCheck.Items.Add(lvi);
            if (it.PB != null)
            {
                lvCheck.AddEmbeddedControl(it.PB, 3, lvCheck.Items.Count - 1);
            }
            return lvi;
        }

        private void FindEcorderDevices()
        {
            // Every ER8x5 found gets one conversion row, and willUpdate is fixed at true, so each
            // has a progress bar and can be checked.
            if (meDAQUSBDevice == null)
                meDAQUSBDevice = new cylaRia.UsbDeviceInterface("");
            var DeviceList = meDAQUSBDevice.GetListOfAttachedDevices(false);
            foreach (HardWareDevicePortInfo hwPort in DeviceList)
            {
                if (IsER8x5(hwPort))
                {
                    bool willUpdate = true;
                    InfoTagEC it = new InfoTagEC
                    {
                        Dev = hwPort,
                        DoUpdate = willUpdate,
                        PB = willUpdate ? new ProgressBar { Minimum = 0, Maximum = 100, Value = 0, Style = ProgressBarStyle.Continuous } : null
                    };
                    NewLVI("USB", "ES017 Application", "Convert to ES018 (serial)", it);
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread started by bnUpdate_Click; clearing StopThread after the
        /// transfer releases the wait loop in StopThreadIfNeeded.
        /// </summary>
        private void UpdateSerial(object its)
        {
            InfoTagSerial it = its as InfoTagSerial;
            if (it == null) return;
            SendViaSerial(it.Hex, it.Dev.PortName, it.PB);
            StopThread = false;

        }

        /// <summary>
        /// Checked rows are handled one after another in list order; the UI thread pumps messages
        /// while each serial transfer runs, so the window stays responsive and Close is enabled
        /// only for that time.
        /// </summary>
        private void bnUpdate_Click(object sender, EventArgs e)
        {
            bnRescan.Enabled = false;
            bnUpdate.Enabled = false;
            bnClose.Enabled = false;
            bool doneSerialUpdate = false;
            bool doneEcUpdate = false;
            foreach (ListViewItem lvi in lvCheck.Items)
            {
                if (lvi.Checked)
                {
                    if (lvi.Tag is InfoTagSerial && (lvi.Tag as InfoTagSerial).DoUpdate)
                    {
                        bnClose.Enabled = true;
                        StopThread = false;
                        SerialUpdateThread = new Thread(new ParameterizedThreadStart(UpdateSerial));
                        SerialUpdateThread.Start(lvi.Tag as InfoTagSerial);
                        while (SerialUpdateThread.IsAlive)
                        {
                            Application.DoEvents();
                        }
                        // Close during a transfer runs StopThreadIfNeeded, which stops the
                        // transfer, and the form is then disposed before this loop resumes.
                        if (IsDisposed)
                        {
                            // Closed during the transfer: under Mono the DoEvents above took the quit
                            // message that would end Application.Run, so the program ends here.
                            Environment.Exit(0);
                        }
                        SerialUpdateThread = null;
                        doneSerialUpdate = true;
                        bnClose.Enabled = false;
                    }
                    if(lvi.Tag is InfoTagEC && (lvi.Tag as InfoTagEC).DoUpdate)
                    {
                        if (UpdateEC(lvi.Tag as InfoTagEC))
                            doneEcUpdate = true;
                    }
                }
            }
            // Nothing further happens unless a serial transfer ran or a USB update succeeded;
            // otherwise the list is rescanned after the wait dialog, so the rows show the units'
            // new state.
            if (!doneSerialUpdate && !doneEcUpdate) 
                return;

            new WaitDialog(12).ShowDialog();
            
            DeviceScan();
        }

        //-------------------------------------------------------------------------------------

        private bool UpdateEC(InfoTagEC infoTagEC)
        {
            // Order matters: the enabler file must be written and the enabler folder set before
            // the engine initializes the device and starts the update.
            bool bResult = true;
            DropEnablerFile();
            UsbBaseClass.EnablerFolder = EnablerFolder();  // Specifiy the valid enabler folder

            ECorderEngineServices.EngineFactory().Device_Initialize(infoTagEC.Dev);

            try
            {
                // BeginInvoke only queues the bar change, which runs when the UI thread next
                // processes messages.
                BeginInvoke((MethodInvoker)(() =>
                {
                    SetPBFunc(infoTagEC.PB, 20); 
                }));
 
                UsbBaseClass.UpdateBlueResultType resultType;
                ErrorMessage errorMessage = ECorderEngineServices.EngineFactory().StartupAndUpdateFirmWare(out resultType);
                if (errorMessage.Error())
                {
                    MessageBox.Show(errorMessage.messgae + "\n\n" + errorMessage.detailErrorMessage, errorMessage.title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bResult = false;
                }

                // Success needs both no error and a result of RevertToER8x0BootloaderSuccessful;
                // any other result, or an exception, gives false.
                if(resultType != UsbBaseClass.UpdateBlueResultType.RevertToER8x0BootloaderSuccessful)
                    bResult = false;

            }
            catch
            {
                bResult = false;
            }
            // The unit restarts after the update: let go of it, so the rescan opens it anew.
            ECorderEngineServices.EngineFactory().LimitedShutDown();

            BeginInvoke((MethodInvoker)(() =>
            {
                SetPBFunc(infoTagEC.PB, 100);
            }));

            // Deletes the folder that DropEnablerFile created, after the bar is set to 100.
            RemoveTempFolder();
            return bResult;
        }


        /// <summary>
        /// Opens the port, turns the hex data into HF.Prog.Image, and streams that image with
        /// DoSerialSend; a port that will not open ends the call with no message.
        /// </summary>
        private void SendViaSerial(byte[] data, string port, ProgressBar pb)
        {
            if (serialPort1.IsOpen)
                serialPort1.Close();

            serialPort1.PortName = port;

            try
            {
                serialPort1.Open();
            }
            catch (Exception)
            {
                return;
            }

            // ProcessHex returns an error text, or null on success, checking the data against the
            // given signature.
            string error = HF.ProcessHex(data, kER815ER825Sig);
            if (error != null)
            {
                MessageBox.Show(error);
                return;
            }

            // CreateImage_B builds the byte image that DoSerialSend reads from HF.Prog.Image.
            HF.Prog.CreateImage_B();
            HF.DumpBlocks();

            try
            {
                DoSerialSend(pb);
            }
            catch (Exception ex)    // a read that timed out, or a port that failed
            {
                MessageBox.Show("Failed: " + ex.Message, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            serialPort1.Close();
        }

        enum wfResult { OK, Timeout, Error };

        /// <summary>
        /// Reads bytes for up to 5 seconds until c arrives. A '!' reads the rest of the line as an
        /// error message, a '*' line is read and dropped, and any other byte is ignored. An
        /// exception, including a read timeout, counts as Error, and the 5000 ms read timeout stays
        /// set on the shared port after return.
        /// </summary>
        private wfResult WaitFor(char c)
        {
            WFError = null;

            DateTime t0 = DateTime.Now;

            serialPort1.ReadTimeout = 5000;
            while ((DateTime.Now.Subtract(t0)).TotalSeconds < 5)
            {
                try
                {
                    int byt = serialPort1.ReadByte();
                    if (byt == -1)
                    {
                        WFError = "Failed: Stream ended";
                        return wfResult.Error;
                    }
                    if (byt == '!')  // error
                    {
                        string msg = serialPort1.ReadLine();
                        WFError = "Failed: Error message: " + msg;
                        return wfResult.Error;
                    }
                    if (byt == '*')     // sundry message
                    {
                        serialPort1.ReadLine();
                    }
                    if (byt == c)
                        return wfResult.OK;
                    
                }
                catch (Exception)
                {
                    WFError = "Failed: Exception while waiting for ack";
                    return wfResult.Error;
                }
            }

            return wfResult.Timeout;
        }

        /// <summary>
        /// Sends "_firmware32", waits for '^', then reads the unit's largest block size as two
        /// bytes, high byte first. Each block is a header of 1 and a 16-bit length, acked by '%',
        /// then the data, acked by '@'. A final 2 is acked by '$'.
        /// </summary>
        private void DoSerialSend(ProgressBar pb)
        {
            SendLine("_firmware32");
             
            if (WaitFor('^') != wfResult.OK)
                return;

            int maxBlockSize = serialPort1.ReadByte() << 8 | serialPort1.ReadByte();

            int bytesLeft = HF.Prog.Image.Length;
            int next = 0;
            while (bytesLeft > 0)
            {
                // On a stop request a single ESC byte (27) is sent to the unit and the bar is
                // reset to 0.
                if (StopThread)
                {
                    byte[] abortData = { 27 };
                    serialPort1.Write(abortData, 0, abortData.Length);
                    BeginInvoke((MethodInvoker)(() =>
                    {
                        SetPBFunc(pb, 0);
                    }));
                    return;
                }
                // The block is the smaller of the unit's limit, the bytes left and 4096; e.g. a
                // limit of 2048 with a 5000-byte image gives blocks of 2048, 2048 and 904.
                int chunksize = Math.Min(maxBlockSize, bytesLeft);
                if (chunksize > 4096)
                    chunksize = 4096;


                // Send a block header
                byte[] pktData = { 1, (byte)(chunksize >> 8), (byte)(chunksize & 0xff) };
                // A 4096-byte block gives the header 1, 0x10, 0x00.
                serialPort1.Write(pktData, 0, pktData.Length);

                switch (WaitFor('%'))               // awaiting block size ack
                {
                    case wfResult.Error:
                        MessageBox.Show(WFError, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;

                    case wfResult.OK:
                        break;

                    case wfResult.Timeout:
                        // On a timeout the loop goes round again with next and bytesLeft
                        // unchanged, so the same block header is sent again.
                        continue;

                }

                serialPort1.Write(HF.Prog.Image, next, chunksize);

                switch (WaitFor('@'))               // awaiting data ack
                {
                    case wfResult.Error:
                        MessageBox.Show(WFError, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;

                    case wfResult.OK:
                        break;

                    case wfResult.Timeout:
                        continue;

                }

                next += chunksize;
                bytesLeft -= chunksize;

                // Percentage of the image sent so far, e.g. 4096 of 10000 bytes gives 40.
                int pct = 100 * next / HF.Prog.Image.Length;
                if (pct > 100)
                    pct = 100;
                BeginInvoke((MethodInvoker)(() =>
                {
                    SetPBFunc(pb, pct);
                }));
            }

            BeginInvoke((MethodInvoker)(() =>
            {
                SetPBFunc(pb, 100);
            }));

            // all blocks sent. Send end of blocks, and wait for end-of-block ack

            byte[] lastPktData = { 2 };
            serialPort1.Write(lastPktData, 0, 1);

            // A timeout while waiting for the end ack ends the transfer like an OK; only an error
            // reply is reported.
            switch (WaitFor('$'))                           // eob ack
            {
                case wfResult.Error:
                    MessageBox.Show(WFError, "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;

                case wfResult.OK:
                case wfResult.Timeout:
                    return;
            }
        }

        private void SendLine(string text)
        {
            serialPort1.Write(text + "\r\n");
        }
        private void lvCheck_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Only serial rows are paired; checking one clears its partner, which raises this
            // event again for the partner with Checked false.
            if (e.Item.Tag is InfoTagSerial && e.Item.Checked)
            {
                ListViewItem other = (e.Item.Tag as InfoTagSerial).ExclusiveTo;
                if (other != null)
                {
                    other.Checked = false;
                }
            }

            EnableDisable(true, true);
        }

        private void Converter_FormClosing(object sender, FormClosingEventArgs e)
        {
            StopThreadIfNeeded();
        }

        private static string TempFolder()
        {            
            return Path.Combine(Path.GetTempPath(), "ER8x5 Updater");
        }

        private static string EnablerFolder()
        {
            return Path.Combine(TempFolder(), "Essential Files");
        }

        /// <summary>
        /// Packs the current local date and time into eight hex digits. The date part sits in the
        /// upper 16 bits; its month-and-day term runs 32 to 403, below the 407 that starts the next
        /// year, so values keep their order. The time part counts two-second steps, 0 to 43199.
        /// E.g. a date part of 9848 (0x2678) with 10:20:30 (18000 + 600 + 15 = 18615 = 0x48B7)
        /// gives "267848B7".
        /// </summary>
        private static string SerialForNow()
        {
            DateTime now = DateTime.Now;
            int dp = (now.Year - 1998) * 375 + now.Month * 31 + now.Day;
            uint dt = (uint)(now.Hour * 1800 + now.Minute * 30 + now.Second / 2);
            uint serialNumber = (uint)(dp << 16) | dt;
            return serialNumber.ToString("X8");
        }
        

        /// <summary>
        /// The enabler file is always built from the ES018 serial image and written as
        /// "ER816ER826.enabler" in the enabler folder, which is created when missing.
        /// </summary>
        private void MakeEnablerFileFromHex()
        {
            string error = HF.ProcessHex(ES018Ser_Hex, kER815ER825Sig);
            if (error != null)
            {
                MessageBox.Show(error);
                return;
            }

            HF.Prog.CreateImage_B();

            EnablerFile ef = new EnablerFile();
            ef.DebugPrint += new EnablerFile.DebugPrintDel(DebugPrint);
            string enablerPath = EnablerFolder();
            if (!Directory.Exists(enablerPath))
                Directory.CreateDirectory(enablerPath);

            string filename = Path.Combine(enablerPath, "ER816ER826.enabler");
            string copyright = "(c) " + DateTime.Now.Year + " Example Instruments Co.";
            ef.SaveToFile(HF.Prog, "9.99", SerialForNow(), "1", "09990000", copyright, filename);
        }

        /// <summary>
        /// The temp folder becomes the current directory before the file is written.
        /// </summary>
        private void DropEnablerFile()
        {
            if(!Directory.Exists(TempFolder()))
                Directory.CreateDirectory(TempFolder());
            
            Directory.SetCurrentDirectory(TempFolder());
            MakeEnablerFileFromHex();            
        }
        /// <summary>
        /// The current directory is moved out of the temp folder first, because DropEnablerFile
        /// left it there and the recursive delete removes that folder.
        /// </summary>
        private  void RemoveTempFolder()
        {
            // Clean up. Remove all the applicable temporary files and directories
            Directory.SetCurrentDirectory(Application.StartupPath); // cd to a non temp/ER8x5 Updater directory
            Directory.Delete(TempFolder(), true);                   // Nukem
        }
    }
}
