/*
 * Tests that drive the profiler's main window through reflection. The constructor builds the form
 * inside Answering, whose timer clicks Analysis Mode in the device selector. Each test then fills
 * the form's controller with scans through Scans, calls the form's private handlers by name with
 * Call, and checks the profile, parameters, controls and the message texts gathered in seen. Any
 * call that opens a modal window must run inside Answering, because only its timer closes that
 * window. Dispose disconnects the form's device interface, disposes the form and deletes the
 * test's directory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using C4DInterface;
using C4DProfilerV2;
using C4DProfilerV2.Dialogs;
using Xunit;
using MainWindow = C4DProfilerV2.C4DProfilerV2;

/// <summary>
/// The profiler's file, scan and help jobs from its main window in analysis mode. Scans are
/// planned by the form's own controller and given readings; the form's handlers are called as
/// its menus and buttons call them, and a timer answers the windows they open.
/// </summary>
public class C4DProfilerFileTests : IDisposable
{
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
    /// <summary>
    /// A fresh directory per instance; xUnit builds a new instance for each test, so one test's
    /// files never reach another.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "C4DProfilerFileTests" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Caption and text of each message box Answering closed, in the order found; tests compare the
    /// whole list, so every message box counts.
    /// </summary>
    readonly List<string> seen = new List<string>();
    readonly MainWindow form;

    public C4DProfilerFileTests()
    {
        Directory.CreateDirectory(dir);
        // The device selector opens during construction; the timer clicks Analysis Mode so the
        // constructor can return.
        form = Answering(() => new MainWindow(""));
    }

    public void Dispose()
    {
        Field<IDevInterface>("mDeviceInterface").DisConnectUsb();
        form.Dispose();
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Runs job while a timer answers each window it opens: the device selector with Analysis
    /// Mode, a message box with OK or Yes (its caption and text go to seen), a file dialog with
    /// Save, the scan list with scanList.
    /// </summary>
    T Answering<T>(Func<T> job, Action<RunSelection> scanList = null)
    {
        // Forms already open before the job are marked handled, so the timer answers only the
        // windows the job opens.
        var handled = Application.OpenForms.Cast<Form>().ToList();
        // This Windows Forms timer ticks on the UI thread, so it still fires while the job is
        // blocked in a modal dialog's message loop. That is how a ShowDialog inside job gets
        // answered.
        using (var timer = new Timer { Interval = 100 })
        {
            timer.Tick += (s, e) =>
            {
                // The open forms are copied first because a click can close a form and change
                // Application.OpenForms. Adding a form to handled keeps later ticks from clicking
                // it again.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !handled.Contains(f)).ToList())
                {
                    handled.Add(f);
                    if (f is RunSelection)
                    {
                        // The scan list gets the test's callback instead of a button click, and
                        // continue skips the button search for it.
                        scanList((RunSelection)f);
                        continue;
                    }
                    // A message box is recognised by its private msgbox_text field; other windows
                    // add nothing to seen.
                    FieldInfo text = f.GetType().GetField("msgbox_text", Private);
                    if (text != null)
                        seen.Add(f.Text + ": " + text.GetValue(f));
                    // Clicks the first button with one of the four answer texts; a window with
                    // none of them makes First throw.
                    f.Controls.OfType<Button>().First(b => b.Text == "Analysis Mode" || b.Text == "OK" || b.Text == "Yes" || b.Text == "Save").PerformClick();
                }
            };
            timer.Start();
            // The timer keeps ticking until job returns; then the using block stops and disposes
            // it.
            return job();
        }
    }

    object Call(string method, params object[] args)
    {
        // Exceptions thrown inside the handler arrive wrapped in a TargetInvocationException.
        return typeof(MainWindow).GetMethod(method, Private).Invoke(form, args);
    }

    T Field<T>(string name)
    {
        return (T)typeof(MainWindow).GetField(name, Private | BindingFlags.Public).GetValue(form);
    }

    C4DParameters Parameters { get { return Field<C4DParameters>("_c4d"); } }

    C4DProfile Profile
    {
        get
        {
            // Read afresh on each use, so a test sees whatever profile the controller holds at
            // that moment.
            object controller = Field<object>("mC4D_Controler");
            return (C4DProfile)controller.GetType().GetProperty("Profile").GetValue(controller);
        }
    }

    /// <summary>
    /// The form's private nested enum SaveTypeE, boxed as its saveE value, for SaveFile's argument.
    /// </summary>
    object Save { get { return Enum.Parse(typeof(MainWindow).GetNestedType("SaveTypeE", BindingFlags.NonPublic), "saveE"); } }

    /// <summary>
    /// One scan for each end of the frequency range (an index of the frequency list, from 126 kHz),
    /// at 10 and 20 %, head gain off; scan n reads amplitude / 10 + n + frequency / 1e6 V.
    /// </summary>
    void Scans(params int[] ends)
    {
        object controller = Field<object>("mC4D_Controler");
        C4DParameters p = Parameters;
        // Ten percent steps from voltage index 1 to 3 give the 10 and 20 % amplitudes; frequency
        // index 9 is the 126 kHz start.
        p.voltageStep = VoltageSteps.TenPercent;
        p.VoltageStartComboBoxIndexUI = 1;
        p.VoltageEndComboBoxIndexUI = 3;
        p.FreqStartComboBoxIndexUI = 9;
        foreach (int end in ends)
        {
            p.FreqEndComboBoxIndexUI = end;
            // Plans one new run with these parameters; each call adds a run to the profile.
            controller.GetType().GetMethod("GetReadyToSample").Invoke(controller, new object[] { p, 12000.0 });
            // The run just planned is GetA, and GetTotalRuns already counts it. The first scan's
            // sample at 126000 Hz and 10 % therefore reads 10/10 + 1 + 0.126 = 2.126 V.
            foreach (ProfilerSample s in Profile.GetA().ProfilerData)
                s.SetValues(s.Settings.Frequency, s.Settings.Amplitude / 10.0 + Profile.GetTotalRuns() + s.Settings.Frequency / 1e6);
        }
    }

    static string Dump(C4DProfile p)
    {
        // Raw uses the "R" format so doubles round-trip; two profiles dump equal only when every
        // run and these profile fields match.
        return string.Join(";", p.mRuns.Select(r => r.StartTime + " " + r.Notes + ": " + string.Join(",",
                   r.ProfilerData.Select(s => s.Settings.Frequency + " " + s.Settings.Amplitude + " " + s.Settings.HG + " " + s.Raw.ToString("R") + " " + s.Done))))
               + " A " + p.currentSelection + " B " + p.scanB + " " + p.notesForNextRun + " " + p.C4DSerialNumber;
    }

    [Fact]
    public void SaveAfterOpen_WritesTheOpenedFile_WhichReadsBackAsTheFormHasIt()
    {
        Scans(12, 10);
        Profile.scanB = 0;
        Profile.notesForNextRun = "next";
        Profile.C4DSerialNumber = "SN 7";
        string file = Path.Combine(dir, "scans.c4d2prof"), stored = Path.Combine(dir, "stored.c4d2prof");
        // The parameters name another path while the profile is written to file, so the later
        // check that stored never appears shows SaveFile wrote to the opened file.
        Parameters.fileName = Parameters.fullFilePath = stored;
        Profile.SaveToFile(file, Parameters);

        Call("FileOpenC4D", file);
        // A change made after opening; the equal dumps show it reached the opened file.
        Profile.GetA().Notes = "rinsed";
        Call("SaveFile", Save);

        Assert.False(File.Exists(stored));
        Assert.Contains(" rinsed: ", Dump(Profile));
        Assert.Equal(Dump(Profile), Dump(C4DProfile.CreateFromFile(file)));
    }

    [Fact]
    public void TextExport_DateAndHeadings_ThenEachSampleWithItsBaseAndTheDifference()
    {
        Scans(10, 10);
        Profile.scanB = 0;
        // The text is split on NewLine, so a trailing NewLine leaves one empty last element.
        string[] lines = ((StringBuilder)Call("GetInformationAsText")).ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);

        // lines[0] is the date and lines[1] the headings, so sample 3 is lines[5]. The four
        // samples of a run ending at index 10 are 126 and 200 kHz at 10 and 20 %, and sample 3 is
        // 200 kHz at 20 %.
        ProfilerSample a = Profile.GetA().ProfilerData[3], b = Profile.GetB().ProfilerData[3];
        Assert.Equal("Date recorded\t" + Profile.GetA().StartTime, lines[0]);
        Assert.Equal("Frequency (Hz)\tAmplitude (%)\tHead Gain\tResult (V)\tReference Result (V)\tDifference (V)", lines[1]);
        Assert.Equal("200000\t20\t0\t" + a.Raw.ToString("N6") + "\t" + b.Raw.ToString("N6") + "\t" + (a.Raw - b.Raw).ToString("N6") + "\t", lines[5]);
        // Nothing follows the last sample but the final line break.
        Assert.Equal(new[] { "" }, lines.Skip(6));
    }

    [Fact]
    public void ScanList_SetsBaseAndActive_DeletesAScan_KeepsNotesAndSerialNumber()
    {
        Scans(12, 12, 12);
        // Three runs sit in rows 0 to 2. Row 0 becomes the base and row 1 the active scan. The
        // Down key moves to row 2, which is deleted, and clicking row 1 again makes the notes land
        // on the active scan.
        Answering(() => Call("runSelectionButton_MouseClick", null, null), list =>
        {
            // The dialog's controls and handlers are private; the handlers are invoked with a null
            // sender.
            Func<string, Control> control = name => (Control)typeof(RunSelection).GetField(name, Private).GetValue(list);
            Action<string, object> handle = (name, e) => typeof(RunSelection).GetMethod(name, Private).Invoke(list, new[] { null, e });
            var grid = (DataGridView)control("dataGridView1");
            // Row -1: the Down key moves the highlight on from the row set last.
            foreach (var step in new[] { Tuple.Create(0, "SetButton"), Tuple.Create(1, "SetAButton"), Tuple.Create(-1, "DeleteButton"), Tuple.Create(1, "") })
            {
                if (step.Item1 < 0)
                    typeof(DataGridView).GetMethod("ProcessDownKey", Private).Invoke(grid, new object[] { Keys.Down });
                else
                    handle("dataGridView1_CellClick", new DataGridViewCellEventArgs(0, step.Item1));
                if (step.Item2 != "")
                    ((Button)control(step.Item2)).PerformClick();
            }
            // The text boxes are read by their Leave handlers, so each handler is called after its
            // Text is set.
            control("scanNotesTextBox").Text = "rinsed";
            handle("scanNotesTextBox_Leave", EventArgs.Empty);
            control("C4DSerialNumber").Text = "SN 7";
            handle("C4DSerialNumber_Leave", EventArgs.Empty);
            ((Button)control("CloseButton")).PerformClick();
        });

        Assert.Equal(2, Profile.GetTotalRuns());
        Assert.Equal(new[] { 1, 0 }, new[] { Profile.currentSelection, Profile.scanB });
        Assert.Equal("rinsed", Profile.GetA().Notes);
        Assert.Equal("SN 7", Profile.C4DSerialNumber);
        // Editing the scan list marks the file unsaved, and the two equal-length runs left keep
        // A−B available.
        Assert.False(Parameters.savedFileUpToDate);
        Assert.True(Field<CheckBox>("buttonA_B").Enabled);
    }

    [Fact]
    public void SubBase_DrawsScanLessBase_OnlyForScansOfTheSameLength()
    {
        // Runs 0 and 1 end at index 12; run 2 ends at 10, so it has fewer samples.
        Scans(12, 12, 10);
        Call("ChangeScan", 0);
        Call("buttonSetB_Click", null, EventArgs.Empty);
        Call("ChangeScan", 1);
        Call("buttonA_B_Click", null, EventArgs.Empty);

        Assert.Equal(DataMode.GraphAB, Parameters.DataMode);
        // Each point is run 1 less run 0, and Scans made them differ only by run number: (a/10 + 2
        // + f/1e6) − (a/10 + 1 + f/1e6) = 1.0, to six places.
        Assert.All(Field<Chart>("chart1").Series.SelectMany(s => s.Points), p => Assert.Equal(1.0, p.YValues[0], 6));

        // Run 2 has a different length from the base, so A−B turns off and the chart falls back to
        // run 2 alone.
        Call("ChangeScan", 2);
        Assert.False(Field<CheckBox>("buttonA_B").Enabled);
        Assert.Equal(DataMode.GraphA, Parameters.DataMode);

        // A reading of 10.1 V (a USB unit reads up to 10.24 V) lies inside the Y axis.
        ProfilerSample first = Profile.GetA().ProfilerData[0];
        first.SetValues(first.Settings.Frequency, 10.1);
        // Re-selecting the scan redraws the chart with the new reading.
        Call("ChangeScan", 2);
        Assert.InRange(10.1, Field<Chart>("chart1").ChartAreas[0].AxisY.Minimum, Field<Chart>("chart1").ChartAreas[0].AxisY.Maximum);
    }

    [Fact]
    public void Save_RefusesAnEmptyScanList()
    {
        // The profile is still empty here because no scans were added.
        Parameters.fileName = Parameters.fullFilePath = Path.Combine(dir, "empty.c4d2prof");
        Answering(() => Call("SaveFile", Save));

        Assert.Equal(new[] { "Cannot save.: No data available to save." }, seen);
        Assert.False(File.Exists(Parameters.fileName));
    }

    [Fact]
    public void SavesThatFail_SayWhy_AndLeaveTheScansUnsaved_CopyWithNoScanCopiesNothing()
    {
        // Called outside Answering, so it must open no window when there is no scan.
        Call("copyToolStripMenuItem_Click", null, EventArgs.Empty);
        Scans(10);
        C4DProfile scans = Profile;
        // No file can be created under /proc, so any save to this path fails.
        Parameters.fileName = Parameters.fullFilePath = "/proc/scans.c4d2prof";
        Parameters.savedFileUpToDate = false;
        // New asks to save the changes; Answering clicks Yes, and the failed save leaves the scans
        // in place.
        Answering(() => Call("newFileClicked", null, EventArgs.Empty));
        Assert.Same(scans, Profile);
        Assert.False(Parameters.savedFileUpToDate);

        // A directory as the file name makes the profile save fail.
        Parameters.fileName = Parameters.fullFilePath = dir;
        Answering(() => Call("SaveFile", Save));
        // Both dialogs start in /proc, and Answering clicks Save with their default names, so the
        // text and image exports also fail.
        Field<SaveFileDialog>("saveTextFileDialog").InitialDirectory = "/proc";
        Answering(() => Call("SaveTextButton_Click", null, EventArgs.Empty));
        Field<SaveFileDialog>("profilerImageSaveFileDialog").InitialDirectory = "/proc";
        Answering(() => Call("SaveImageToolStripButton_Click", null, EventArgs.Empty));

        // One message for each failure, in the order the calls were made.
        Assert.Equal(new[] { " C4D Profiler V2: Do you want to save changes?", ": Could not find file \"/proc/scans.c4d2prof\"",
            "C4D App: Error saving file:\nAccess to the path '" + dir + "' is denied.", "C4D App: Error saving file:\nCould not find file \"/proc/" + Path.GetFileName(dir) + ".txt\"",
            "C4D App: Error saving file:\nGeneric Error [GDI+ status: GenericError]" }, seen);
        Assert.False(Parameters.savedFileUpToDate);
    }

    [Fact]
    public void SecondStart_OpensOnlyANameEndingInLowerCaseC4d2prof()
    {
        Scans(10);
        string upper = Path.Combine(dir, "scan.C4D2PROF"), lower = Path.Combine(dir, "scan.c4d2prof");
        Profile.SaveToFile(upper, Parameters);
        File.Copy(upper, lower);
        // Clears the profile so the first open attempt can be seen to do nothing.
        Call("newFileClicked", null, EventArgs.Empty);

        // ApendArgs takes a later start's arguments; the upper-case extension is ignored and the
        // profile stays empty.
        form.ApendArgs(new[] { "C4DProfilerV2", upper });
        Assert.True(Profile.Empty());
        form.ApendArgs(new[] { "C4DProfilerV2", lower });
        Assert.Equal(1, Profile.GetTotalRuns());
    }

    [Fact]
    public void CheckForUpdates_TellsOfTheFeedsNewerVersion_AndKeepsTheDateOfTheCheck()
    {
        string feed = Path.Combine(dir, "feed.plist");
        // The feed offers version 99.0 under the product key.
        File.WriteAllText(feed, "<plist><dict><key>PRODUCT-ID-PLACEHOLDER</key><string>99.0</string></dict></plist>");
        object settings = typeof(MainWindow).Assembly.GetType("C4DProfilerV2.Properties.Settings").GetProperty("Default").GetValue(null);
        PropertyInfo lastChecked = settings.GetType().GetProperty("LastCheckedDate");
        // An old last-check date, so the check must overwrite it.
        lastChecked.SetValue(settings, new DateTime(2000, 1, 1));
        // The test expects the update check to read the feed named by this variable.
        Environment.SetEnvironmentVariable("SOFTWARE_UPDATE_FEED", feed);
        try
        {
            Answering(() => Call("checkForUpdatesToolStripMenuItem_Click", null, EventArgs.Empty));
        }
        finally
        {
            // Cleared in finally so the variable never outlives this test.
            Environment.SetEnvironmentVariable("SOFTWARE_UPDATE_FEED", null);
        }

        Assert.Single(seen, m => m.StartsWith("Software update: Version 99.0 is available"));
        // The check stores the current time as its date, within the last five minutes.
        Assert.InRange((DateTime)lastChecked.GetValue(settings), DateTime.Now.AddMinutes(-5), DateTime.Now);
    }
}
