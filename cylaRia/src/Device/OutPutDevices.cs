/*
 * Adds output-device queries to the pod device chain. The marker channel is read from the
 * stimulator settings of the engine's current output sampler, and output capabilities are fetched
 * from the engine for the given channel.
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
	/// <summary>
	/// Pods designed to handle the multioutput device supporting outputs and markers
	/// </summary>
	public class OutPutDevices : PodDevices
	{
        protected OutPutDevices(ECorderEngineServices eCorder)
            : base(eCorder)
        { }
        /// <summary>
        /// Returns null when the engine has no output hardware channel state; otherwise it returns
        /// that sampler's stimulator settings.
        /// </summary>
        private OutPut_StimularSettings Settings()
        {
            SamplerOut runStateService = MECorder.GetOutPutHardWareChannelStateBase();
            if (runStateService == null)
            {
                return null;
            }

            return runStateService.StimularSettings;
        }

        public override short OutPut_MarkerChannel()
        {
            // Reads the stored marker-channel parameter as an int and then narrows it to short, so
            // a stored value of 3 comes back as 3.
            return (short)(int)Settings().GetParameters(QSStimulatorKey.MarkerChannel, false);
        }

        /// <summary>
        /// Frequency and voltage level capabilties of the output device
        /// </summary>
        public override DriverCapabilitiesI GetOutPut_DriverCapabilities(HardwareClientChannelIndex channel)
        {
            // Passes the request to the engine, so the answer depends on what the engine reports
            // for that channel.
            return MECorder.GetOutPut_DriverCapabilities(channel);
        }
	}
}
