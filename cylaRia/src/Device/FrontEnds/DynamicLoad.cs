/*
 * Defines the "Dynamic Load" front-end driver. Only the device number is supplied, so the base
 * driver always gets version 0, this type and no hardware client channel.
 */
using cylaRia.Device.FrontEnds.I2C;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;

namespace cylaRia.Device.FrontEnds
{
  public class DynamicLoad : FrontEndDriverBaseClass
  {
    public const string Name = "Dynamic Load";
    public DynamicLoad(
      DeviceNumberType device
      )
      : base(device,
      0, 
      Name, 
      FrontEndType.KMax2002001DynamicLoad,
      HardwareClientChannelIndex.HWChannelNotConnected)
    {
    }
  }
}
