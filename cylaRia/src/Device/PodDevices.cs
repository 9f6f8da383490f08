/*
 * Adds pod lookup to the device chain. For a given channel it finds the hardware object and, only
 * when that object is a pod input front end, returns its pod information.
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
using SolmeZa;

namespace cylaRia.Device
{
	/// <summary>
	/// Pods designed to handle the interface device bridge
	/// </summary>
	public class PodDevices : FrontEndsDevices
	{
		protected PodDevices(ECorderEngineServices eCorder)
			 : base(eCorder) {}

        #region RALVIVODeviceI Members

        /// <summary>
		/// Return a Pod object
		/// </summary>
		public override PodHardwareI Pod_Device_GetDevice(HardwareClientChannelIndex hChan)
		{
			// Overrides the null result from FrontEndsDevices by delegating to Pod_Get.
			return Pod_Get(hChan);
		}

		public PodHardware Pod_Get(HardwareClientChannelIndex channel)
		{
			// The as-cast gives null for any channel whose hardware is not a pod input front end,
			// and that null is returned to the caller.
			PodInputFrontEnds  pod = GetHardWareBase(channel) as PodInputFrontEnds;
			if (pod == null)
			{
			    return null;
			}
			return pod.GetPodInfo();
		}
		#endregion
	 }
}
