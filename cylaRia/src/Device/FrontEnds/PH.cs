/*
 * Defines the "Quad pH" front-end driver, which forwards device, version, name and type to
 * FrontEndDriverBaseClass with no hardware client channel. It also nests a three-value FeType
 * enum.
 */
using System.Drawing.Drawing2D;
using cylaRia.Device.FrontEnds.I2C;
using cylaRia.USB;
using SolmeZa;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;

namespace cylaRia.Device.FrontEnds
{
  public class PH : FrontEndDriverBaseClass
  {
    public const string Name = "Quad pH";
    public PH(
      DeviceNumberType device,
      byte version
      )
      : base(device, version, Name, FrontEndType.KMaxH5002007QuadPh, HardwareClientChannelIndex.HWChannelNotConnected)
    {
      


    }

    public enum FeType
    {
      KSinglepH,
      KQuadpHV1,
      KQuadpHV2,
    }
  }
}
