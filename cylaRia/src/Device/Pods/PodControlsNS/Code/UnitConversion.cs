/*
 * Parses a conversion chunk: decimal places, one skipped byte, and a delimited text that must
 * split into exactly four parts. The third and fourth parts are cut to their first run of digits,
 * and UnitType keeps the rest of the fourth part.
 */
using System;
using System.Text.RegularExpressions;
using InterfaceFactoryNS;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  internal class UnitConversion : BaseInput
  {
    public Byte DecimalPlaces { get; private set; }
    public String[] Units { get; private set; }
    public String UnitType { get; private set; }

    public UnitConversion(IPodControlsI podControlsI, IsoPodRomImporter data, int length) :
      base(podControlsI, PodConstants.PodChunkType.KUnitsConversion, length)
    {
      DecimalPlaces = data.GetByte();
      data.GetByte();
      Byte kNumberOfCharacters = data.GetByte();
      char[] text = data.GetNChar(kNumberOfCharacters);
      if (text != null)
      {

        String unitsText = new string(text);
        Units = unitsText.Split(MDelimiterChars);

        if (Units.Length == 4)
        {
          //Just pull the digits out
          Units[2] = Regex.Match(Units[2], @"\d+").Value;
          Match kChars = Regex.Match(Units[3], @"\d+");
          // Example: a fourth part "100mV" gives Units[3] "100" and UnitType "mV". With no digits
          // the match is empty, nothing is removed, and Units[3] becomes "".
          UnitType = Units[3].Remove(Units[3].IndexOf(kChars.Value, StringComparison.Ordinal), kChars.Value.Length);
          Units[3] = kChars.Value;
        }
        else
        {
          // Any other part count sets Units to null, and DataGainMenu then turns unit conversion
          // off for this entry. If no text is read, Units and UnitType both stay null.
          UnitType = "mV";

          Units = null;
          TestData.FixMe("UnitConversion");
        }
      }
    }

  }
}
