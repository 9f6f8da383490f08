/*
 * Exposes a pod's hardware description as driver capabilities: the input name, gain names and
 * filter values are read from the PodHardware given to the constructor, while the front-end type
 * and class GUID come from the fixed IsoPods type.
 */
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS.Settings;
using HardWareSettings;
using System.Collections.Generic;

namespace cylaRia.Device.Pods.PodControlsNS
{
  internal class PodCapabilities : DriverCapabilities
  {
    private readonly PodHardware _mPodManager;
    /// <summary>
    /// Static so that the constructor initializer can pass it to the base class, since instance
    /// members cannot be used there.
    /// </summary>
    private static FrontEndType DeviceType { get { return FrontEndType.IsoPods; } }
    public override FrontEndType FrontEndType
    {
      get { return DeviceType; }
    }

    public PodCapabilities(PodHardware driver)
      : base(DeviceType)
    {
      _mPodManager = driver;
    }

    public PodHardware PodManager
    {
      get { return _mPodManager; }
    }

    public override string GetInputName()
    {
      return _mPodManager.Name();
    }

    public override SolmeZa.GainValue[] AvailableGains { get; set; }

    public override List<string> GetAvailableGainsNames(out int index)
    {
      return _mPodManager.GetGainStringList(out index);
    }

    public sealed override InterfaceFactoryNS.QuickSetSettings.GUID_ID.MyGuid GUIDForClass()
    {
      return HardwareChannelManager.GuidForType(DeviceType);
    }

    public override uint[] AvailableFilterValues
    {
      get
      {
        int index;
        // The hardware also reports a selection index through the out parameter; it is dropped and
        // only the array is returned.
        return _mPodManager.AvailableFilterArray(out index);
      }
    }

    public override void UpdateOutPutFrontEnd()
    {
    }
  }
}
