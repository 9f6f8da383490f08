/*
 * Holds the identity shared by front-end drivers: device number, hardware version byte, name, type
 * and hardware channel, all fixed by the constructor. It also keeps a controller reference that
 * stays null until a caller assigns it.
 */
using cylaRia.Device.FrontEnds.I2C;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;

namespace cylaRia.Device.FrontEnds
{
	public class FrontEndDriverBaseClass
	{
		public DeviceNumberType DeviceNumber { get; protected set; }
		public byte MyVersion { get; protected set; }
		public string FrontEndName { get; protected set; }
		public FrontEndType FrontEndType { get; protected set; }
		public HardwareClientChannelIndex HwChannel { get; protected set; }
		public FrontEndChannelBase FrontEndController { get; set; }

		// ReSharper disable once UnusedMember.Global
		public FrontEndDriverBaseClass(DeviceNumberType device, byte version, string name, FrontEndType frontEndType, HardwareClientChannelIndex channel)
		{
			DeviceNumber = device;
			MyVersion = version;
			FrontEndName = name;
			FrontEndType = frontEndType;
			HwChannel = channel;
			FrontEndController = null;
		}
	}
}
