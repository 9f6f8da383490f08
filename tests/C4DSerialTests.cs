using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using C4DInterface;
using C4DSerialLib;
using SolmeZa;
using Xunit;

/// <summary>
/// The serial C4D unit (002) through SerialInterfaceC4D as the profiler drives it, against the head
/// stand-in (stubs/serial/head.sh: two channels, firmware 21, on /dev/ttyUSB40). Mono opens the pty
/// only with LD_PRELOAD=$(stubs/serial/head.sh shim), which build.sh sets.
/// </summary>
public class C4DSerialTests : IDisposable
{
    const string Port = "/dev/ttyUSB40";
    readonly SerialInterfaceC4D mSerial = new SerialInterfaceC4D();

    /// <summary>
    /// Runs head.sh under bash and waits for it to exit. The script path is relative to the build
    /// output directory.
    /// </summary>
    static void Head(string args)
    {
        string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/serial/head.sh");
        Process.Start(new ProcessStartInfo("bash", script + " " + args) { UseShellExecute = false }).WaitForExit();
    }

    public C4DSerialTests()
    {
        Head("start 40 21 2");
    }

    public void Dispose()
    {
        mSerial.DisConnectUsb();
        Head("stop 40");
    }

    /// <summary>
    /// DeviceSelected binds the port before SetUpComPort opens it, and the result is SetUpComPort's
    /// success flag.
    /// </summary>
    bool SetUp(string port)
    {
        mSerial.DeviceSelected(new C4DSharedStruct("", "ER825", false, port));
        return mSerial.SetUpComPort();
    }

    /// <summary>One reading, as a run step takes it: StartSampling, then the callback's GetAvgSampleValue.</summary>
    static double Sample(IDevInterface dev, int channel)
    {
        // The callback sets this event. If no callback arrives within 5 s, or the average is
        // reported as not ok, the test fails.
        var done = new ManualResetEvent(false);
        dev.StartSampling(channel, 0, 250, () => done.Set());
        Assert.True(done.WaitOne(5000));
        bool ok;
        double value = dev.GetAvgSampleValue(out ok);
        Assert.True(ok);
        return value;
    }

    [Fact]
    public void SetUpComPort_FindsHeadVersionAndChannels()
    {
        Assert.Contains(new SerialInterfaceC4D().GetListOfDevices(), d => d.MComPort == Port && !d.MUsb);
        Assert.True(SetUp(Port));
        mSerial.RemoveUnsupportedDevices();
        Assert.Equal(21, mSerial.Version());
        ChannelInfoController channels = mSerial.GetChanList();
        Assert.Equal(new[] { 1, 2 }, Enumerable.Range(0, channels.SerialChannelCount).Select(channels.GetIndex2ChanBaseOne));
        Assert.True(mSerial.NoErrorsDetected());
    }

    [Fact]
    public void Sample_FollowsAmplitudeFrequencyAndHeadGain()
    {
        Assert.True(SetUp(Port));
        IDevInterface dev = mSerial;
        // Channel 1 is read before channel 0 is changed, so the last step can show that channel
        // 0's settings leave channel 1's reading alone.
        double idle = Sample(dev, 0), otherChannel = Sample(dev, 1);
        dev.SetAmplitude(0, 50, "");
        dev.SetFrequency(0, 300, "");
        dev.SetHeadgain(0, true, "");
        Assert.Equal(Tuple.Create(50.0, 300.0, true), Tuple.Create(mSerial.GetAmplitude(0, ""), mSerial.GetFrequency(0, ""), mSerial.GetHeadgain(0, "")));
        // The head reports channel index 0 as "channel 1", and each setting appears on its own
        // line.
        Assert.Equal(new[] { "hidump channel 1", "type Normal", "headgain on", "excite 50", "frequency 300", "offset 0", "range 5.0" },
            mSerial.GetHeadInfo(0, "").Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        double excited = Sample(dev, 0);
        // Raising amplitude, frequency and head gain must lift the reading by more than 1 above
        // the idle value.
        Assert.True(excited > idle + 1, excited + " after excitation, " + idle + " before");
        dev.SetFrequency(0, 30, "");
        Assert.NotEqual(excited, Sample(dev, 0));
        Assert.Equal(otherChannel, Sample(dev, 1));
    }

    [Fact]
    public void Zero_AfterZeroDefaults_BringsReadingToZero()
    {
        Assert.True(SetUp(Port));
        IDevInterface dev = mSerial;
        // C4DZero's serial defaults, then its one "offset auto".
        dev.SetGain(1, GainValueE.low, "");
        dev.SetFrequency(1, 20.0, "");
        dev.SetAmplitude(1, 5, "");
        dev.SetOptionFilter(1, 10000, "");
        Assert.Equal(Tuple.Create(GainValueE.low, 10000), Tuple.Create(dev.GetGain(1), dev.GetOptionFilter(1)));
        Assert.True(Sample(dev, 1) > 0.05);
        // Zero returns a reading near zero, and a fresh sample afterwards must also fall within
        // ±0.01.
        Assert.InRange(dev.Zero(1, ""), -0.01, 0.01);
        Assert.InRange(Sample(dev, 1), -0.01, 0.01);
        Assert.True(dev.NoErrorsDetected());
    }

    [Fact]
    public void SetUpComPort_FailsWhereNoHeadAnswers()
    {
        // Port 41 runs sleep instead of a head, so the port exists but nothing answers.
        Head("start 41 exec sleep infinity");
        try
        {
            Assert.DoesNotContain(new SerialInterfaceC4D().GetListOfDevices(), d => d.MComPort == "/dev/ttyUSB41");
            Assert.False(SetUp("/dev/ttyUSB41"));
        }
        finally
        {
            Head("stop 41");
        }
        // Once port 41 is stopped, setup on it must still fail.
        Assert.False(SetUp("/dev/ttyUSB41"));
    }
}
