/*
 * Defines a potentiostat front-end driver that adds only a fixed name and some name constants to
 * its base class.
 */
using cylaRia.Device.FrontEnds.I2C;
using InterfaceFactoryNS.CommonTypes;

namespace cylaRia.Device.FrontEnds.Potentiostat
{
    public class Er466PotentiostatFrontEndDriver : PotentiostatFrontEndDriver
    {
        public const string Name = "ER466";
        public const string NameER467 = "ER467";
        public const string NameEa163 = "EA163";
        public const string NameEa165 = "EA165";

        /// <summary>
        /// Always passes the ER466 name to the base, whatever device, version or channel is given.
        /// </summary>
        public Er466PotentiostatFrontEndDriver(DeviceNumberType device, PotentiostatVersion version, HardwareClientChannelIndex channel)
            : base(device, version, Name, channel)
        {
        }
    }
}
