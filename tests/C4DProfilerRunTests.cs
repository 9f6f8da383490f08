using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using C4DInterface;
using C4DProfilerV2;
using C4DProfilerV2.Dialogs;
using InterfaceFactoryNS;
using Xunit;
using MainWindow = C4DProfilerV2.C4DProfilerV2;

/// <summary>
/// The profiler's run jobs from its main window on a two-channel serial head stand-in on
/// /dev/ttyUSB45: the scan plan, a profile run with its first zero, the Zero button, monitor mode
/// and exit. The form's buttons are clicked through their own handlers, its events are handled on
/// the test's thread, and its dialogs are answered as a user answers them.
/// </summary>
public class C4DProfilerRunTests : IDisposable
{
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
    static readonly string Head = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/serial/head.sh");
    readonly MainWindow form;
    readonly C4DSerialLib.SerialInterfaceC4D device;
    readonly List<string> answered = new List<string>();
    // Message box caption -> the button pressed; other new windows are left alone.
    readonly Dictionary<string, string> answers = new Dictionary<string, string>();

    public C4DProfilerRunTests()
    {
        Shell("start 45 21 2");
        // Forms of earlier tests stay registered with the one notification center; only this one
        // listens to the main window's events.
        if (NotificationCenterV2.NcExist())
        {
            ((Array)typeof(NotificationCenterV2).GetField("_mEventHandlers", Private).GetValue(NotificationCenterV2.GetNc())).SetValue(null, (int)ClassId.ECorderPortalMB);
            NotificationCenterV2.GetNc().ProcessMessagesMain(true);
        }
        form = Answering(() => new MainWindow(""));
        device = Field<C4DSerialLib.SerialInterfaceC4D>("mDeviceInterface");
        try
        {
            WaitUntil(() => Control<Button>("RunButton").Enabled, 10);
        }
        catch
        {
            Dispose();
            throw;
        }
    }

    public void Dispose()
    {
        if (!form.IsDisposed)
        {
            device.DisConnectUsb();
            form.Dispose();
        }
        Shell("stop 45");
    }

    static void Shell(string args)
    {
        Process.Start(new ProcessStartInfo("bash", Head + " " + args) { UseShellExecute = false }).WaitForExit();
    }

    T Field<T>(string name)
    {
        return (T)typeof(MainWindow).GetField(name, Private).GetValue(form);
    }

    T Control<T>(string name)
    {
        return Field<T>(name);
    }

    C4DParameters Parameters { get { return Field<C4DParameters>("_c4d"); } }

    List<ProfilerSample> RunA()
    {
        object controller = Field<object>("mC4D_Controler");
        var profile = (C4DProfile)controller.GetType().GetProperty("Profile").GetValue(controller);
        return profile.GetA().ProfilerData;
    }

