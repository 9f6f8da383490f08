/*
 * Gives hardware devices a base implementation of RALVIVODeviceI in which most queries and setters
 * fire a debug assertion through FallOver and then return a placeholder, so a device class must
 * override each one it supports. The state, replay and channel-name members instead return null,
 * do nothing or return an empty string, without asserting. The hardware type is reported as USB
 * unless it is overridden. The front-end names are a single static array that every device shares.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace InterfaceFactoryNS.HardWare
{
    public abstract class RALVIVODevice : RALVIVODeviceI
    {
		public virtual HardWareDevicePortInfo.HardWareE EcorderHardwareDevice { get { return HardWareDevicePortInfo.HardWareE.USBDeviceE; } }

        /// <summary>
        /// Single failure point for members the derived device has not overridden; it raises a
        /// debug assertion, and the caller's placeholder is what comes back if execution goes on.
        /// </summary>
        private void FallOver()
        {
            SolmeZa.DebugAssertError.Assert0("Assert0()");
        }

        public virtual short AnalogInputChannelsCount
        {
            get
            {
                FallOver();
                return 0;
            }
        }

        public virtual List<InterfaceFactoryNS.QuickSetSettings.QuickSetCode<InterfaceFactoryNS.QuickSetSettings.QuickSetHardWareKey>> GetCurrentState(InterfaceFactoryNS.CommonTypes.HardwareClientChannelIndex hChan)
        {
            return null;
        }

        public virtual void ReplaySavedState(InterfaceFactoryNS.CommonTypes.HardwareClientChannelIndex hChan,
            List<InterfaceFactoryNS.QuickSetSettings.QuickSetCode<InterfaceFactoryNS.QuickSetSettings.QuickSetHardWareKey>> playBack)
        {
        }

        public virtual string HardwareChannelName(InterfaceFactoryNS.CommonTypes.HardwareClientChannelIndex hChan)
        {
            return "";
        }

        public static string[] FrontEndNames =
        {
            "Not Conected",
            "Input Amplifier",
            "Output Amplifier",
            "isoPod ",
            "C4D",
            "QuadStat",
            "QuadStat",
            "Dual Picostat(I)",
            "Dual Picostat(E)",
            "Potentiostat",
            "QuadStat"
        };

        /// <summary>
        /// Returns the shared static array itself, not a copy, so a caller that writes into it
        /// changes the names that all devices see.
        /// </summary>
        public string[] FrontEndStringList()
        {
            return FrontEndNames;
        }


        public virtual FrontEndType GetFrontEndType(InterfaceFactoryNS.CommonTypes.HardwareClientChannelIndex hChan)
        {
            FallOver();
            return FrontEndType.NotConected;
        }

        public virtual DriverCapabilitiesI GetDriverCapabilities(InterfaceFactoryNS.CommonTypes.HardwareClientChannelIndex hChan)
        {
            FallOver();
            return null;
        }

        public virtual void SetChannelConfig(InterfaceFactoryNS.CommonTypes.HardwareClientChannelIndex hChan, bool ACCouple)
        {
            FallOver();
        }

        public virtual void SetStimGain(InterfaceFactoryNS.CommonTypes.HardwareClientChannelIndex hChan, SolmeZa.GainValue gain)
        {
            FallOver();
        }

        /// <summary>
        /// Without an override, the marker channel comes back as -1 after the assertion.
        /// </summary>
        public virtual short OutPut_MarkerChannel()
        {
            FallOver();
            return -1;
        }


        public virtual DriverCapabilitiesI GetOutPut_DriverCapabilities(InterfaceFactoryNS.CommonTypes.HardwareClientChannelIndex hChan)
        {
            FallOver();
            return null;
        }
    }
}
