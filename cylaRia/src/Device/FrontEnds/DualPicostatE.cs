/*
 * Defines the "Dual Picostat E" front-end driver. It takes the device number and hardware version,
 * and passes them to FrontEndDriverBaseClass with its front-end type and no hardware client
 * channel.
 */
using cylaRia.Device.FrontEnds.I2C;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;

namespace cylaRia.Device.FrontEnds
{
  public class DualPicostatE : FrontEndDriverBaseClass
  {
    public const string Name = "Dual Picostat E";
    public DualPicostatE(
      DeviceNumberType device,
      byte version
      )
      : base(device,
      version, 
      Name, 
      FrontEndType.KMaxPlusH5002011DualPicostatE,
      HardwareClientChannelIndex.HWChannelNotConnected)
    {
      


    }
    
  }
}
