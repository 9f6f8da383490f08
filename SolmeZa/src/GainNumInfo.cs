namespace SolmeZa
{
    /// <summary>
    /// Unit prefixes of a gain's full scale. The names are the symbols themselves, so that a prefix
    /// put in front of a unit reads "mV".
    /// </summary>
    public enum UnitPrefix
    {
        None,
        m,
        u,
        n,
        p
    }

    /// <summary>
    /// How a gain is shown: the prefix that puts its full scale between 1 and 999, the decimal
    /// places that give four digits at full scale, and the unit (volts unless the caller sets
    /// another).
    /// </summary>
    public class GainNumInfo
    {
        /// <summary>
        /// Multiplier from the base unit to the prefixed unit, by (int)UnitPrefix.
        /// </summary>
        public static readonly double[] PrefixScaleTable = new double[] { 1.0, 1.0e3, 1.0e6, 1.0e9, 1.0e12 };

        private GainNumInfo(GainValueE gain)
        {
            GainValue = gain;
            // Nine indexes a prefix: 0-8 (500 to 1) have none, 9-17 (500m to 1m) milli, and so
            // on. Within a prefix 500, 200, 100 get one decimal, 50 to 10 two, 5 to 1 three.
            Unitprefix = (UnitPrefix)((int)gain / 9);
            DecimalPlaces = (short)(1 + ((int)gain % 9) / 3);
            UnitType = "V";
        }

        public GainValueE GainValue { get; private set; }

        public UnitPrefix Unitprefix { get; private set; }

        public short DecimalPlaces { get; private set; }

        public string UnitType { get; set; }

        public static GainNumInfo FindGainInfo(GainValue gain)
        {
            return new GainNumInfo(gain.CurrentValue);
        }

        public string GetUnitPrefixString()
        {
            return UnitsString(Unitprefix);
        }

        public static string UnitsString(UnitPrefix prefix)
        {
            return prefix == UnitPrefix.None ? "" : prefix.ToString();
        }
    }
}
