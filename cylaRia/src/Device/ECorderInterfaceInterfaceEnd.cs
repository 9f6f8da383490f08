/*
 * Hardware interface device type that adds nothing of its own and takes all of its output, pod and
 * front-end behaviour from the OutPutDevices chain.
 */
using System.Windows;

using cylaRia.Device.Pods;
using cylaRia.Device.Pods.PodControlsNS;
using cylaRia.Factory;

using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.CommonTypes;


namespace cylaRia.Device
{
	/// <summary>
	/// Interface device pods
	/// </summary>
	public class ECorderInterfaceInterfaceEnd : OutPutDevices
	{
        public ECorderInterfaceInterfaceEnd(ECorderEngineServices eCorder) : base(eCorder) { }
	}
}
