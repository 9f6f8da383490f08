/*
 * Turns per-channel pod control calls into settings changes, unit conversions and I2C writes. The
 * gain, invert, anti-alias, coupling, mains and filter setters all write to the IsoPods settings
 * object for the channel fixed at construction. Unit conversion builds a HardWareUnits object,
 * keeps it in CurrentUnits and pushes it to the document quick-set, so readers of CurrentUnits see
 * the last conversion applied. I2C writes go through a per-instance cache of port bytes, so a mask
 * can change part of a port without reading it back from hardware.
 */
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS.Settings;
using SolmeZa;
using cylaRia.Device.FrontEnds.I2C;
using cylaRia.Device.Pods.PodControlsNS.Code;

namespace cylaRia.Device.Pods.PodControlsNS
{
  public class PodDeviceControls : I2CCommands, IPodControlsI
  {
    private const int CacheSize = 256; //Use this to over size.

    #region protected members
    protected ECorderInterface MEngineS;
    #endregion


    #region public properties

    public IHardwareUnits CurrentUnits
    {
      get;
      private set;
    }
    #endregion

    #region Private members
    private readonly HardwareClientChannelIndex _mChan;
    private readonly DeviceNumberType _mDeviceNumber;
    /// <summary>
    /// Holds the last value written to each port, indexed by port number; its 256 entries cover
    /// every value a byte port number can take.
    /// </summary>
    private readonly byte[] _iicPortCache = new byte[CacheSize];
    private readonly DocumentQuickSetI _mDocumentQuickSet;
    protected HardWareSettings.IsoPodsSettings mSettings;
    #endregion

    #region Constructor + Destructor.

    public PodDeviceControls(ECorderInterface engine, DocumentQuickSetI documentQuickSet,
                             HardwareClientChannelIndex chan, DeviceNumberType deviceNumber)
      : base(engine.MECorder)
    {
      MEngineS = engine;

      mSettings = (HardWareSettings.IsoPodsSettings) HardWareSettings.ChannelSettings.Settings(FrontEndType.IsoPods); 
      _mDocumentQuickSet = documentQuickSet;
      _mChan = chan;
      _mDeviceNumber = deviceNumber;
      
      //Default all I2C ports to inputs
      for (int i = 0; i < _iicPortCache.Length; i++)
      {
        _iicPortCache[i] = 0xff; //Add a cache to tell what the state of the port in hardware.
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// The index is cast straight to GainValueE, so it must match a member of that enum. This sets
    /// the UI gain selector, while SetEcorderGain sets the hardware gain selector for the same
    /// channel.
    /// </summary>
    public void SetUIGain(int index)
    {
      mSettings.SetGainValue(_mChan, new GainValue((GainValueE) index), HardWareSettings.GainSelector.UIGain);
    }

    public void SetEcorderGain(int index)
    {
      mSettings.SetGainValue(_mChan, new GainValue((GainValueE) index), HardWareSettings.GainSelector.HardwareGainE);
    }

    public void SetInvert(bool invertOn)
    {
      mSettings.SetInvert(_mChan, invertOn);
    }

    public void SetAnti_Alias(bool invertOn)
    {
      mSettings.SetAntiAliasEnabled(_mChan, invertOn);
    }

    public void SetAcCouple(bool acCouple)
    {
      mSettings.SetACCouplingEnabled(_mChan, acCouple);
    }

    public void SetMains(bool mains)
    {
      mSettings.SetMainsFilter(_mChan, mains);
    }

    public void SetDifferentialMode(bool enableDifferential)
    {
      mSettings.SetDiffInputMode(_mChan, enableDifferential ? CouplingModeE.Differential : CouplingModeE.Normal);
    }

    /// <summary>
    /// Clears the masked bits in the cached byte, ORs in data and sends the whole byte. For
    /// example, cache 0xFF, mask 0x0F and data 0x05 give 0xF5. Data bits outside the mask are also
    /// set, because data is not masked before the OR.
    /// </summary>
    public void WriteByte(byte port, byte mask, byte data)
    {
        _iicPortCache[port] &= (byte)(~mask);     //Reset bits that we mask
        _iicPortCache[port] |= data;              //Set bits
      Send_I2C_Byte(_mDeviceNumber, (DeviceAddressType) port, _iicPortCache[port]); // Talk to the device.
    }
    #endregion

    #region IPodControlsI Members

    public void SetUnitConvertion(string v1, string u1, string v2, string u2, string unitType, short decimalPlaces,
                                  GainValue gain)
    {
      // The four strings are parsed in order, and all of them must succeed. The first failure
      // skips the rest and leaves CurrentUnits and the document unchanged.
      float v1Double = 0f, u1Double = 0f, v2Double = 0f, u2Double = 0f;
      bool parsed = float.TryParse(v1, out v1Double);
      if (parsed)
        parsed = float.TryParse(u1, out u1Double);
      if (parsed)
        parsed = float.TryParse(v2, out v2Double);
      if (parsed)
        parsed = float.TryParse(u2, out u2Double);

      if (parsed)
      {
        // The range passed here is symmetric about zero: plus and minus the gain's value.
        IHardwareUnits units = new HardWareUnits(true, decimalPlaces, unitType, UnitTypeE.UtByXY,
                                                 SetUnitsForE.DeviceChannel, v1Double, v2Double,
                                                 u1Double, u2Double, (float) gain.GainDoubleValue(),
                                                 (float) -gain.GainDoubleValue());
        CurrentUnits = units;
        _mDocumentQuickSet.SetUnitsForHardWareChannel(_mChan, units);
      }
    }

    public HardWareSettings.HardWareChannelBaseSettings Settings()
    {
      return HardwareChannelManager.GetInputSettings(_mChan) as HardWareSettings.HardWareChannelBaseSettings;
    }

    public void TurnOffUnitConvertion()
    {
        // Rebuilds plain units from the gain info for the channel's UI gain, with the unit type
        // forced to volts, then stores and publishes them the same way SetUnitConvertion does.
        GainValue gain = Settings().GetUIGain();
        GainNumInfo gainInfo = GainNumInfo.FindGainInfo(gain);
        gainInfo.UnitType = "V";
        IHardwareUnits units = new HardWareUnits(gainInfo);
       
        CurrentUnits = units;
        _mDocumentQuickSet.SetUnitsForHardWareChannel(_mChan, units);
    }

    public void SetFilterValueHz(int valueInHz)
    {
      mSettings.SetFilterFreq(_mChan, (uint)valueInHz);
    }
    #endregion
  }
}
