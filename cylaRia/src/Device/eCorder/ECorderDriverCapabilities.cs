using HardWareSettings;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS.Settings;

namespace cylaRia.Device.eCorder
{
    /// <summary>
    /// Input-side capabilities of a recorder channel, the twin of ECorderOutPutCapabilities; its
    /// settings class is the one registered for the front-end type.
    /// </summary>
    public class ECorderDriverCapabilities : DriverCapabilities
    {
        public ECorderDriverCapabilities(FrontEndType frontEndType, HardwareClientChannelIndex hChan)
            : base(frontEndType)
        {
            HwChan = hChan;
        }

        public override GUID_ID.MyGuid GUIDForClass()
        {
            return HardwareChannelManager.GuidForType(FrontEndType);
        }

        public override void UpdateOutPutFrontEnd()
        {
        }
    }

    /// <summary>
    /// Capabilities of a channel that carries a C4D front end.
    /// </summary>
    public class ECorderDriverCapabilities_EA010 : ECorderDriverCapabilities
    {
        public ECorderDriverCapabilities_EA010(HardwareClientChannelIndex hChan)
            : base(FrontEndType.C4D, hChan)
        {
        }
    }
}
