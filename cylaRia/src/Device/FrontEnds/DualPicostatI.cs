/*
 * Defines the "Dual Picostat I" front-end driver. It takes the device number and hardware version,
 * and passes them to FrontEndDriverBaseClass with its front-end type and no hardware client
 * channel.
 */
using cylaRia.Device.FrontEnds.I2C;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;

namespace cylaRia.Device.FrontEnds
{
  public class DualPicostatI : FrontEndDriverBaseClass
  {
    public const string Name = "Dual Picostat I";
    public DualPicostatI(
      DeviceNumberType device,
      byte version
      )
      : base(device,
      version, 
      Name, 
      FrontEndType.KMaxPlusH5002010DualPicostatI,
      HardwareClientChannelIndex.HWChannelNotConnected)
    {
      

    }
    
  }

}
