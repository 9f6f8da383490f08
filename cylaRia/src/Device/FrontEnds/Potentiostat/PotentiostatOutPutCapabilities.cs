/*
 * Describes the output ranges of a potentiostat front end and writes the chosen ranges into a
 * stimulator settings object. The mode is read from the channel's PotentiostatSetting and mapped
 * into this class's own DeviceMode. Galvanostatic and high-Z hardware modes count as IN_POT here,
 * and all others count as IN_GALVO. CheckAndUpDateMode resets the stimulator ranges on a change of
 * mode and passes the matching list to the base class. The current range list is chosen by Version
 * first and then by HG_Gain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolmeZa;
using HardWareSettings;
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using cylaRia.Services.OutPutServices;


namespace cylaRia.Device.FrontEnds.Potentiostat
{

  /// <summary>
  /// Output-side capabilities for one potentiostat channel, reported as
  /// FrontEndType.PotentiostatOutPut.
  /// </summary>
  public class PotentiostatOutPutCapabilities : OutPutCapabilities
  {
    /// <summary>
    /// Gets or sets the stimular settings.
    /// </summary>
    /// <value>The stimular settings.</value>
    private OutPut_StimularSettings StimularSettings { get; set; }

    /// <summary>
    /// Written into CellVoltRange by SetPotentiostatRange whenever the mapped mode is IN_POT.
    /// </summary>
    public static GainValue OutPutCurrentDefaultGain = new GainValue(GainValueE.GAINP3);
    /// <summary>
    /// Written into both CellCurrentRange and CellVoltRange when CheckAndUpDateMode sees a switch
    /// into IN_POT.
    /// </summary>
    public static GainValue OutPutCurrentUIDefaultGain = new GainValue(GainValueE.GAINN3);

    /// <summary>
    /// Gets the type of the front end.
    /// </summary>
    /// <value>The type of the front end.</value>
    private static FrontEndType DeviceType
    {
      get
      {
        return FrontEndType.PotentiostatOutPut;
      }
    }

    /// <summary>
    /// Gets the type of the front end.
    /// </summary>
    /// <value>The type of the front end.</value>
    public override FrontEndType FrontEndType
    {
      get
      {
        return DeviceType;
      }
    }

    /// <summary>
    /// Seven current ranges, one per decade, with indexes 11 to 29 in steps of three. This list is
    /// used when Version is not 21 and HG_Gain is false.
    /// </summary>
    private readonly List<KeyValuePair<string, GainValue>> _potOutCurrentRangesX = new List<KeyValuePair<string, GainValue>>
                                                                   {
                                                                     DriverCapabilities.Create("100 mA", 11),
                                                                     DriverCapabilities.Create("10 mA", 14),
                                                                     DriverCapabilities.Create("1 mA", 17),
                                                                     DriverCapabilities.Create("100 uA", 20),
                                                                     DriverCapabilities.Create("10 uA", 23),
                                                                     DriverCapabilities.Create("1 uA", 26),
                                                                     DriverCapabilities.Create("100 nA", 29),


                                                                   };

    /// <summary>
    /// Seven decade current ranges from "1 A" (index 8) down to "1 uA" (index 26). This list is
    /// used when Version is not 21 and HG_Gain is true.
    /// </summary>
    private readonly List<KeyValuePair<string, GainValue>> EA165ER467OutCurrentRangesX = new List<KeyValuePair<string, GainValue>>
                                                                   {
                                                                     DriverCapabilities.Create("1 A", 8),
                                                                     DriverCapabilities.Create("100 mA", 11),
                                                                     DriverCapabilities.Create("10 mA", 14),
                                                                     DriverCapabilities.Create("1 mA", 17),
                                                                     DriverCapabilities.Create("100 uA", 20),
                                                                     DriverCapabilities.Create("10 uA", 23),
                                                                     DriverCapabilities.Create("1 uA", 26),

                                                                   };


    /// <summary>
    /// Eight decade current ranges from "1 A" (index 8) down to "100 nA" (index 29). This list
    /// takes priority whenever Version is 21.
    /// </summary>
    private readonly List<KeyValuePair<string, GainValue>> ZStatOutCurrentRanges = new List<KeyValuePair<string, GainValue>>
                                                                   {
                                                                     DriverCapabilities.Create("1 A", 8),
                                                                     DriverCapabilities.Create("100 mA", 11),
                                                                     DriverCapabilities.Create("10 mA", 14),
                                                                     DriverCapabilities.Create("1 mA", 17),
                                                                     DriverCapabilities.Create("100 uA", 20),
                                                                     DriverCapabilities.Create("10 uA", 23),
                                                                     DriverCapabilities.Create("1 uA", 26),
                                                                     DriverCapabilities.Create("100 nA", 29),

                                                                   };


    /// <summary>
    /// Six voltage ranges with indexes 5 to 10. The first entry, "10 V", is the voltage range
    /// restored on a switch into IN_GALVO.
    /// </summary>
    private readonly List<KeyValuePair<string, GainValue>> _picOutVoltRanges = new List<KeyValuePair<string, GainValue>>()
                                                                                    {
                                                                                        DriverCapabilities.Create("10 V", 5),
                                                                                        DriverCapabilities.Create("5 V", 6),
                                                                                        DriverCapabilities.Create("2 V", 7),
                                                                                        DriverCapabilities.Create("1 V", 8),
                                                                                        DriverCapabilities.Create("500 mV", 9),
                                                                                        DriverCapabilities.Create("200 mV", 10),
                                                                                    };



    /// <summary>
    /// Initializes a new instance of the <see cref="PotentiostatOutPutCapabilities"/> class.
    /// </summary>
    /// <param name="version">The version.</param>
    /// <param name="hChan">The h chan.</param>
    /// <param name="hg_gain"></param>
    public PotentiostatOutPutCapabilities(byte version, HardwareClientChannelIndex hChan, bool hg_gain)
      : base(DeviceType)
    {
      Version = version;
      HwChan = hChan;
      // HG_Gain is taken from the caller here, so _potOutCurrentRanges can choose between the two
      // non-21 current lists.
      HG_Gain = hg_gain;

      // Created through the factory with instance index -99, not with this channel's index.
      StimularSettings = ObjectFactoryBank.CreateInstance(GUID_ID.Guid_StimulatorOutPutSettings, -99) as OutPut_StimularSettings;
    }

    /// <summary>
    /// return the GUID for the settings class used in this object
    /// </summary>
    /// <returns>the GUID</returns>
    public sealed override GUID_ID.MyGuid GUIDForClass()
    {
      // This class returns the unused-settings GUID, because its state lives in StimularSettings
      // and the channel's PotentiostatSetting.
      return GUID_ID.Guid_UnUsed_Settings;
    }

    public override string GetInputName()
    {
      return "Potentiostat OutPut";
    }

    /// <summary>
    /// Gets the minimum gain.
    /// </summary>
    /// <value>The minimum gain.</value>
    public override GainValue MinGain
    {
      get
      {
        // Refreshes so the base limits reflect the hardware mode before they are read.
        CheckAndUpDateMode();
        return base.MinGain;
      }
    }

    /// <summary>
    /// Gets the maximum gain.
    /// </summary>
    /// <value>The maximum gain.</value>
    public override GainValue MaxGain
    {
      get
      {
        CheckAndUpDateMode();
        return base.MaxGain;
      }
    }

    public override GainValue[] AvailableGains
    {
      get
      {
        CheckAndUpDateMode();
        return base.AvailableGains;
      }
    }

    /// <summary>
    /// Gets the available gains names.
    /// </summary>
    /// <returns></returns>
    public override List<string> GetAvailableGainsNames()
    {
      // This method does not refresh, so it uses whatever mode the last CheckAndUpDateMode call
      // recorded.
      if (PotDeviceMode == DriverCapabilities.DeviceMode.IN_GALVO)
      {
        return GainsList(_picOutVoltRanges);
      }
      return GainsList(_potOutCurrentRanges);
    }

    /// <summary>
    /// Gets the available gains names.
    /// </summary>
    /// <param name="currentSelection"></param>
    /// <param name="index"></param>
    /// <param name="units"></param>
    /// <returns></returns>
    public override List<string> GetAvailableGainsNames(GainValue currentSelection, out int index, out string units)
    {
      // Starts from the current list and switches to the voltage list in IN_GALVO. Only one loop
      // is then needed for both modes.
      List<KeyValuePair<string, GainValue>> ranges = _potOutCurrentRanges;
      if (PotDeviceMode == DriverCapabilities.DeviceMode.IN_GALVO)
      {
        ranges = _picOutVoltRanges;
      }

      units = "";
      var ret = new List<string>();
      var ix = 0;
      index = -1;
      foreach (var z in ranges)
      {
        ret.Add(z.Key);
        if(z.Value == currentSelection)
        {
            var info = GainNumInfo.FindGainInfo(currentSelection);
            // Units take the unit type from the gain info itself, rather than a fixed "V" or "A".
            units = GainNumInfo.UnitsString(info.Unitprefix) + info.UnitType;
            // If nothing matches, index stays -1 and units stays "". A later match would overwrite
            // an earlier one.
            index = ix;
        }

        ix++;
      }
      return ret;
    }

    public override bool IsDeviceVoltageMode()
    {
      // Returns true when the mapped mode is IN_POT, which DeviceInputMode below gives for
      // galvanostatic and high-Z hardware modes.
      return PotDeviceMode == DriverCapabilities.DeviceMode.IN_POT;
    }

    /// <summary>
    /// Same read as the input side, but with the mapping reversed: galvanostatic or high-Z hardware
    /// modes give IN_POT, and all other modes give IN_GALVO.
    /// </summary>
    private DriverCapabilities.DeviceMode DeviceInputMode
    {
      get
      {
        PotentiostatSetting setting = PotentiostatSetting.Settings(HwChan);
        var mode = (PotentiostatMode)setting.GetParameters(QuickSetHardWareKey.Mode).GetENUM();
        if (PotentiostatSetting.IsGalv(mode) || PotentiostatSetting.IsHighZ(mode))
        {
          return DriverCapabilities.DeviceMode.IN_POT;
        }
        return DriverCapabilities.DeviceMode.IN_GALVO;
      }

    }

	  /// <summary>
	  /// Writes a user-chosen range into the stimulator settings, and the mode decides which keys
	  /// receive it.
	  /// </summary>
	  public void SetPotentiostatRange(GainValue newGain)
	  {
		  var deviceMode = DeviceInputMode;
		  if (deviceMode == DriverCapabilities.DeviceMode.IN_GALVO)
		  {
			  // In IN_GALVO, only the cell voltage range changes and the current range is left
			  // untouched.
			  StimularSettings.SetParameters(QSStimulatorKey.CellVoltRange, newGain);
		  }

		  else
		  {
			  // In IN_POT, the voltage range is pinned to OutPutCurrentDefaultGain and newGain
			  // goes into the current range.
			  StimularSettings.SetParameters(QSStimulatorKey.CellVoltRange, OutPutCurrentDefaultGain);
			  StimularSettings.SetParameters(QSStimulatorKey.CellCurrentRange, newGain);
		  }
	  }

	  /// <summary>
	  /// Returns CellVoltRange unless the mapped mode is IN_POT and uiRange is true, in which case
	  /// it returns CellCurrentRange. For example, with the default uiRange of false, it always
	  /// returns the voltage range.
	  /// </summary>
	  public GainValue GetOutPutRange(bool uiRange=false)
	  {
		  var deviceMode = DeviceInputMode;
		  
		  if (deviceMode == DriverCapabilities.DeviceMode.IN_GALVO || uiRange == false)
		  {
			  return StimularSettings.GetParameters(QSStimulatorKey.CellVoltRange).GetGain();
		  }

		  return StimularSettings.GetParameters(QSStimulatorKey.CellCurrentRange).GetGain();
	  }

    /// <summary>
    /// Checks the and up date mode.
    /// </summary>
    public void CheckAndUpDateMode()
    {
      var setting = PotentiostatSetting.Settings(HwChan);

      // The mode is re-read from hardware on each call. Ranges are reset only when it differs from
      // PotDeviceMode, so user-chosen ranges survive the repeated calls made by the gain getters.
      var deviceMode = DeviceInputMode;
      if (deviceMode == DriverCapabilities.DeviceMode.IN_GALVO)
      {
        if(PotDeviceMode != deviceMode)
        {
            // On a switch into IN_GALVO, the voltage range goes back to "10 V", the first voltage
            // entry, and the output position to 0.
            StimularSettings.SetParameters(QSStimulatorKey.CellVoltRange, _picOutVoltRanges[0].Value);
            StimularSettings.SetParameters(QSStimulatorKey.OutputPosition, 0);
        }
        // Minimum is the last voltage entry ("200 mV", index 10) and maximum is the first ("10 V",
        // index 5).
        SetDeviceMode(DriverCapabilities.DeviceMode.IN_GALVO, new GainValue(_picOutVoltRanges.Last().Value.EdaqGain), new GainValue(_picOutVoltRanges.First().Value.EdaqGain), _picOutVoltRanges);
      }
      else
      {
        if(PotDeviceMode != deviceMode)
        {
            // On a switch into IN_POT, the current and voltage ranges are both set to
            // OutPutCurrentUIDefaultGain, and the output position to 0.
            StimularSettings.SetParameters(QSStimulatorKey.CellCurrentRange, OutPutCurrentUIDefaultGain);
            StimularSettings.SetParameters(QSStimulatorKey.CellVoltRange, OutPutCurrentUIDefaultGain);
            StimularSettings.SetParameters(QSStimulatorKey.OutputPosition, 0);
        }
        // The limits come from the selected current list. For example, the seven-entry list gives
        // "100 nA" (index 29) as the minimum and "100 mA" (index 11) as the maximum.
        SetDeviceMode(DriverCapabilities.DeviceMode.IN_POT, new GainValue(_potOutCurrentRanges.Last().Value.EdaqGain), new GainValue(_potOutCurrentRanges.First().Value.EdaqGain), _potOutCurrentRanges);

      }
    }
    
    private List<KeyValuePair<string, GainValue>> _potOutCurrentRanges
    {
      get
      {
        // Version 21 is checked first, so HG_Gain has no effect on that version.
        if (Version == 21)
        {
          return ZStatOutCurrentRanges;
        }
        if (HG_Gain == false)
        {
          return _potOutCurrentRangesX;
        }
        return EA165ER467OutCurrentRangesX;
      }
    }

    public override void UpdateOutPutFrontEnd()
    {
      // Updating the output front end re-reads the hardware mode, resetting the stimulator ranges
      // on a change and refreshing the base limits.
      CheckAndUpDateMode();
    }

  }
}
