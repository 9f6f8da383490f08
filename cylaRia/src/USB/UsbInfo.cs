using InterfaceFactoryNS.HardWare;
using UsbUnit;

namespace cylaRia.USB
{
    /// <summary>
    /// One USB unit: its device path, name, maker and serial number. It is itself the
    /// HardWareDevicePortInfo the programs list; an empty device path means no unit.
    /// </summary>
    public class UsbInfo : HardWareDevicePortInfo
    {
        public UsbInfo(HardWareDevicePortInfo device)
            : base(device.mDevicePathNameOrComPort ?? "", device.mRalviVoName, device.mManufacturer,
                   device.mSerialNumber, device.mHardWare)
        {
        }

        internal UsbInfo(UsbUnitInfo unit)
            : base(unit.Path, unit.Name, unit.Manufacturer, unit.SerialNumber, HardWareE.USBDeviceE)
        {
        }
    }
}
