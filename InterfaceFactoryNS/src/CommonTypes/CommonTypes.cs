namespace InterfaceFactoryNS.CommonTypes
{
    using System;

    using SolmeZa;

    using InterfaceFactoryNS.HardWare;

    #region VirtualChannelIndex
    /// <summary>
    /// The virtual channel index. A mathmatical concept. This is an integer value
    /// to use for devison in the channel display context
    /// basically it is a number
    /// Specialized to primative option that can't be accessed outside of Settings and
    /// controlled by the RecordSettings for all access methods
    /// with the exception of ResolveDbBuffer which works directly
    /// with an integer
    /// </summary>
    public struct VirtualChannelIndex : IConvertible
    {
        /// <summary>
        /// -1 marks an unset channel, and Valid() is false for it.
        /// </summary>
        private static readonly VirtualChannelIndex mUnSetChannel = new VirtualChannelIndex(-1);
        public static VirtualChannelIndex UnSetChannel
        {
            get
            {
                return mUnSetChannel;
            }
        }

        /// <summary>
        /// -2 marks the time column. It is negative, so Valid() rejects it like the unset channel.
        /// </summary>
        private static readonly VirtualChannelIndex mTimeChannel = new VirtualChannelIndex(-2);
        public static VirtualChannelIndex TimeChannel
        {
            get
            {
                return mTimeChannel;
            }
        }

        private static readonly VirtualChannelIndex mMaxChannel = new VirtualChannelIndex(9);
        public static VirtualChannelIndex MaxVirtualChannel
        {
            get
            {
                return mMaxChannel;
            }
        }

        /// <summary>
        /// The value
        /// </summary>
        private short value;

        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualChannelIndex"/> struct.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public VirtualChannelIndex(short value)
        {
            this.value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualChannelIndex"/> struct.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public VirtualChannelIndex(int value)
        {
            // The int is truncated to short without a check; values outside -32768..32767 wrap.
            this.value = (short)value;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public short Value
        {
            get
            {
                return this.value;
            }
        }

        /// <summary>
        /// Zero-based value shown one-based: channel 0 displays as 1, and the unset value -1
        /// displays as 0.
        /// </summary>
        public short DisplayValue
        {
            get
            {
                return (short)(this.value + 1);
            }
        }

        /// <summary>
        /// The forward one.
        /// @note suggest use sparingly. Mostly created for use in SessionDataPlot and not used there.
        /// </summary>
        /// <returns>
        /// </returns>
        public VirtualChannelIndex ForwardOne()
        {
            // Changes this copy and returns it. Because the type is a struct, calling this on a
            // property getter's result or on a readonly field does not change the stored value.
            value++;
            return this;
        }

        /// <summary>
        /// The back one.
        /// </summary>
        /// <returns>
        /// The <see cref="VirtualChannelIndex"/>.
        /// </returns>
        public VirtualChannelIndex BackOne()
        {
            value--;
            return this;
        }

        /// <summary>
        /// The valid.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool Valid()
        {
            return Value >= 0;
        }

        /// <summary>
        /// Example: with lessThan 4, values 0 to 3 pass, while -1, -2 and 4 fail.
        /// </summary>
        public bool ValidRange(short lessThan)
        {
            return Value >= 0 && Value < lessThan;
        }

        /// <summary>
        /// The operator overrides.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="VirtualChannelIndex"/>.
        /// </returns>
        public static explicit operator VirtualChannelIndex(int value)
        {
            return new VirtualChannelIndex((short)value);
        }

        /// <summary>
        /// The operator overrides.
        /// </summary>
        /// <param name="first">
        /// The first.
        /// </param>
        /// <param name="second">
        /// The second.
        /// </param>
        /// <returns>
        /// The <see cref="VirtualChannelIndex"/>.
        /// </returns>
        public static VirtualChannelIndex operator +(VirtualChannelIndex first, VirtualChannelIndex second)
        {
            // The sum is truncated to short with no overflow check.
            return new VirtualChannelIndex((short)(first.value + second.value));
        }

        /// <summary>
        /// The operator overrides.
        /// </summary>
        /// <param name="first">
        /// The first.
        /// </param>
        /// <param name="second">
        /// The second.
        /// </param>
        /// <returns>
        /// The <see cref="VirtualChannelIndex"/>.
        /// </returns>
        public static VirtualChannelIndex operator -(VirtualChannelIndex first, VirtualChannelIndex second)
        {
            return new VirtualChannelIndex((short)(first.value - second.value));
        }

        public static bool operator >(VirtualChannelIndex first, VirtualChannelIndex second)
        {
            return first.Value > second.Value;
        }

        public static bool operator <(VirtualChannelIndex first, VirtualChannelIndex second)
        {
            return first.Value < second.Value;
        }

        public static bool operator >=(VirtualChannelIndex first, VirtualChannelIndex second)
        {
            return first.Value >= second.Value;
        }

        public static bool operator <=(VirtualChannelIndex first, VirtualChannelIndex second)
        {
            return first.Value <= second.Value;
        }

        public static bool operator ==(VirtualChannelIndex first, VirtualChannelIndex second)
        {
            return first.Value == second.Value;
        }

        public static bool operator !=(VirtualChannelIndex first, VirtualChannelIndex second)
        {
            return first.Value != second.Value;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is VirtualChannelIndex))
            {
                return false;
            }

            var other = (VirtualChannelIndex)obj;
            return this.Value == other.Value;
        }

        public override int GetHashCode()
        {
            // The hash comes from the decimal string of Value, which allocates a string on every
            // call. Equal values hash the same, so the hash stays consistent with Equals.
            return string.Format("{0}", this.Value).GetHashCode();
        }

        public TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        public Boolean ToBoolean(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public Byte ToByte(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public Char ToChar(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public SByte ToSByte(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public Int16 ToInt16(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public Int32 ToInt32(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public Int64 ToInt64(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public UInt16 ToUInt16(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public UInt32 ToUInt32(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public UInt64 ToUInt64(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public Single ToSingle(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public Double ToDouble(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public Decimal ToDecimal(IFormatProvider provider)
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

        /// <summary>
        /// Only conversion to VirtualChannelIndex itself succeeds. Every other target type, as with
        /// the To* methods, throws InvalidCastException.
        /// </summary>
        public Object ToType(Type conversionType, IFormatProvider provider)
        {
            TypeCode code = Type.GetTypeCode(conversionType);
            switch (code)
            {
                case TypeCode.Object:

                    if (typeof(VirtualChannelIndex).Equals(conversionType))
                    {
                        return this;
                    }
                    else
                    {
                        throw new InvalidCastException(
                            string.Format("Conversion to a {0} is not supported.", conversionType.Name));
                    }

                default:
                    throw new InvalidCastException(
                        string.Format("Conversion to {0} is not supported.", conversionType.Name));
            }
        }
    }

    #endregion

    /// <summary>
    /// The hard ware channel index.
    /// </summary>
    public struct HardwareServerChannelIndex
    {
        /// <summary>
        /// The value.
        /// </summary>
        private readonly short value;

        /// <summary>
        /// Gets the value.
        /// </summary>
        public short Value
        {
            get
            {
                return this.value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareServerChannelIndex"/> struct.
        /// value of zero is invalid sever channel
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public HardwareServerChannelIndex(short value)
        {
            this.value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareServerChannelIndex"/> struct.
        /// value of zero is invalid sever channel
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public HardwareServerChannelIndex(int value)
        {
            this.value = (short)value;
        }

        /// <summary>
        /// Converts a one-based server channel to a zero-based client channel: server 1 becomes
        /// client 0, and server 0 becomes -1, the digital status index.
        /// </summary>
        public HardwareClientChannelIndex ReturnOne2ZeroIndex()
        {
            return new HardwareClientChannelIndex(this.value - 1);
        }
    }

    /// <summary>
    /// The hard ware channel index.
    /// </summary>
    public struct HardwareClientChannelIndex : IConvertible
    {
        /// <summary>
        /// the new index one to zero becomes the client index
        /// </summary>
        private static readonly HardwareClientChannelIndex mStimulatorFirstChannel = new HardwareClientChannelIndex(0);

        /// <summary>
        /// HardWareChannelNotSetE (-10) means not connected. The field is public static
        /// and not readonly, so assigning to it changes what Valid() and AreWeConnected() test
        /// against.
        /// </summary>
        public static HardwareClientChannelIndex HWChannelNotConnected = new HardwareClientChannelIndex(HareWareChannelsE.HardWareChannelNotSetE);

        public enum HareWareChannelsE
        {
           kDigStatusIndexE = -1, // as a rule the first digital input or status input
           kMLFirstChannelE = 0, // zero based so when sent to server it becomes one
           HardWareChannelNotSetE = -10, 
           HardWareChannelAllSelectedE = -11
        }

        /// <summary>
        /// Client 0 becomes server 1. The digital index -1 becomes server 0.
        /// </summary>
        public HardwareServerChannelIndex ReturnZero2OneIndex()
        {
            return new HardwareServerChannelIndex(this.value + 1); // on the server it is one based
        }

        /// <summary>
        /// Gets the stimulator first channel.
        /// </summary>
        public static HardwareClientChannelIndex StimulatorFirstChannel
        {
            get
            {
                return mStimulatorFirstChannel;
            }
        }

        /// <summary>
        /// The value.
        /// </summary>
        private short value;

        /// <summary>
        /// Base1to0 and Base0to1 are plain integer shifts. The parameter of Base0to1 is named base1
        /// but holds a zero-based value.
        /// </summary>
        public static int Base1to0(int base1)
        {
            return base1 - 1;
        }

        public bool IsDigital
        {
            get
            {
                return value == (int)HareWareChannelsE.kDigStatusIndexE;
            }
        }

        public static int Base0to1(int base1)
        {
            return base1 + 1;
        }

        public bool AreWeConnected()
        {
            return this.value != HWChannelNotConnected.value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareClientChannelIndex"/> struct.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public HardwareClientChannelIndex(short value)
        {
            this.value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareClientChannelIndex"/> struct.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public HardwareClientChannelIndex(int value)
        {
            this.value = (short)value;
        }

        public HardwareClientChannelIndex(HardwareClientChannelIndex.HareWareChannelsE value)
        {
            this.value = (short)value;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public short Value
        {
            get
            {
                return this.value;
            }
        }

        /// <summary>
        /// Moves the index to a channel one higher than the current value.
        /// </summary>
        /// <returns>
        /// The new HardwareChannelIndex value.
        /// </returns>
        public HardwareClientChannelIndex ForwardOne()
        {
            value += 1;
            return this;
        }

        /// <summary>
        /// Moves the index to a channel one lower than the current value.
        /// </summary>
        /// <returns>
        /// The new HardwareChannelIndex value.
        /// </returns>
        public HardwareClientChannelIndex BackOne()
        {
            value -= 1;
            return this;
        }

        public bool ValidRange(short lessThan)
        {
            // Negative values already fail the first test, so the not-connected check adds nothing
            // here. The digital index -1 also fails.
            return Value >= 0 && Value < lessThan && Value != HWChannelNotConnected.Value;
        }

        /// <summary>
        /// Determines whether this is a valid HardwareChannelIndex. 
        /// Any value other than the not connected channel is valid.
        /// </summary>
        /// <returns>
        /// True if this value is valid, false if it is not.
        /// </returns>
        public bool Valid()
        {
            // Unlike ValidRange, this accepts every negative value except -10, including the
            // digital index -1 and -11.
            return (this.Value != HWChannelNotConnected.Value);
        }

        /// <summary>
        /// Cast operator allows quick set command codes to be converted easily into the hardwarechannelindex type.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="HardwareClientChannelIndex"/>.
        /// </returns>
        public static explicit operator HardwareClientChannelIndex(int value)
        {
            return new HardwareClientChannelIndex((short)value);
        }

        /// <summary>
        /// The operator overrides.
        /// </summary>
        /// <param name="first">
        /// The first.
        /// </param>
        /// <param name="second">
        /// The second.
        /// </param>
        /// <returns>
        /// The <see cref="HardwareClientChannelIndex"/>.
        /// </returns>
        public static HardwareClientChannelIndex operator +(HardwareClientChannelIndex first, HardwareClientChannelIndex second)
        {
            return new HardwareClientChannelIndex((short)(first.value + second.value));
        }

        /// <summary>
        /// The operator overrides.
        /// </summary>
        /// <param name="first">
        /// The first.
        /// </param>
        /// <param name="second">
        /// The second.
        /// </param>
        /// <returns>
        /// The <see cref="HardwareClientChannelIndex"/>.
        /// </returns>
        public static HardwareClientChannelIndex operator -(HardwareClientChannelIndex first, HardwareClientChannelIndex second)
        {
            return new HardwareClientChannelIndex((short)(first.value - second.value));
        }

        public static bool operator >(HardwareClientChannelIndex first, HardwareClientChannelIndex second)
        {
            return first.Value > second.Value;
        }

        public static bool operator <(HardwareClientChannelIndex first, HardwareClientChannelIndex second)
        {
            return first.Value < second.Value;
        }

        public static bool operator >=(HardwareClientChannelIndex first, HardwareClientChannelIndex second)
        {
            return first.Value >= second.Value;
        }

        public static bool operator <=(HardwareClientChannelIndex first, HardwareClientChannelIndex second)
        {
            return first.Value <= second.Value;
        }

        public static bool operator ==(HardwareClientChannelIndex first, HardwareClientChannelIndex second)
        {
            return first.Value == second.Value;
        }

        public static bool operator !=(HardwareClientChannelIndex first, HardwareClientChannelIndex second)
        {
            return first.Value != second.Value;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // The unboxing cast throws InvalidCastException when obj is some other type, not
            // returning false. The comparison with null that follows can never be true for a
            // struct value.
            var other = (HardwareClientChannelIndex)obj;
            if (other == null)
            {
                return false;
            }

            return this.Value == other.Value;
        }

        public override int GetHashCode()
        {
            return string.Format("{0}", this.Value).GetHashCode();
        }

        public TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        public Boolean ToBoolean(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public Byte ToByte(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public Char ToChar(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public SByte ToSByte(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public Int16 ToInt16(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public Int32 ToInt32(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public Int64 ToInt64(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public UInt16 ToUInt16(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public UInt32 ToUInt32(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public UInt64 ToUInt64(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public Single ToSingle(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public Double ToDouble(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public Decimal ToDecimal(IFormatProvider provider)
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

        public Object ToType(Type conversionType, IFormatProvider provider)
        {
            TypeCode code = Type.GetTypeCode(conversionType);
            switch (code)
            {
                case TypeCode.Object:

                    if (typeof(HardwareClientChannelIndex).Equals(conversionType))
                    {
                        return this;
                    }
                    else
                    {
                        throw new InvalidCastException(
                            string.Format("Conversion to a {0} is not supported.", conversionType.Name));
                    }

                default:
                    throw new InvalidCastException(
                        string.Format("Conversion to {0} is not supported.", conversionType.Name));
            }
        }
    }

    #region RecordIndex

    /// <summary>
    /// The record index allows the VirtualChannelIndex and HardwareChannelIndex
    /// to  be associated with a particular record and represents the
    /// collection of data from the requested source (VirtualChannelIndex or HardwareChannelIndex)
    /// that is associated with that record.  It does not contain that
    /// raw collection of data.
    ///
    /// CALLED IN IMPORTANT LOOPS! NO STRING OPERATIONS
    /// </summary>
    public class RecordVChannelIndex
    {
        /// <summary>
        /// ReadWrite is 0 and ReadOnly is 1. The Record and Channel setters write only when the
        /// flags equal ReadWrite.
        /// </summary>
        public const int ReadWrite = 0; // all read and write operations are legal
        public const int ReadOnly = 1;   // used for defaults so default value is not mistaken as valid value
        #region Fields (4)

        // no properties for safety
        private RecordIndex mRecord;

        private VirtualChannelIndex mChannel;

        private int mFlags;

        #endregion Fields
        #region Properties (4)
        public RecordIndex Record
        {
            get
            {
                return mRecord;
            }

            // On a read-only instance the assignment is skipped without error, apart from the
            // debug assert in CheckReadFlag.
            protected set // don't need to be public just readwrite to true. Assert still in force.
            {
                if (CheckReadFlag) // see definition
                {
                    this.mRecord = value;
                }
            }
        }

        /// <summary>
        /// Changes the index of the record.  With copy and insert, we sometimes
        /// need to search around for record index and there is no need
        /// </summary>
        /// <param name="rIndex">
        /// Index of the record.
        /// </param>
        public void ChangeRecordIndex(RecordIndex rIndex)
        {
            Record = rIndex;
        }

        public VirtualChannelIndex Channel
        {
            get
            {
                return mChannel;
            }

            protected set
            {
                if (CheckReadFlag) // see definition
                {
                    this.mChannel = value;
                }
            }
        }

        /// <summary>
        /// Changes the index of the virtual channel.
        /// Provently used in sessionmanager
        /// </summary>
        /// <param name="cIndex">
        /// Index of the c.
        /// </param>
        public void ChangeVirtualChannelIndex(VirtualChannelIndex cIndex)
        {
            Channel = cIndex;
        }

        /// <summary>
        /// Flags has a public setter, so a holder of Default could clear ReadOnly and make the
        /// shared default writable.
        /// </summary>
        public int Flags
        {
            get
            {
                return mFlags;
            }

            set
            {
                mFlags = value;
            }

        }

        /// <summary>
        /// Read Only flag causes FindSortedPosition to whine
        /// </summary>
        private bool CheckReadFlag
        {
            get
            {
                // Asserts before returning, so any write attempt on a read-only instance is
                // reported as well as blocked.
                DebugAssertError.Assert(this.mFlags == ReadWrite, "Assert()");
                return this.mFlags == ReadWrite;
            }
        }

        public static RecordVChannelIndex Default
        {
            get
            {
                return mDefault;
            }
        }

        /// <summary>
        /// This shared default has an unset record and unset channel and is marked ReadOnly, so the
        /// change methods cannot alter it.
        /// </summary>
        private static readonly RecordVChannelIndex mDefault = new RecordVChannelIndex(
            RecordIndex.UnSetRecord, VirtualChannelIndex.UnSetChannel, ReadOnly);

        #endregion Properties


        #region Methods (2)
        /// <summary>
        /// Copies the flags too, so a clone of Default is also read-only.
        /// </summary>
        public object Clone()
        {
            return new RecordVChannelIndex(this.Record, this.Channel, Flags);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordVChannelIndex"/> class. 
        /// </summary>
        /// <param name="record">
        /// The record index.
        /// </param>
        /// <param name="channel">
        /// The virtual channel index.
        /// </param>
        /// <param name="flags">
        /// read only flag for defaults
        /// </param>
        public RecordVChannelIndex(RecordIndex record, VirtualChannelIndex channel, int flags = ReadWrite)
        {
            this.mRecord = record;
            this.mChannel = channel;
            this.mFlags = flags;
        }

        #endregion Methods
    }

    #endregion RecordIndex

    #region TimeIndex
    /// <summary>
    /// TimeIndex wraps a double value that is meant to be seconds since the start of data acquisition - in the
    /// context of an offset along the X axis of a data display.
    /// </summary>
    public struct TimeIndex
    {
        /// <summary>
        /// The reset.
        /// </summary>
        private const double RESET = double.NaN;

        /// <summary>
        /// The seconds.
        /// </summary>
        private double mSeconds;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeIndex"/> struct.
        /// </summary>
        /// <param name="seconds">
        /// The seconds.
        /// </param>
        public TimeIndex(double seconds)
        {
            // A newly built TimeIndex keeps whatever seconds it is given; only Reset stores the
            // NaN marker.
            this.mSeconds = seconds;
        }

        /// <summary>
        /// The reset.
        /// </summary>
        public void Reset()
        {
            // NaN marks the reset state. Comparisons with NaN are always false, so a test for
            // reset must use double.IsNaN.
            this.mSeconds = RESET;
        }

        /// <summary>
        /// Gets or sets the seconds.
        /// </summary>
        public double Seconds
        {
            get
            {
                return this.mSeconds;
            }

            set
            {
                this.mSeconds = value;
            }
        }
    }

    #endregion TimeIndex

    #region ChannelScaleValue
    /// <summary>
    /// The channel scale value is used to associate min max scale values with a given RecordIndex, VirtualChannel
    /// combination.
    /// </summary>
    public class ChannelScaleValue : ICloneable
    {
        /// <summary>
        /// Defines the ApplyToE.
        /// </summary>
        public enum ApplyToE
        {
            /// <summary>
            ///  Applies to all data displays that view this ChannelScaleValue, as well as new data displays.
            /// </summary>
            AllAndNew, 

            /// <summary>
            ///  Applies to the  data displays that view this ChannelScaleValue.
            /// </summary>
            Current
        }

        /// <summary>
        /// Gets or sets the record.
        /// </summary>
        public RecordIndex Record { get; set; }

        /// <summary>
        /// Gets or sets the channel.
        /// </summary>
        public VirtualChannelIndex Channel { get; set; }

        /// <summary>
        /// Gets or sets the min value.
        /// </summary>
        public float MinValue { get; set; }

        /// <summary>
        /// Gets or sets the max value.
        /// </summary>
        public float MaxValue { get; set; }

        /// <summary>
        /// Gets or sets the apply to.
        /// </summary>
        public ApplyToE ApplyTo { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelScaleValue"/> class.  An empty constructor isprimarly
        /// for creation of collections within other classes.
        /// </summary>
        public ChannelScaleValue()
        {
        }

        /// <summary>
        /// The clone.
        /// </summary>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        public object Clone()
        {
            return new ChannelScaleValue(this.Record, this.Channel, this.ApplyTo, this.MinValue, this.MaxValue);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelScaleValue"/> class.
        /// </summary>
        /// <param name="rChan">
        /// The r chan.
        /// </param>
        /// <param name="applyTo">
        /// The apply to.
        /// </param>
        /// <param name="min">
        /// The min.
        /// </param>
        /// <param name="max">
        /// The max.
        /// </param>
        public ChannelScaleValue(RecordVChannelIndex rChan, ApplyToE applyTo, float min, float max)
            : this(rChan.Record, rChan.Channel, applyTo, min, max)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelScaleValue"/> class.
        /// </summary>
        /// <param name="record">
        /// The record.
        /// </param>
        /// <param name="channel">
        /// The channel.
        /// </param>
        /// <param name="applyTo">
        /// The apply to.
        /// </param>
        /// <param name="min">
        /// The min.
        /// </param>
        /// <param name="max">
        /// The max.
        /// </param>
        public ChannelScaleValue(
            RecordIndex record, VirtualChannelIndex channel, ApplyToE applyTo, float min, float max)
        {
            this.Record = record;
            this.Channel = channel;
            this.ApplyTo = applyTo;
            this.MinValue = min;
            this.MaxValue = max;
        }
    }

    #endregion ChannelScaleValue

    #region HardChannelScaleValue
    /// <summary>
    /// The channel scale value is used to associate min max scale values with a given RecordIndex, VirtualChannel
    /// combination.
    /// </summary>
    public class HardChannelScaleValue : ICloneable
    {
        /// <summary>
        /// This needs to become typeless.
        /// </summary>
        public enum ApplyToE
        {
            /// <summary>
            ///  Applies to all data displays that view this ChannelScaleValue, as well as new data displays.
            /// </summary>
            AllAndNew, 

            /// <summary>
            ///  Applies to the  data displays that view this ChannelScaleValue.
            /// </summary>
            Current
        }

        /// <summary>
        /// Gets or sets the record.
        /// </summary>
        public RecordIndex Record { get; set; }

        /// <summary>
        /// Gets or sets the channel.
        /// </summary>
        public HardwareClientChannelIndex Channel { get; set; }

        /// <summary>
        /// Gets or sets the min value.
        /// </summary>
        public float MinValue { get; set; }

        /// <summary>
        /// Gets or sets the max value.
        /// </summary>
        public float MaxValue { get; set; }

        /// <summary>
        /// The clone.
        /// </summary>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        public object Clone()
        {
            return new HardChannelScaleValue(this.Record, this.Channel, this.MinValue, this.MaxValue);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HardChannelScaleValue"/> class.
        /// </summary>
        public HardChannelScaleValue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HardChannelScaleValue"/> class.
        /// </summary>
        public HardChannelScaleValue(RecordIndex record, HardwareClientChannelIndex channel, float min, float max)
        {
            this.Record = record;
            this.Channel = channel;
            this.MinValue = min;
            this.MaxValue = max;
        }
    }

    #endregion HardChannelScaleValue
    public class RecordDiskIndex
    {
        /// <summary>
        /// -111 marks both offsets as not yet set until they are read or assigned.
        /// </summary>
        private const long NOTSET = -111;

        public RecordDiskIndex()
        {
            mStartIndex = NOTSET;
            mEndIndex = NOTSET;
        }

        /// <summary>
        /// Start is written before end, and the read must use the same order. The return value is
        /// the 16 bytes moved: two longs of 8 bytes each.
        /// </summary>
        public long ImportOrExportData(IFileAccessEQ file)
        {
            file.Data64(ref mStartIndex);
            file.Data64(ref mEndIndex);

            return sizeof(long) * 2;
        }

        public long mStartIndex;

        public long mEndIndex;
    }
}
