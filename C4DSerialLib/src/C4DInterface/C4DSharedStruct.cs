namespace C4DInterface
{
    /// <summary>
    /// A unit found on this computer: the name shown to the user, whether it is a USB unit, and its
    /// USB device path or, for a serial unit, its port name (e.g. "COM5"). The serial number is not kept.
    /// </summary>
    public class C4DSharedStruct
    {
        public C4DSharedStruct(string serialNumber, string friendlyName, bool usb, string idOrPort)
        {
            MFriendlyName = friendlyName;
            MUsb = usb;
            MId = idOrPort;
        }

        public string MFriendlyName { get; private set; }
        public bool MUsb { get; private set; }
        public string MId { get; private set; }
        public string MComPort { get { return MId; } }
    }
}
