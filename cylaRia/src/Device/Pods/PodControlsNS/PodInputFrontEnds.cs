/*
 * Represents one pod input channel, handing hardware work to PodHardware and unit questions to the
 * PodDeviceControls passed in. Units come from that object's CurrentUnits when they are set, and
 * from the base channel otherwise.
 */
using HardWareSettings;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using cylaRia.Factory;

namespace cylaRia.Device.Pods.PodControlsNS
{
  internal class PodInputFrontEnds : HardWareChannelBase
  {
    #region public properties

    public DriverCapabilities FrontEndCapabilities { get; protected set; }
    #endregion

    private readonly PodHardware _mPodManager;
    protected ECorderEngineServices MEngine;
    protected PodDeviceControls mPodDeviceControls;

    #region Constructors and destructors
    public PodInputFrontEnds(ECorderEngineServices engine, PodHardware driver, HardwareClientChannelIndex hardWareChannel, PodDeviceControls podDeviceControls)
      : base(FrontEndType.IsoPods, hardWareChannel)
    {
      _mPodManager = driver;
      mPodDeviceControls = podDeviceControls;
      FrontEndCapabilities = new PodCapabilities(_mPodManager);
      MEngine = engine;
    }
    #endregion

    #region public methods
    public override string UnitName
    {
      get
      {
        // Until a unit conversion has been set, the name falls back to degrees Celsius.
        if (mPodDeviceControls.CurrentUnits != null)
          return mPodDeviceControls.CurrentUnits.UnitsName;
        return "°C";
      }
    }

    public override IHardwareUnits ChannelHardWareUnits()
    {
      // Units that exist but have conversion turned off are ignored, so the base channel's units
      // are used instead.
      if (mPodDeviceControls.CurrentUnits != null && mPodDeviceControls.CurrentUnits.ConversionOn)
        return mPodDeviceControls.CurrentUnits;

      return base.ChannelHardWareUnits();
    }

    public override void InitializeNewDocument()
    {
      _mPodManager.InitializationObject();
    }

    /// <summary>
    /// No per-sample preparation is done, and the channel always reports that it is ready.
    /// </summary>
    public override bool PrepareToSample()
    {
      return true;
    }

    public override void DeviceInitialization()
    {
      _mPodManager.PodEeprom_Local().DeviceInitialization();
    }

    public PodHardware GetPodInfo()
    {
        return _mPodManager;
    }

    /// <summary>
    /// Always true, which marks this channel as an IsoPod front end.
    /// </summary>
    public override bool DoIHaveAIsoPod()
    {
        return true;
    }
    #endregion

  }
}
