/*
 * Represents an ADC sampling rate as a signed index into two fixed rate tables. Non-negative
 * indexes pick from a fast table rising 1-2-4 per decade from 0.1 to 1e8 samples per second, and
 * negative indexes -1 to -11 pick from a slow table through -index-1. Rate, interval and
 * microsecond values are all worked out from that index on demand, so the index is the only
 * per-instance state. ECorderSpeedFromSPS maps a rate back to an index, and ZeroSpeed and the
 * ArrayOfSpeeds methods clamp or list rates against a maximum. The IConvertible members reject
 * every conversion except to ECorderSpeed itself.
 */
using System;
using System.Collections.Generic;
using InterfaceFactoryNS.HardWare;
using System.Windows.Forms;
using System.Xml.Serialization;
using SolmeZa;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS.QuickSetSettings.NeedWork;
using System.Linq;

namespace InterfaceFactoryNS.CommonTypes
{
    /** @brief Defines the speed of the ADC in our common data layer */
    /*  Fix speed to fixed speed values, we only support a finite set of speeds */

    // 19/02 we now store these as SPS (Samples per second)

    public class ECorderSpeed : IConvertible, IComparable, ICloneable
    {
        /// <summary>
        /// Index -1 selects slot 0 of the slow table, which is 0.5 samples per second.
        /// </summary>
        static private readonly ECorderSpeed mDefault = new ECorderSpeed(-1);

        public const short Speed1000Index = 9;
        /// <summary>
        /// Index 9 of the fast table is 100 samples per second; the field initializer and the
        /// parameterless constructor both start from it.
        /// </summary>
        public const short Speed100Index = 9;
        private short mSpeedIndex = Speed100Index;
        //
        static private double[] SpeedIndexLookupA = null;
        /// <summary>
        /// This field and SpeedIndexLookupA stay null until their builder method first runs, and
        /// after that the cached array is reused.
        /// </summary>
        static private short[] SpeedIndexExportDecimalPlaces = null;
        /// <summary>
        /// Slot k is reached by index -(k+1): -4 gives 1/15 SPS, one sample every 15 s, and -11
        /// gives one every 1800 s.
        /// </summary>
        readonly static private double[] SlowSpeedIndexLookup = new double[]
            { 0.5, 
              0.2,
              0.1,
              (1/ 15.0), 
              (1/ 30.0), 
              (1/ 60.0), 
              (1/ 120.0), 
              (1/ 300.0), 
              (1/ 600.0), 
              (1/ 900.0), 
              (1/ 1800.0), 
          };

        public ECorderSpeed(short index)
        {
            // Valid indexes are -11 to 27, but only the upper bound is asserted here.
            DebugAssertError.Assert(NumSpeedIndexEntries() > index);
            mSpeedIndex = index;
        }

        public ECorderSpeed(ECorderSpeed eCorder)
        {
            mSpeedIndex = eCorder.mSpeedIndex;
        }

        /// <summary>
        /// Orders by actual rate rather than by raw index, unlike the comparison operators further
        /// down.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                // A null argument sorts before any instance.
                return 1;
            }

