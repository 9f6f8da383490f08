namespace C4DInterface
{
    /// <summary>
    /// A unit found on this computer: its serial number, the name shown to the user, whether it is
    /// a USB unit, and its USB device path or, for a serial unit, its port name (e.g. "COM5").
    /// </summary>
    public class C4DSharedStruct
    {
        public C4DSharedStruct(string serialNumber, string friendlyName, bool usb, string idOrPort)
        {
            MSerialNumber = serialNumber;
            MFriendlyName = friendlyName;
            MUsb = usb;
            MId = idOrPort;
        }

        public string MSerialNumber { get; private set; }
        public string MFriendlyName { get; private set; }
        public bool MUsb { get; private set; }
        public string MId { get; private set; }
        public string MComPort { get { return MId; } }
    }
}
