using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C4DInterface;
using C4DProfilerV2;
using C4DProfilerV2.Dialogs;
using Xunit;
using MainWindow = C4DProfilerV2.C4DProfilerV2;

/// <summary>
/// The profiler's start (Program.Main and the main window's device selection), with the device
/// selector answered as a user answers it: Enter presses its default button, Escape its Quit.
/// A serial head stand-in runs on /dev/ttyUSB43 where a test needs one.
/// </summary>
public class C4DProfilerTests
{
    /// <summary>
    /// Runs start while a timer presses the selector's button that choose picks and closes any
    /// other window that it shows; returns the names of the windows seen.
    /// </summary>
    static List<string> Answering(Func<DeviceSelector, IButtonControl> choose, Action start)
    {
        var seen = new List<string>();
        var earlier = Application.OpenForms.Cast<Form>().ToList();
        using (var timer = new Timer { Interval = 100 })
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !earlier.Contains(f)).ToList())
                {
                    seen.Add(f.Name);
                    if (f is DeviceSelector)
                        choose((DeviceSelector)f).PerformClick();
                    else
                        f.Close();
                }
            };
            timer.Start();
            start();
        }
        return seen;
    }

    static T Field<T>(MainWindow form, string name)
    {
        return (T)typeof(MainWindow).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    [Fact]
    public void NoDevice_SelectorDefaultsToAnalysisMode()
    {
        MainWindow form = null;
        var seen = Answering(d => d.AcceptButton, () => form = new MainWindow(""));
        Assert.Equal(new[] { "DeviceSelector" }, seen);
        Assert.False(form.QuitChosen);
        Assert.IsType<AnalysisMode>(Field<IDevInterface>(form, "mDeviceInterface"));
        form.Dispose();
    }

    [Fact]
    public void SerialHead_IsTakenWithoutAskingAndSetUp()
    {
        string head = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/serial/head.sh");
        Process.Start(new ProcessStartInfo("bash", head + " start 43 21 2") { UseShellExecute = false }).WaitForExit();
        try
        {
            MainWindow form = null;
            var seen = Answering(d => d.CancelButton, () => form = new MainWindow(""));
            IDevInterface dev = Field<IDevInterface>(form, "mDeviceInterface");
            Assert.Empty(seen);
            Assert.IsType<C4DSerialLib.SerialInterfaceC4D>(dev);
            Assert.Equal(2, Field<DeviceManager>(form, "mDeviceManager").ChannelCount());
            dev.DisConnectUsb();
            form.Dispose();
        }
        finally
        {
            Process.Start(new ProcessStartInfo("bash", head + " stop 43") { UseShellExecute = false }).WaitForExit();
        }
    }

    [Fact]
    public void QuitInSelector_EndsTheStart()
    {
        // Main keeps one instance per user and hands over to a running one (another test run
        // that passed here keeps its instance until it ends), so wait until none answers.
        for (int i = 0; i < 120; i++)
            using (var other = new NamedPipeClientStream(".", "C4DProfilerV2." + Environment.UserName, PipeDirection.Out))
            {
                try { other.Connect(100); } catch (TimeoutException) { break; } catch (IOException) { break; }
                System.Threading.Thread.Sleep(1000);
            }
        MethodInfo main = typeof(MainWindow).Assembly.EntryPoint;
        var seen = Answering(d => d.CancelButton, () => main.Invoke(null, new object[] { new string[0] }));
        // Main's error dialog would wait for a click on a later test's unhandled exception.
        AppDomain.CurrentDomain.UnhandledException -= (UnhandledExceptionEventHandler)Delegate.CreateDelegate(typeof(UnhandledExceptionEventHandler),
            main.DeclaringType.GetMethod("ExceptionDisplayer", BindingFlags.NonPublic | BindingFlags.Static));
        Assert.Equal(new[] { "DeviceSelector" }, seen);
    }
}