            ECorderSpeed other = obj as ECorderSpeed;
            if (other != null)
            {
                return SamplesPerSecond.CompareTo(other.SamplesPerSecond);
            }
            else
            {
                throw new System.ArgumentException("Object is not a GainValue");
            }
        }

        public object Clone()
        {
            // Copying the index copies the whole state of the object.
            return new ECorderSpeed(mSpeedIndex);
        }

        /// <summary>
        /// Default Speed
        /// </summary>
        static public ECorderSpeed Default
        {
            // The same instance comes back on every call, so setting CurrentValue on it changes it
            // for every caller.
            get { return mDefault; }
        }

        public ECorderSpeed()
        {
            mSpeedIndex = Speed100Index; // set to the system default
        }

        public static int NumSpeedIndexEntries()
        {
            // The fast table has 28 entries, so this returns 28 and valid non-negative indexes are
            // 0 to 27.
            return SpeedIndexLookup().Count();
        }

        static private int NumSlowSpeedIndexEntries()
        {
            return SlowSpeedIndexLookup.Count();
        }

        public static double SpeedFromIndex(short speedIndex)
        {
            if (speedIndex < 0)
            {
                // -3 reads slot 2, which is 0.1 SPS, the same rate as fast index 0.
                return SlowSpeedIndexLookup[-speedIndex - 1]; // index = -1 = speed 0....
            }
            else
            {
                // Nothing checks the bounds here, so an index of 28 or more throws
                // IndexOutOfRangeException.
                return SpeedIndexLookup()[speedIndex];
            }
        }

        public short SpeedIndex()
        {
            return mSpeedIndex;
        }

        public UInt32 usPerSample { get { return UsPerSample(mSpeedIndex); } }

        public short CurrentValue
        {
            get { return mSpeedIndex; }
            // The setter stores any index without the constructor's assertion.
            set { mSpeedIndex = value; }
        }
        /// <summary>
        /// Sampling rate in samples per second
        /// </summary>
        public double SamplesPerSecond
        {
            get { return SpeedFromIndex(mSpeedIndex); }
        }

        public double SampleIntervalInSeconds
        {
            // For example, index 9 (100 SPS) gives 0.01 s and index -11 gives 1800 s.
            get { return 1 / SpeedFromIndex(mSpeedIndex);  }
        }

        public UInt32 UsPerSample(int speedIndex)
        {
            // check range.....
            if (speedIndex >= NumSpeedIndexEntries()
                ||
               (speedIndex < 0 && -speedIndex > NumSlowSpeedIndexEntries()))
            {
                // In a release build the caller gets 0 microseconds for an out-of-range index.
                DebugAssertError.Assert0();
                return 0; // crash on debug this should never happen
            }
            if (speedIndex < 0)
            {
                // rounding, 0.5 + floating point discrimination resul. 1e6 * (1/0.5) == 1.9999999
                return (UInt32)((1.0E6 / SlowSpeedIndexLookup[-speedIndex - 1]) + 0.5);// index = -1 = speed 0....
            }
            else
            {
                // 100 SPS gives 10000 µs and 2e6 SPS gives 1 µs; from 4e6 SPS upward, 0.25 + 0.5
                // is below 1, so the cast yields 0.
                double[] speedIndexE = SpeedIndexLookup();
                // rounding, 0.5 + floating point discrimination resul. 1e6 * (1/0.5) == 1.9999999
                return (UInt32)((1.0E6 / speedIndexE[speedIndex]) + 0.5);
            }
        }

        // exponetialy scaled speeds in samples per second
        static private double[] SpeedIndexLookup()
        {
            // The table is built on the first call and cached, and every index-based lookup goes
            // through this method.
            if (SpeedIndexLookupA == null)  // we are effectively constant
            {
                // The table runs 1, 2, 4 per decade: index 3 is 1 SPS, 9 is 100, 12 is 1000 and 27
                // is 1e8.
                SpeedIndexLookupA = new double[]{
                        0.1, 
                        0.2,  
                        0.4,  
                        1,  
                        2,  
                        4,  
                        10,  
                        20,  
                        40,  
                        100,  
                        200,  
                        400,  
                        1000,  
                        2000,  
                        4000, 
                        10000, 
                        20000, 
                        40000, 
                        100000, 
                        200000, 
                        400000, 
                        1000000, 
                        2000000, 
                        4000000, 
                        10000000, 
                        20000000, 
                        40000000, 
                        100000000, 
            };
            }
            return SpeedIndexLookupA;
        }

        /// <summary>
        /// Creates a ECorderSpeed based on sample rate
        /// </summary>
        public static ECorderSpeed ECorderSpeedFromSPS(double samples)
        {
            // find the array entry and calculate the array index, samples is != because of rounding errors
            double[] speedIndexLookup = SpeedIndexLookup();
            // short.MinValue marks "not found" because it can never be a real index.
            short index = short.MinValue;
            for (short z = 0; z < speedIndexLookup.Length; z++)
            {
                // A ±0.5% window absorbs floating-point error, so 99.9 matches 100. The fast
                // table is searched first, then the slow table.
                if (speedIndexLookup[z] * 0.995 < samples &&
                    speedIndexLookup[z] * 1.005 > samples)
                {
                    index = z;
                    break;
                }
            }
            // The loop condition stops the search after the first match. Since 0.1 already matches
            // fast index 0, this search can never return slow index -3.
            for (short z = 0; index == short.MinValue && z < SlowSpeedIndexLookup.Length; z++)
            {
                if (SlowSpeedIndexLookup[z] * 0.995 < samples &&
                    SlowSpeedIndexLookup[z] * 1.005 > samples)
                {
                    // For example, 0.5 matches slot 0 and gives -1, and 1/60 matches slot 5 and
                    // gives -6.
                    index = (short)(-z - 1);
                }
            }
            if (index == short.MinValue)
            {
                DebugAssertError.Assert0("ECorderSpeedFromSPS:Cound not find device speed");
                // A rate that matches nothing in either table falls back to index 0, which is 0.1
                // SPS.
                return new ECorderSpeed(0);
            }
            else
            {
                return new ECorderSpeed(index);
            }
        }

        public static short SpeedIndexDecimalPlaces(short speedIndex)
        {
            // Only indexes 0 to 27 are valid; a negative slow index throws
            // IndexOutOfRangeException.
            return SpeedIndexExportDecimalPlacesLookup()[speedIndex];
        }

        static private short[] SpeedIndexExportDecimalPlacesLookup()
        {
            if (SpeedIndexExportDecimalPlaces == null)
            {
                // The digit count grows by one per decade of rate: index 9 (100 SPS) gives 2,
                // index 12 (1000) gives 3 and index 27 gives 8.
                SpeedIndexExportDecimalPlaces = new short[]
                { 
                    0, 
                    0,  
                    0,  
                    0,  
                    0,  
                    0,  
                    1,  
                    1,  
                    1,  
                    2,  
                    2,  
                    2,  
                    3,  
                    3,  
                    3, 
                    4, 
                    4, 
                    4, 
                    5, 
                    5, 
                    5, 
                    6, 
                    6, 
                    6, 
                    7, 
                    7, 
                    7, 
                    8, 
                    };
            }
            return SpeedIndexExportDecimalPlaces;
        }

        public static bool operator >=(ECorderSpeed first, ECorderSpeed second)
        {
            // These operators compare raw indexes, so for slow speeds the order differs from the
            // rate: -1 (0.5 SPS) counts as less than 0 (0.1 SPS).
            return (first.SpeedIndex() >= second.SpeedIndex());
        }

        public static bool operator <=(ECorderSpeed first, ECorderSpeed second)
        {
            return (first.SpeedIndex() <= second.SpeedIndex());
        }

        public static bool operator >(ECorderSpeed first, ECorderSpeed second)
        {
            return (first.SpeedIndex() > second.SpeedIndex());
        }

        public static bool operator <(ECorderSpeed first, ECorderSpeed second)
        {
            return (first.SpeedIndex() < second.SpeedIndex());
        }

        // current ECorder max speed
        // no ecorder max speed == -1
        public static ECorderSpeed ZeroSpeed(ECorderSpeed request, int ecorder_max_speed)
        {
            // The request object itself is returned when it is below the limit or when the limit
            // is -1.
            if ((request.SamplesPerSecond < ecorder_max_speed) || ecorder_max_speed == -1)
            {
                return request;
            }
            double[] speedIndexLookup = SpeedIndexLookup();

            // The scan finds the first table entry above the limit and steps back one. For
            // example, a limit of 150 hits 200 at index 10 and returns 9 (100 SPS), and a limit of
            // 1000 returns index 12.
            for (short z = 1; z < speedIndexLookup.Length; z++)
            {
                if (speedIndexLookup[z] > ecorder_max_speed)
                {
                    return new ECorderSpeed((short)(z - 1));
                }
            }
            // default for C4D never speeds up!!
            return new ECorderSpeed(3);
        }

        public static string[] ArrayOfSpeedsSupportedAsStrings(ECorderSpeed max_speed_supported)
        {
            short min = 0;
            short max = max_speed_supported.SpeedIndex();
            // to make sure that we are inside the array index
            max = (short)Math.Min(NumSpeedIndexEntries() - 1, max);

            List<string> l = new List<string>();
            for (short index = min; index <= max; index++)
            {
                double v = SpeedFromIndex(index);
                // Index 12 becomes "1 kHz", index 10 "200 Hz" and index 0 "0.1 Hz"; the invariant
                // culture keeps '.' as the decimal point.
                if (v >= 1000)
                {
                    v /= 1000;
                    l.Add(v.ToString(System.Globalization.CultureInfo.InvariantCulture) + " kHz");
                }
                else
                {
                    l.Add(v.ToString(System.Globalization.CultureInfo.InvariantCulture) + " Hz");
                }
            }
            return l.ToArray();
        }

        public static double[] ArrayOfSpeedsSupportedAsDouble(ECorderSpeed max_supported)
        {
            List<double> l = new List<double>();
            for (short index = 0; index < NumSpeedIndexEntries(); index++)
            {
                // This covers fast indexes 0 up to the maximum's index; a negative maximum gives
                // an empty array.
                if (max_supported.mSpeedIndex >= index)
                {
                    l.Add(SpeedFromIndex(index));
                }
            }
            return l.ToArray();
        }

        #region IConvertible Members

        public TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        public bool ToBoolean(IFormatProvider provider)
        {
            // Every primitive conversion throws InvalidCastException, so Convert.ChangeType to any
            // primitive type fails.
            throw new InvalidCastException();
        }

        public byte ToByte(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public char ToChar(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public sbyte ToSByte(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public short ToInt16(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public int ToInt32(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public long ToInt64(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public ushort ToUInt16(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public uint ToUInt32(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public ulong ToUInt64(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public float ToSingle(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public double ToDouble(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public string ToString(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            // Only a request for ECorderSpeed succeeds, and it returns this same instance rather
            // than a copy.
            TypeCode typecode = Type.GetTypeCode(conversionType);

            if (typecode == TypeCode.Object)
            {
                if (typeof(ECorderSpeed).Equals(conversionType))
                {
                    return this;
                }
                else
                {
                    throw new InvalidCastException(string.Format("Conversion to a {0} is not supported.", conversionType.Name));
                }
            }
            else
            {
                throw new InvalidCastException(string.Format("Conversion to {0} is not supported.", conversionType.Name));
            }
        }

        #endregion
    }
}
