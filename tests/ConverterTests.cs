/*
 * Drives the converter window's private scan, update and serial-send methods by reflection against
 * a scripted serial unit that each test starts fresh. A form timer closes every modal window as it
 * opens and records its title, so tests can assert which dialogs appeared. The constructor starts
 * the unit before the window is created and shown. Dispose stops the timer, disposes the window
 * and then stops the unit. Tests check the list rows, progress bars, error text and dialog titles
 * once the synchronous handlers return.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ER8x5_Converter;
using HexAndEnablersLib;
using UsbUnit;
using Xunit;

/// <summary>
/// The ER8x5 converter (005) as its window runs it, against the ER815/ER825 serial unit stand-in
/// (stubs/ER8x5/unit.sh: firmware v54 on /dev/ttyUSB42). Mono opens the pty only with
/// LD_PRELOAD=$(stubs/serial/head.sh shim), which build.sh sets.
/// </summary>
public class ConverterTests : IDisposable
{
    /// <summary>
    /// Rows are filtered by this exact text, so it must match the port name the scan writes into a
    /// row.
    /// </summary>
    const string Port = "/dev/ttyUSB42";
    readonly Converter mConverter;
    readonly Timer mDialogCloser = new Timer { Interval = 100 };
    /// <summary>Titles of the modal windows (message boxes, wait dialog), each closed as it opens.</summary>
    readonly List<string> mDialogs = new List<string>();

    /// <summary>
    /// Runs the script under bash and blocks until it exits, so the unit is up or gone before the
    /// next step. The starter path is resolved relative to the test output folder.
    /// </summary>
    static void Unit(string args, string starter = "ER8x5/unit.sh")
    {
        string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/" + starter);
        Process.Start(new ProcessStartInfo("bash", script + " " + args) { UseShellExecute = false }).WaitForExit();
    }

    public ConverterTests()
    {
        // 42 matches Port, and 54 is the version the scan then lists as v54.
        Unit("start 42 54");
        mConverter = new Converter();
        mConverter.Show();
        // Only modal forms are closed, so the converter window, shown modelessly, stays open.
        // ToArray copies the list first because closing a form changes Application.OpenForms.
        mDialogCloser.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
            {
                mDialogs.Add(f.Text);
                f.Close();
            }
        };
        mDialogCloser.Start();
    }

    public void Dispose()
    {
        // The closer is disposed first so it stops ticking before the window goes away; the unit
        // is stopped last.
        mDialogCloser.Dispose();
        mConverter.Dispose();
        Unit("stop 42");
    }

    T Field<T>(string name) =>
        (T)typeof(Converter).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mConverter);

    /// <summary>
    /// The args must match the method's parameters, and anything it throws arrives wrapped in a
    /// TargetInvocationException.
    /// </summary>
    object Call(string name, params object[] args) =>
        typeof(Converter).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mConverter, args);

    /// <summary>The listed rows of the unit's port, as "type | operation".</summary>
    List<ListViewItem> Rows() =>
        Field<ListView>("lvCheck").Items.Cast<ListViewItem>().Where(i => i.Text == Port).ToList();

    /// <summary>
    /// Subitem 1 holds the unit type and subitem 2 the operation, as the expected strings show.
    /// </summary>
    static string[] Text(List<ListViewItem> rows) =>
        rows.Select(i => i.SubItems[1].Text + " | " + i.SubItems[2].Text).ToArray();

    [Fact]
    public void Scan_ListsSerialUnitByItsVersion()
    {
        Call("DeviceScan");
        Assert.Equal(new[] { "ES018 Serial v54 | Convert to ES017 (application)", "ES018 Serial v54 | Update to Serial v55" },
            Text(Rows()));
    }

    [Fact]
    public void Go_UpdatesSerialUnitToV55WithProgress()
    {
        Call("DeviceScan");
        // The row's Tag carries the ProgressBar that the update fills, and checking the row
        // selects it for the update handler.
        ListViewItem update = Rows().Single(i => i.SubItems[2].Text == "Update to Serial v55");
        var pb = (ProgressBar)update.Tag.GetType().GetField("PB").GetValue(update.Tag);
        update.Checked = true;
        Call("bnUpdate_Click", null, EventArgs.Empty);
        Assert.Equal(100, pb.Value);
        Assert.Equal(new[] { "ER8x5 Converter and Updater" }, mDialogs);
        // Afterwards the list shows the unit at v55, with only the conversion left on offer.
        Assert.Equal(new[] { "ES018 Serial v55 | Convert to ES017 (application)" }, Text(Rows()));
    }

    [Fact]
    public void CorruptImage_IsRefusedWithTheUnitsError()
    {
        HexFile hf = Field<HexFile>("HF");
        // Null here means the embedded image and the id string were accepted. The image is then
        // built, and one byte is flipped so that the unit's CRC check fails.
        Assert.Null(hf.ProcessHex(Field<byte[]>("ES018Ser_Hex"), "08250001"));
        hf.Prog.CreateImage_B();
        hf.Prog.Image[100] ^= 0xFF;
        SerialPort port = Field<SerialPort>("serialPort1");
        port.PortName = Port;
        // The test opens the converter's own port before DoSerialSend and closes it afterwards.
        port.Open();
        Call("DoSerialSend", new ProgressBar());
        port.Close();
        Assert.Equal(new[] { "Firmware Update" }, mDialogs);
        Assert.StartsWith("Failed: Error message: image CRC does not match", Field<string>("WFError"));

        // A unit that acks the upload but never gives its block size.
        string mute = Path.GetTempFileName();
        // The script reads one line, answers with a single caret and then stays silent.
        File.WriteAllText(mute, "read l; printf '^'; sleep 60\n");
        Unit("start 42 exec sh " + mute, "serial/head.sh");
        Call("SendViaSerial", Field<byte[]>("ES018Ser_Hex"), Port, new ProgressBar());
        File.Delete(mute);
        Assert.Equal(new[] { "Firmware Update", "Firmware Update" }, mDialogs);
        // The failure must add a second dialog and leave the port closed.
        Assert.False(port.IsOpen);
    }

    [Fact]
    public void Go_ConvertsUsbUnitThroughTheEnabler()
    {
        // Puts an ER825 on the shared unit list, under its lock, so that DeviceScan lists a USB
        // row.
        var unit = new DataAcquisitionUnit("E1001", "ER825");
        lock (UsbDriver.Units)
            UsbDriver.Units.Add(unit);
        Call("DeviceScan");
        ListViewItem convert = Field<ListView>("lvCheck").Items.Cast<ListViewItem>().Single(i => i.Text == "USB");
        Assert.Equal("ES017 Application | Convert to ES018 (serial)", convert.SubItems[1].Text + " | " + convert.SubItems[2].Text);
        convert.Checked = true;
        Call("bnUpdate_Click", null, EventArgs.Empty);
        // The unit took the image and restarted in its bootloader, so it left the bus.
        Assert.DoesNotContain(unit, UsbDriver.Units);
        Assert.Equal(new[] { "ER8x5 Converter and Updater" }, mDialogs);
        Assert.DoesNotContain(Field<ListView>("lvCheck").Items.Cast<ListViewItem>(), i => i.Text == "USB");
    }
}
