/*
 * Describes the gain ranges that a potentiostat front end offers on its input side, and keeps them
 * in step with the hardware mode. Every gain query first calls CheckAndUpDateMode. That method
 * reads the channel's PotentiostatSetting mode and, when the mode has changed, writes a default
 * hardware gain. It then passes the matching range list and its limits to the base class through
 * SetDeviceMode. The galvanostatic and high-Z modes use a voltage range list. All other modes use
 * one of two current range lists, chosen by HG_Gain. A static helper maps a gain index onto a
 * decade scale.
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
using cylaRia.Device.eCorder;
using cylaRia.Services.OutPutServices;



namespace cylaRia.Device.FrontEnds.Potentiostat
{
  /// <summary>
  /// Input-side capabilities for one potentiostat hardware channel, identified by HwChan and
  /// reported as FrontEndType.PotentiostatPlus.
  /// </summary>
  public class PotentiostatCapabilities : ECorderDriverCapabilities
  {
    /// <summary>
    /// Gets the type of the front end.
    /// </summary>
    /// <value>The type of the front end.</value>
    public override FrontEndType FrontEndType
    {
      get
      {
        return FrontEndType.PotentiostatPlus;
      }

    }

    /// <summary>
    /// Hardware gain written to the channel settings when CheckAndUpDateMode sees a switch into
    /// IN_POT.
    /// </summary>
    public static GainValue KPot2DefaultCurrentGain = new GainValue(GainValueE.GAINN3);
    /// <summary>
    /// Hardware gain written to the channel settings when CheckAndUpDateMode sees a switch into
    /// IN_GALVO.
    /// </summary>
    public static GainValue KZStatDefaultGain = new GainValue(GainValueE.GAINP3);


    /// <summary>
    /// Twenty-one current ranges with gain indexes 11 to 31, ordered from the largest label down.
    /// CheckAndUpDateMode takes the first entry as the maximum gain and the last as the minimum, so
    /// the order matters.
    /// </summary>
    private readonly List<KeyValuePair<string, GainValue>> _pot2InCurrentRangesX = new List<KeyValuePair<string, GainValue>>
                                                                                    {
                                                                                      DriverCapabilities.Create("100 mA", 11),
                                                                                      DriverCapabilities.Create("50 mA", 12),
                                                                                      DriverCapabilities.Create("20 mA", 13),
                                                                                      DriverCapabilities.Create("10 mA", 14),
                                                                                      DriverCapabilities.Create("5 mA", 15),
                                                                                      DriverCapabilities.Create("2 mA", 16),
                                                                                      DriverCapabilities.Create("1 mA", 17),
                                                                                      DriverCapabilities.Create("500 uA", 18),
                                                                                      DriverCapabilities.Create("200 uA", 19),
                                                                                      DriverCapabilities.Create("100 uA", 20),
                                                                                      DriverCapabilities.Create("50 uA", 21),
                                                                                      DriverCapabilities.Create("20 uA", 22),
                                                                                      DriverCapabilities.Create("10 uA", 23),
                                                                                      DriverCapabilities.Create("5 uA", 24),
                                                                                      DriverCapabilities.Create("2 uA", 25),
                                                                                      DriverCapabilities.Create("1 uA", 26),
                                                                                      DriverCapabilities.Create("500 nA", 27),
                                                                                      DriverCapabilities.Create("200 nA", 28),
                                                                                      DriverCapabilities.Create("100 nA", 29),
                                                                                      DriverCapabilities.Create("50 nA", 30),
                                                                                      DriverCapabilities.Create("20 nA", 31),
                                                                                    };

    /// <summary>
    /// Same ranges as _pot2InCurrentRangesX with three larger ones ("1 A" to "200 mA", indexes 8 to
    /// 10) added at the top, giving 24 entries. It is chosen when HG_Gain is true.
    /// </summary>
    private readonly List<KeyValuePair<string, GainValue>> _pot2InCurrentRangesHPX = new List<KeyValuePair<string, GainValue>>
                                                                                    {
                                                                                      DriverCapabilities.Create("1 A", 8),
                                                                                      DriverCapabilities.Create("500 mA", 9),
                                                                                      DriverCapabilities.Create("200 mA", 10),
                                                                                      DriverCapabilities.Create("100 mA", 11),
                                                                                      DriverCapabilities.Create("50 mA", 12),
                                                                                      DriverCapabilities.Create("20 mA", 13),
                                                                                      DriverCapabilities.Create("10 mA", 14),
                                                                                      DriverCapabilities.Create("5 mA", 15),
                                                                                      DriverCapabilities.Create("2 mA", 16),
                                                                                      DriverCapabilities.Create("1 mA", 17),
                                                                                      DriverCapabilities.Create("500 uA", 18),
                                                                                      DriverCapabilities.Create("200 uA", 19),
                                                                                      DriverCapabilities.Create("100 uA", 20),
                                                                                      DriverCapabilities.Create("50 uA", 21),
                                                                                      DriverCapabilities.Create("20 uA", 22),
                                                                                      DriverCapabilities.Create("10 uA", 23),
                                                                                      DriverCapabilities.Create("5 uA", 24),
                                                                                      DriverCapabilities.Create("2 uA", 25),
                                                                                      DriverCapabilities.Create("1 uA", 26),
                                                                                      DriverCapabilities.Create("500 nA", 27),
                                                                                      DriverCapabilities.Create("200 nA", 28),
                                                                                      DriverCapabilities.Create("100 nA", 29),
                                                                                      DriverCapabilities.Create("50 nA", 30),
                                                                                      DriverCapabilities.Create("20 nA", 31),
                                                                                    };

    /// <summary>
    /// Nine voltage ranges with indexes 5 to 13, used for names and limits whenever the mode is
    /// IN_GALVO.
    /// </summary>
    private readonly List<KeyValuePair<string, GainValue>> _pot2InGalvoVoltRanges = new List<KeyValuePair<string, GainValue>>()
                                                                                    {
                                                                                        DriverCapabilities.Create("10 V", 5),
                                                                                        DriverCapabilities.Create("5 V", 6),
                                                                                        DriverCapabilities.Create("2 V", 7),
                                                                                        DriverCapabilities.Create("1 V", 8),
                                                                                        DriverCapabilities.Create("500 mV", 9),
                                                                                        DriverCapabilities.Create("200 mV", 10),
                                                                                        DriverCapabilities.Create("100 mV", 11),
                                                                                        DriverCapabilities.Create("50 mV", 12),
                                                                                        DriverCapabilities.Create("20 mV", 13),

                                                                                    };


    /// <summary>
    /// This list is not referenced. The input side only ever picks between the two
    /// _pot2InCurrentRanges lists.
    /// </summary>
    private List<KeyValuePair<string, GainValue>> _ZStatInCurrentRanges = new List<KeyValuePair<string, GainValue>>()
                                                                                    {
                                                                                        DriverCapabilities.Create("5 A", 6),
                                                                                        DriverCapabilities.Create("2 A", 7),
                                                                                        DriverCapabilities.Create("1 A", 8),
                                                                                        DriverCapabilities.Create("500 mA", 9),
                                                                                        DriverCapabilities.Create("200 mA", 10),
                                                                                        DriverCapabilities.Create("100 mA", 11),
                                                                                        DriverCapabilities.Create("50 mA", 12),
                                                                                        DriverCapabilities.Create("20 mA", 13),
                                                                                        DriverCapabilities.Create("10 mA", 14),
                                                                                        DriverCapabilities.Create("5 mA", 15),
                                                                                        DriverCapabilities.Create("2 mA", 16),
                                                                                        DriverCapabilities.Create("1 mA", 17),
                                                                                        DriverCapabilities.Create("500 uA", 18),
                                                                                        DriverCapabilities.Create("200 uA", 19),
                                                                                        DriverCapabilities.Create("100 uA", 20),
                                                                                        DriverCapabilities.Create("50 uA", 21),
                                                                                        DriverCapabilities.Create("20 uA", 22),
                                                                                        DriverCapabilities.Create("10 uA", 23),
                                                                                        DriverCapabilities.Create("5 uA", 24),
                                                                                        DriverCapabilities.Create("2 uA", 25),
                                                                                        DriverCapabilities.Create("1 uA", 26),
                                                                                        DriverCapabilities.Create("500 nA", 27),
                                                                                        DriverCapabilities.Create("200 nA", 28),
                                                                                        DriverCapabilities.Create("100 nA", 29),
                                                                                   };

    /// <summary>
    ///  The given  Front End Info
    /// </summary>
    /// <param name="frontEndType"></param>
    /// <param name="version"></param>
    /// <param name="hChan"></param>
    public PotentiostatCapabilities(FrontEndType frontEndType, byte version, HardwareClientChannelIndex hChan)
      : base(frontEndType, hChan)
    {
      Version = version;

      HwChan = hChan;
      // With HG_Gain false, _pot2InCurrentRanges returns the 21-entry list until HG_Gain is
      // changed.
      HG_Gain = false;
    }

    /// <summary>
    ///   return the GUID for this class
    /// </summary>
    /// <returns></returns>
    public sealed override GUID_ID.MyGuid GUIDForClass()
    {
      // The same GUID is the key that CheckAndUpDateMode uses to fetch this channel's settings
      // from ObjectFactoryBank.
      return GUID_ID.Guid_PotentiostatEndKeySettings;
    }

    public override string GetInputName()
    {
      return "Potentiostat";
    }

    /// <summary>
    /// Gets the minimum gain.
    /// </summary>
    /// <value>The minimum gain.</value>
    public override GainValue MinGain
    {
      get
      {
        // The refresh runs first, so the base limits belong to the mode the hardware is in now
        // rather than the mode last seen.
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
        // Refreshes for the same reason as MinGain: the base maximum depends on which range list
        // was last passed to SetDeviceMode.
        CheckAndUpDateMode();
        return base.MaxGain;
      }
    }


    public override GainValue[] AvailableGains
    {
      get
      {
        // After the refresh, the base array comes from the range list of the current mode.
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
      // Refreshes so that PotDeviceMode reflects the hardware before the branch below picks a
      // list.
      CheckAndUpDateMode();
      var ret = new List<string>();

      // IN_GALVO lists voltage labels such as "10 V"; any other mode lists current labels from the
      // list HG_Gain selects.
      if (PotDeviceMode == DriverCapabilities.DeviceMode.IN_GALVO)
      {
        foreach (var z in _pot2InGalvoVoltRanges)
        {
          ret.Add(z.Key);
        }
      }
      else
      {
        foreach (var z in _pot2InCurrentRanges)
        {
          ret.Add(z.Key);
        }
      }
      return ret;
    }

    /// <summary>
    /// Returns every label of the active list and reports the position of currentSelection through
    /// index. If nothing matches, index stays -1 and units stays empty. If several entries matched,
    /// the last one would win, because the loop never stops early.
    /// </summary>
    public override List<string> GetAvailableGainsNames(GainValue currentSelection, out int index, out string units)
    {
      CheckAndUpDateMode();
      var ret = new List<string>();
      var ix = 0;
      index = -1;
      units = "";
      if (PotDeviceMode == DriverCapabilities.DeviceMode.IN_GALVO)
      {
        foreach (var z in _pot2InGalvoVoltRanges)
        {
          ret.Add(z.Key);
          if (z.Value == currentSelection)
          {

            index = ix;
            // Units are built from the unit prefix of the matched gain plus a fixed "V", since
            // every entry in this branch is a voltage range.
            var info = GainNumInfo.FindGainInfo(currentSelection);
            units = GainNumInfo.UnitsString(info.Unitprefix) + "V";
          }
          ix++;
        }
      }
      else
      {
        foreach (var z in _pot2InCurrentRanges)
        {
          ret.Add(z.Key);
          if (z.Value == currentSelection)
          { 
            // ix counts every entry, matched or not, so index lines up with the position in ret.
            index = ix;
          var info = GainNumInfo.FindGainInfo(currentSelection);
          // The current branch appends "A" to the unit prefix.
          units = GainNumInfo.UnitsString(info.Unitprefix) + "A";
        }
          ix++;
        }
      }
      return ret;
    }


    /// <summary>
    /// Reads the mode from the channel's PotentiostatSetting on every get, without caching.
    /// Galvanostatic and high-Z modes map to IN_GALVO; every other mode maps to IN_POT.
    /// </summary>
    private DriverCapabilities.DeviceMode DeviceInputMode
    {
      get
      {
        PotentiostatSetting setting = PotentiostatSetting.Settings(HwChan);
        var mode = (PotentiostatMode)setting.GetParameters(QuickSetHardWareKey.Mode).GetENUM();
        if (PotentiostatSetting.IsGalv(mode) || PotentiostatSetting.IsHighZ(mode))
        {
          return DriverCapabilities.DeviceMode.IN_GALVO;
        }
        return DriverCapabilities.DeviceMode.IN_POT;
      }
    }

    /// <summary>
    /// Called at the start of every gain query, so it runs often. It brings the range list and
    /// limits held by the base class into line with the hardware mode.
    /// </summary>
    public void CheckAndUpDateMode()
    {

      // The settings object is looked up by the potentiostat settings GUID and this channel's
      // index. If the instance is not a HardWareChannelBaseSettings, the "as" cast yields null.
      var setting = ObjectFactoryBank.GetInstance(GUID_ID.Guid_PotentiostatEndKeySettings, (int)HwChan.Value) as HardWareChannelBaseSettings;
      DebugAssertError.Assert(setting != null, "Failed to load settings");

      var deviceMode = DeviceInputMode;
      if (deviceMode == DriverCapabilities.DeviceMode.IN_GALVO)
      {
        // The default gain is written only on a change of mode. Because the getters call this
        // method over and over, resetting on every call would overwrite any gain chosen since. A
        // null setting skips the reset, but SetDeviceMode still runs.
        if (PotDeviceMode != deviceMode && setting != null)
        {
          setting.SetGain(KZStatDefaultGain, GainSelector.HardwareGainE);
        }

        // Minimum comes from the last entry ("20 mV", index 13) and maximum from the first ("10
        // V", index 5). The whole voltage list is passed on as the available ranges.
        SetDeviceMode(DriverCapabilities.DeviceMode.IN_GALVO, new GainValue(_pot2InGalvoVoltRanges.Last().Value.EdaqGain), new GainValue(_pot2InGalvoVoltRanges.First().Value.EdaqGain), _pot2InGalvoVoltRanges);
      }
      else
      {
        if (PotDeviceMode != deviceMode && setting != null)
        {
          // On a switch into IN_POT, the hardware gain is reset to KPot2DefaultCurrentGain before
          // the current ranges take over.
          setting.SetGain(KPot2DefaultCurrentGain, GainSelector.HardwareGainE);
        }
        // With HG_Gain false the limits run from "20 nA" (index 31, minimum) to "100 mA" (index
        // 11, maximum). With HG_Gain true the maximum becomes "1 A" (index 8).
        SetDeviceMode(DriverCapabilities.DeviceMode.IN_POT, new GainValue(_pot2InCurrentRanges.Last().Value.EdaqGain), new GainValue(_pot2InCurrentRanges.First().Value.EdaqGain), _pot2InCurrentRanges);


      }
    }

    /// <summary>
    /// Selects the current range list on every access from HG_Gain: false gives the 21-entry list,
    /// true gives the 24-entry one.
    /// </summary>
    private List<KeyValuePair<string, GainValue>> _pot2InCurrentRanges 
    {
      get
      {
        if (HG_Gain == false)
        {
          return _pot2InCurrentRangesX;
        }
        return _pot2InCurrentRangesHPX;
      }
    }

    /// <summary>
    /// Nine decade steps, indexed by (gain index - 8) / 3 in MaxiR_Range.
    /// </summary>
    private static readonly int[] _rangeValue = new[]{1, 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000};

    /// <summary>
    /// Maps a gain index from 8 to 31 onto a power of ten, one step for each three indexes. For
    /// example, index 8 gives 0 and so 1, index 14 gives 2 and so 100, and index 31 gives 23 / 3 =
    /// 7 and so 10000000.
    /// </summary>
    public static int MaxiR_Range(GainValue gain)
    {
      // The asserted range keeps the computed position between 0 and 7, inside the nine-entry
      // table. An index below 8 would produce a negative position.
      DebugAssertError.Assert(gain.IndexValue() >= 8 && gain.IndexValue() <= 31, "Assert()");
      return _rangeValue[(gain.IndexValue() - 8) / 3];
    }


  }
}
