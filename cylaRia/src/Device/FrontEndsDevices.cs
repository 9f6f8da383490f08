/*
 * Base of the device chain that implements the front-end and pod interfaces on top of
 * ECorderInterface. Capability queries read lists from the channel's driver capabilities, and
 * zeroing is forwarded to that channel's hardware object. Pod lookup returns null at this level
 * and is overridden by PodDevices further down the chain.
 */
using System.Windows;

using cylaRia.Factory;
using cylaRia.Services.OutPutServices;
using cylaRia.Device.Pods;
using cylaRia.Device.Pods.PodControlsNS;
using InterfaceFactoryNS;
using InterfaceFactoryNS.QuickSetSettings;

using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.CommonTypes;

namespace cylaRia.Device
{
    public class FrontEndsDevices : ECorderInterface, FrontEndsDevicesI, RALVIVODeviceI
    {
        protected FrontEndsDevices(ECorderEngineServices eCorder)
            : base(eCorder) 
        {
        }




        #region FrontEndsDevicesI Members

        /// <summary>
        /// Returns whatever amplitude percentage list the channel's driver capabilities report,
        /// without copying or filtering it.
        /// </summary>
        public uint[] C4D_ExcitationAmplitudeRangeList(HardwareClientChannelIndex channel)
        {
            return GetDriverCapabilities(channel).AmplitudePercentagesList;         
        }

        public uint[] C4D_ExcitationFrequencyRanges(HardwareClientChannelIndex channel)
        {
            return GetDriverCapabilities(channel).FrequencySelectionsList;         
        }


        /// <summary>
        /// Forwards the zeroing request and progress callback to the hardware object that owns this
        /// channel, and passes its success flag straight back.
        /// </summary>
        public bool FrontEnd_Zero_Device(HardwareClientChannelIndex channel, UpdateStatusD callBack)
        {
            return GetHardWareBase(channel).FrontEnd_Zero_Device(channel, callBack);
        }

        public void C4D_SetExcitationFrequency(float freqLevel)
        {
            SolmeZa.DebugAssertError.Assert0("Not implemented - C4D_SetExcitationFrequency");
        }

        public void C4D_SetDeviceReferenceChannel(HardwareClientChannelIndex channel)
        {
            SolmeZa.DebugAssertError.Assert0("Not implemented - C4D_SetExcitationFrequency");
        }
        public double FrontEnd_Zero_Device(HardwareClientChannelIndex channel)
        {
            SolmeZa.DebugAssertError.Assert0("This method was designed for serial devices");
            return 0;
        }

        public void Frontend_Update(HardwareClientChannelIndex channel, bool sampling)
        { }

        #endregion

        #region RALVIVODeviceI Members
        /// <summary>
        /// Returns null at this level, so a plain front-end device reports no pod; PodDevices
        /// overrides this with a real lookup.
        /// </summary>
        public virtual PodHardwareI Pod_Device_GetDevice(HardwareClientChannelIndex hChan) {return null; }   
        #endregion
    }
}
