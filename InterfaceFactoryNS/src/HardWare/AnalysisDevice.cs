/*
 * Describes a RALVIVODevice for analysis mode. It reports the AnalysisModeE hardware kind, zero
 * analog inputs, every channel's front end as not connected, no driver capabilities and no marker
 * output channel.
 */
using SolmeZa;
using InterfaceFactoryNS.CommonTypes;


namespace InterfaceFactoryNS.HardWare
{
    public class AnalysisDevice : RALVIVODevice
    {
        public override short AnalogInputChannelsCount
        {
            get 
            { 
                return 0; 
            }
        }

        public override HardWareDevicePortInfo.HardWareE EcorderHardwareDevice
        {
            get 
            {
                return HardWareDevicePortInfo.HardWareE.AnalysisModeE;
            }
        }

        public override FrontEndType GetFrontEndType(HardwareClientChannelIndex Channel)
        {
            return FrontEndType.NotConected;
        }

        public override DriverCapabilitiesI GetDriverCapabilities(HardwareClientChannelIndex Channel)
        {
            // Callers get null here rather than a capabilities object, so they must check for it.
            return null;
        }

        public override short OutPut_MarkerChannel()
        {
            return -1;
        }
    }
}
