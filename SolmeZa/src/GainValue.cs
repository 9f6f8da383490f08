/*
 * Wraps a gain index so the rest of the program can compare, store and convert gains. The full
 * scale is never stored: each request works it out from the index through eDAQGains, and a full
 * scale turns back into an index by the nearest-ratio search there. Equality, hashing and ordering
 * use only the index. The index cannot change after construction, so a GainValue can be shared or
 * used as a dictionary key.
 */
using System;

namespace SolmeZa
{
    /// <summary>
    /// A gain range: its index (GainValueE) and, through eDAQGains, its full scale. Two gains are
    /// equal when their indexes are; a larger index is a larger gain.
    /// </summary>
    public class GainValue : IComparable, ICloneable, IConvertible
    {
        /// <summary>
        /// Readonly, and every member reads only this field, so Clone and ToType can hand out an
        /// equal or even the same instance.
        /// </summary>
        private readonly GainValueE mIndex;

        public GainValue(GainValueE index)
        {
            mIndex = index;
        }

        public GainValue(int index) : this((GainValueE)index)
        {
        }

        public GainValue(uint index) : this((GainValueE)index)
        {
        }

        public GainValueE CurrentValue
        {
            get { return mIndex; }
        }

        public GainValueE EdaqGain
        {
            get { return mIndex; }
        }

        /// <summary>
        /// The index as settings files store it.
        /// </summary>
        public uint IndexValue()
        {
            return (uint)mIndex;
        }

        /// <summary>
        /// Full scale in the base unit: 10 for index 5, 0.02 for index 13.
        /// </summary>
        public double GainDoubleValue()
        {
            // GainFromIndex splits the index by three: index 13 gives exponent 2 - 13/3 = -2 and
            // mantissa 2 (13 % 3 = 1), so 2 / 100 = 0.02.
            return eDAQGains.GainFromIndex(mIndex);
        }

        public double GetGainValue()
        {
            return GainDoubleValue();
        }

        /// <summary>
        /// Full scale in micro units, as the device's gain messages carry it: 200000 for 0.2.
        /// </summary>
        public int MicroGainValue()
        {
            // Rounded, not truncated, so a product that lands a hair below a whole number still
            // gives that whole number of microunits.
            return (int)Math.Round(GainDoubleValue() * 1000000.0);
        }

        public object Clone()
        {
            return new GainValue(mIndex);
        }

        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                // Null sorts before every gain.
                return 1;
            }

            GainValue other = obj as GainValue;
            if (other != null)
            {
                return mIndex.CompareTo(other.mIndex);
            }
            else
            {
                // Any other type is refused rather than compared, including a bare GainValueE.
                throw new ArgumentException("Object is not a GainValue");
            }
        }

        public override bool Equals(object obj)
        {
            GainValue other = obj as GainValue;
            // Null or any other type is unequal; GetHashCode below uses the same index, so equal
            // gains hash alike.
            return !ReferenceEquals(other, null) && other.mIndex == mIndex;
        }

        public override int GetHashCode()
        {
            return (int)mIndex;
        }

        public static bool operator ==(GainValue first, GainValue second)
        {
            // Two nulls are equal and one null is not; otherwise this defers to Equals, which
            // compares indexes, not references.
            return ReferenceEquals(first, null) ? ReferenceEquals(second, null) : first.Equals(second);
        }

        public static bool operator !=(GainValue first, GainValue second)
        {
            return !(first == second);
        }

        public static explicit operator GainValue(GainValueE index)
        {
            return new GainValue(index);
        }

        public static explicit operator GainValueE(GainValue gain)
        {
            return gain.mIndex;
        }

        /// <summary>
        /// The gain whose full scale is nearest: 0.2 gives index 10.
        /// </summary>
        public static explicit operator GainValue(double fullScale)
        {
            // Nearest by ratio, with ties going to the lower index. For example, 0.3 is 1.5 times
            // 0.2 (index 10) but 0.6 of 0.5 (index 9); since |ln 1.5| < |ln 0.6|, the result is
            // index 10.
            return new GainValue(eDAQGains.IndexFromGain(fullScale));
        }

        public static implicit operator double(GainValue gain)
        {
            return gain.GainDoubleValue();
        }

        #region IConvertible Members
        // Settings files are read back through Convert.ChangeType(gain, TypeCode.Object), which
        // needs IConvertible; only the conversions to GainValue itself and to double exist.

        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Object;
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return GainDoubleValue();
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            // The same instance is returned, which is enough because the index cannot change.
            if (conversionType == typeof(GainValue))
                return this;
            throw new InvalidCastException(string.Format("Conversion to {0} is not supported.", conversionType.Name));
        }

        bool IConvertible.ToBoolean(IFormatProvider provider) { throw new InvalidCastException(); }
        byte IConvertible.ToByte(IFormatProvider provider) { throw new InvalidCastException(); }
        char IConvertible.ToChar(IFormatProvider provider) { throw new InvalidCastException(); }
        sbyte IConvertible.ToSByte(IFormatProvider provider) { throw new InvalidCastException(); }
        short IConvertible.ToInt16(IFormatProvider provider) { throw new InvalidCastException(); }
        int IConvertible.ToInt32(IFormatProvider provider) { throw new InvalidCastException(); }
        long IConvertible.ToInt64(IFormatProvider provider) { throw new InvalidCastException(); }
        ushort IConvertible.ToUInt16(IFormatProvider provider) { throw new InvalidCastException(); }
        uint IConvertible.ToUInt32(IFormatProvider provider) { throw new InvalidCastException(); }
        ulong IConvertible.ToUInt64(IFormatProvider provider) { throw new InvalidCastException(); }
        float IConvertible.ToSingle(IFormatProvider provider) { throw new InvalidCastException(); }
        decimal IConvertible.ToDecimal(IFormatProvider provider) { throw new InvalidCastException(); }
        DateTime IConvertible.ToDateTime(IFormatProvider provider) { throw new InvalidCastException(); }
        /// <summary>
        /// Gives the index as GainValueE formats it, not the full scale.
        /// </summary>
        string IConvertible.ToString(IFormatProvider provider) { return mIndex.ToString(); }

        #endregion
    }
}