    /// <summary>
    /// Runs job while a timer answers the device selector (this head's port) and the message
    /// boxes of answers; returns what job returns.
    /// </summary>
    T Answering<T>(Func<T> job)
    {
        var earlier = Application.OpenForms.Cast<Form>().ToList();
        using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !earlier.Contains(f)).ToList())
                {
                    var selector = f as DeviceSelector;
                    var list = f.Controls.OfType<ListBox>().FirstOrDefault();
                    if (selector != null && list != null)
                    {
                        list.SelectedIndex = list.Items.Cast<object>().ToList().FindIndex(i => i.ToString().Contains("ttyUSB45"));
                        ((IButtonControl)selector.AcceptButton).PerformClick();
                    }
                    else if (answers.ContainsKey(f.Text))
                    {
                        answered.Add(f.Text);
                        f.Controls.OfType<Button>().First(b => b.Text == answers[f.Text]).PerformClick();
                    }
                }
            };
            timer.Start();
            return job();
        }
    }

    /// <summary>
    /// Handles the form's messages and notification-center events on this thread until done.
    /// </summary>
    static void WaitUntil(Func<bool> done, int seconds = 60)
    {
        var watch = Stopwatch.StartNew();
        while (!done() && watch.Elapsed.TotalSeconds < seconds)
        {
            Application.DoEvents();
            NotificationCenterV2.GetNc().ProcessMessagesMain(true);
            Thread.Sleep(10);
        }
        Assert.True(done(), "timed out");
    }

    static void Click(object control)
    {
        if (control is ToolStripItem)
            ((ToolStripItem)control).PerformClick();
        else
            typeof(Control).GetMethod("OnClick", Private).Invoke(control, new object[] { EventArgs.Empty });
    }

    /// <summary>
    /// The plan the controls give: 5 frequencies a decade from 5 to 32 kHz (a serial head starts
    /// at 12 kHz), 10 to 20 % amplitude in 10 % steps, head gain off.
    /// </summary>
    void ChooseSmallPlan()
    {
        Control<ComboBox>("StepDecadeComboBox").SelectedIndex = (int)StepDecades.Five;
        Control<ComboBox>("VoltageComboBox").SelectedIndex = (int)VoltageSteps.TenPercent;
        Control<ComboBox>("FreqStartComboBox").SelectedIndex = 2;
        Control<ComboBox>("FreqEndComboBox").SelectedIndex = 6;
        Control<ComboBox>("VoltageStartComboBox").SelectedIndex = 1;
        Control<ComboBox>("VoltageEndComboBox").SelectedIndex = 3;
    }

    [Fact]
    public void ScanPlan_HeadGainOffThenOn_AmplitudeThenFrequency_FromTheDevicesMinimum()
    {
        ChooseSmallPlan();
        Control<ComboBox>("VoltageComboBox").SelectedIndex = (int)VoltageSteps.TwentyPercent;
        Control<ComboBox>("VoltageEndComboBox").SelectedIndex = 9;
        Click(Control<CheckBox>("HG_ONCheckBox"));
        object controller = Field<object>("mC4D_Controler");
        var parameters = Parameters;
        controller.GetType().GetMethod("GetReadyToSample").Invoke(controller, new object[] { parameters,
            Field<DeviceManager>("mDeviceManager").GetDeviceIndex(0).MinFrequencySupported });

        var expected = from hg in new[] { false, true } from amp in new[] { 10, 30, 50 } from f in new[] { 12619, 20000, 31698 }
                       select amp + "% " + f + " Hz HG " + hg;
        Assert.Equal(expected, RunA().Select(s => s.Settings.Amplitude + "% " + s.Settings.Frequency + " Hz HG " + s.Settings.HG));
    }

    [Fact]
    public void Run_ZeroesTheChannelFirst_ThenStoresTheHeadsReadingForEachStep()
    {
        ChooseSmallPlan();
        Control<ComboBox>("FreqEndComboBox").SelectedIndex = 11;   // on to 316 kHz, near the head's peak
        Click(Control<Button>("RunButton"));
        Assert.True(Parameters.sampling);
        WaitUntil(() => !Parameters.sampling);

        Assert.True(Field<DeviceManager>("mDeviceManager").GetChannel(0).ZeroedRun);
        Assert.NotEqual(0f, device.GetOffset(0, "test"));
        Assert.Equal(16, RunA().Count);
        // Read on the head's 5 V range, not cut at 0.05 V by the zero's settings.
        Assert.True(RunA().Max(s => s.Raw) > 0.05);
        foreach (var s in RunA())
        {
            device.SetAmplitude(0, s.Settings.Amplitude, "test");
            device.SetFrequency(0, s.Settings.Frequency / 1000, "test");
            Assert.True(s.ValueSet);
            Assert.Equal(device.GetSingleValue(0, "test"), s.Raw, 6);
        }
    }

    [Fact]
    public void ZeroButton_SetsTheOffsetThatBringsTheReadingToZero()
    {
        Control<ComboBox>("channelComboBox").SelectedIndex = 1;
        Click(Control<ToolStripItem>("zeroButton"));

        Assert.True(Field<DeviceManager>("mDeviceManager").GetChannel(1).ZeroedRun);
        Assert.NotEqual(0f, device.GetOffset(1, "test"));
        Assert.InRange(device.GetSingleValue(1, "test"), -0.001, 0.001);
    }

    [Fact]
    public void MonitorWindow_ShowsTheHeadsReadingAtItsSettings()
    {
        string shown = null;
        Application.Idle += CloseOnReading;
        Click(Control<ToolStripItem>("toolStripMontiorMode"));
        Application.Idle -= CloseOnReading;

        Assert.Equal(device.GetSingleValue(0, "test").ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture) + " V", shown);

        void CloseOnReading(object sender, EventArgs e)
        {
            var monitor = Application.OpenForms.OfType<C4DProfilerV2.Monitor.MonitorWindow>().FirstOrDefault();
            var reading = monitor?.Controls.Cast<Control>().LastOrDefault(c => c.Text.EndsWith(" V"));
            if (reading != null && shown == null)
            {
                shown = reading.Text;
                monitor.Close();
            }
        }
    }

    [Fact]
    public void Exit_WhileSampling_AsksToStopAndToSave_ThenLetsTheHeadGo()
    {
        ChooseSmallPlan();
        Control<ComboBox>("StepDecadeComboBox").SelectedIndex = (int)StepDecades.Twenty;
        Click(Control<Button>("RunButton"));
        WaitUntil(() => RunA().Count(s => s.ValueSet) >= 2);
        answers["C4D is currently recording"] = "Yes";
        answers["C4D Profiler V2"] = "No";

        Answering(() => { form.Close(); return 0; });

        Assert.Equal(new[] { "C4D is currently recording", "C4D Profiler V2" }, answered);
        Assert.True(form.IsDisposed);
        Assert.False(Parameters.sampling);
        Assert.False(((C4DSerialLib.Controller)device.GetType().GetField("controller", Private).GetValue(device)).Checkstatus());
    }
}
