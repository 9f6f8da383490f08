/*
 * Defines the "Quad T" front-end driver. The device and version are passed to
 * FrontEndDriverBaseClass with its front-end type and no hardware client channel.
 */
using cylaRia.Device.FrontEnds.I2C;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;

namespace cylaRia.Device.FrontEnds
{
  public class QuadT : FrontEndDriverBaseClass
  {
    public const string Name = "Quad T";
    public QuadT(
      DeviceNumberType device,
      byte version
      )
      : base(device, 
      version, 
      Name, 
      FrontEndType.KMAXH5002008QuadT,
      HardwareClientChannelIndex.HWChannelNotConnected)
    {
      
    }
    
  }
}
