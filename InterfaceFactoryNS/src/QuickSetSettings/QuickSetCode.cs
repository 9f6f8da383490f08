/*
 * Carries one keyed request or result for the quick-set settings: a fixed command and flags, plus
 * a boxed value that can be replaced. The Get methods and the implicit conversions turn that value
 * into a specific type. When the value's runtime type is generic, it is treated as an IDataMType
 * and asked for the type directly. Otherwise only a fixed set of runtime types is accepted per
 * method, and anything else raises an error event or an assert and returns a sentinel: MaxValue, a
 * default struct, null, an empty string or false. GetNumberType converts to any type and reports
 * failure through an out flag instead.
 */
using System;
using SolmeZa;
using InterfaceFactoryNS.CommonTypes;

namespace InterfaceFactoryNS.QuickSetSettings
{
    public class QuickSetCode<KEY> 
    {
        // command, the value can be float, int, string, bool, we support boxing conversions
        private readonly KEY mCommand; 

        /// <summary>
        /// Protected, and replaceable through Value, so a read can store its result in the same
        /// code the caller passed in. It holds the constructor's value, null by default, until
        /// replaced.
        /// </summary>
        protected object            mValue;
        private readonly QuickFlags mFlags; 

        public KEY Command
        {
            get { return mCommand; }
        }

        public QuickFlags Flag
        {
            get { return mFlags; }
        }
        
        public object Value
        {
            set
            {
                mValue = value;
            }
            get { return mValue; }
        }


        public QuickSetCode(KEY command, object value = null, QuickFlags flags = QuickFlags.kQuickNotSetOptionFlag)
        {
            mCommand = command;
            mValue   = value;
            mFlags   = flags;
        }

        /// <summary>
        /// Same test as QuickSetBaseClass.TypeCheck, callable without a settings object.
        /// </summary>
        public static bool TypeCheck(QuickSetCode<KEY> quickSetCode, object foundObject )
        {
            if (foundObject != null)
            {
                if (quickSetCode != null)
                {
                    bool worked = (foundObject.GetType() == quickSetCode.Value.GetType());
                    if (worked == false)
                    {
                        worked = (foundObject.GetType().IsGenericType && foundObject.GetType().GetGenericTypeDefinition() == typeof(DataMType<>));
                    }
                    if (worked)
                    {
                        return true;
                    }
                }
            }

            DebugAssertError.Assert(foundObject != null && quickSetCode != null && foundObject.GetType() == quickSetCode.Value.GetType(), "Assert()");
            return false;

        }

        public ECorderSpeed GetChannelSpeed()
        {
            // Any generic runtime type is taken as an IDataMType here. A raw ECorderSpeed must
            // match exactly; any other type logs an error and returns a default ECorderSpeed.
            if (mValue.GetType().IsGenericType)
            {
                return (mValue as IDataMType).GetESpeed();
            }
            else if (mValue.GetType() == typeof(ECorderSpeed))
            {
                return (ECorderSpeed)mValue;
            }

            DebugAssertError.Assert0EventMessage(EventE.kBadParameters,
                                                IssueLevelE.kError,
                                                "GetChannelSpeed");

            return new ECorderSpeed();
        }

        public RecordIndex GetRecordIndex()
        {
            // Follows the same pattern as GetChannelSpeed: a generic value through IDataMType, an
            // exact RecordIndex directly, and a default RecordIndex after an error event
            // otherwise.
            if (mValue.GetType().IsGenericType)
            {
                return (mValue as IDataMType).GetRecordIndex();
            }
            else if (mValue.GetType() == typeof(RecordIndex))
            {
                return (RecordIndex)mValue;
            }

            DebugAssertError.Assert0EventMessage(EventE.kBadParameters,
                                                IssueLevelE.kError,
                                                "GetRecordIndex");

            return new RecordIndex();
        }
        /// <summary>
        /// Lets a code be used wherever an ECorderSpeed is expected, with the same result and error
        /// path as GetChannelSpeed.
        /// </summary>
        public static implicit operator ECorderSpeed(QuickSetCode<KEY> c)
        {
            return c.GetChannelSpeed();
        }

        public GainValue GetGain()
        {
            if (mValue.GetType().IsGenericType)
            {
                return (mValue as IDataMType).GetGain();
            }
            else if (mValue.GetType() == typeof(GainValue))
            {
                // A raw GainValue is returned as is. Any other non-generic type asserts and gives
                // null.
                return mValue as GainValue;
            }

            DebugAssertError.Assert0("Assert0()");

            return null;
        }

        public static implicit operator GainValue(QuickSetCode<KEY> c)
        {
            return c.GetGain();
        }

        /// <summary>
        /// There is no type check outside the generic path. Convert.ToInt32 accepts a boxed enum
        /// and returns its numeric value, so an enum stored raw converts too. A value that cannot
        /// convert throws instead of returning a sentinel.
        /// </summary>
        public int GetENUM()
        {
            if( mValue.GetType().IsGenericType )
            {
                return (mValue as IDataMType).GetEnum();
            }
            else
            {
                return Convert.ToInt32(mValue);
            }
        }

        /// <summary>
        /// Only a raw string is accepted. There is no IDataMType path, so a generic value asserts
        /// and returns an empty string.
        /// </summary>
        public string GetString()
        {
            Type type = mValue.GetType();

            if( type == typeof( string ))
            {
                return mValue as string;
            }

            DebugAssertError.Assert0("Assert0()");

            return "";
        }

        public bool GetBool()
        {
            if (mValue.GetType().IsGenericType)
            {
                return (mValue as IDataMType).GetBoolean();
            }
            else if(mValue.GetType() == typeof(bool))
            {
                return Convert.ToBoolean(mValue);
            }

            DebugAssertError.Assert0("Assert0()");

            return false;
        }

        /// <summary>
        /// Lets callers write (bool)code. Both branches end in the same checks that GetBool makes.
        /// </summary>
        public static implicit operator bool(QuickSetCode<KEY> c)
        {
            if (c.Value.GetType().IsGenericType)
            {
                return (c.Value as IDataMType).GetBoolean();
            }
            else
            {
                return c.GetBool();
            }
        }

        public int GetInt32()
        {
            if (mValue.GetType().IsGenericType)
            {
                return (mValue as IDataMType).GetInt32();
            }
            else
            {
                Type type = mValue.GetType();

                // Int16, Int32 and UInt32 are accepted. A UInt32 above Int32.MaxValue makes
                // Convert.ToInt32 throw OverflowException, while an unlisted type such as Int64
                // asserts and returns Int32.MaxValue.
                if (type == typeof(Int16) || type == typeof(Int32) || type == typeof(UInt32))
                {
                    return Convert.ToInt32(mValue);
                }
            }

            DebugAssertError.Assert0("Assert0()");

            return Int32.MaxValue;
        }

        public Int16 GetInt16()
        {
            if (mValue.GetType().IsGenericType)
            {
                return (mValue as IDataMType).GetInt16();
            }
            else
            {
                Type type = mValue.GetType();

                // Only an exact Int16 is accepted here; an Int32 or a Byte falls through to
                // Int16.MaxValue.
                if (type == typeof(Int16))
                {
                    return Convert.ToInt16(mValue);
                }
            }

            DebugAssertError.Assert0("Assert0()");

            return Int16.MaxValue;
        }

        public Byte GetByte()
        {
            if (mValue.GetType().IsGenericType)
            {
                return (mValue as IDataMType).GetByte();
            }
            else
            {
                Type type = mValue.GetType();

                // Only an exact Byte is accepted; any other type gives Byte.MaxValue after an
                // assert.
                if (type == typeof(Byte))
                {
                    return Convert.ToByte(mValue);
                }
            }

            DebugAssertError.Assert0("Assert0()");

            return Byte.MaxValue;
        }

        public UInt16 GetUInt16()
        {
            bool works;
            var value = GetNumberType(typeof (UInt16), out works);
            if (mValue.GetType().IsGenericType)
            {
                return (mValue as IDataMType).GetUInt16();
            }
            else
            {
                Type type = mValue.GetType();

                // Only an exact UInt16 is accepted outside the generic path; other types give
                // UInt16.MaxValue after an error event.
                if ( type == typeof( UInt16 ))
                {
                    return Convert.ToUInt16( mValue );
                }
            }
            
            DebugAssertError.Assert0EventMessage(EventE.kBadDataType,
                                                IssueLevelE.kError,
                                                "GetUInt16");

            return UInt16.MaxValue;
        }

        public UInt32 GetUInt32()
        {
            if (mValue.GetType().IsGenericType)
            {
                return (mValue as IDataMType).GetUInt32();
            }
            else
            {
                Type type = mValue.GetType();

                // UInt16, UInt32 and int are accepted. A negative int makes Convert.ToUInt32 throw
                // OverflowException.
                if (type == typeof(UInt16 ) || type == typeof(UInt32) || type == typeof(int))
                {
                    return Convert.ToUInt32(mValue);
                }
            }

            DebugAssertError.Assert0EventMessage(EventE.kBadDataType,
                                                IssueLevelE.kError,
                                                "GetUInt32");

            return uint.MaxValue;
        }



        public float GetFloat32()
        {
            if (mValue.GetType().IsGenericType)
            {
                return (mValue as IDataMType).GetFloat32();
            }
            else
            {
                Type type = mValue.GetType();

                // Accepts float or double. A double outside the float range becomes infinity
                // rather than failing.
                if (type == typeof(float) || type == typeof(double))
                {
                    return Convert.ToSingle(mValue);
                }
            }

            DebugAssertError.Assert0EventMessage(EventE.kBadDataType,
                                                IssueLevelE.kError,
                                                "GetFloat32");

            return float.MaxValue;
        }

        public UInt64 GetUInt64()
        {
            if (mValue.GetType().IsGenericType)
            {
                return (mValue as IDataMType).GetUInt64();
            }
            else
            {
                Type type = mValue.GetType();

                // Only unsigned types are listed, so a signed value, even a positive int, returns
                // UInt64.MaxValue after an error event.
                if (type == typeof(UInt16) || type == typeof(uint) || type == typeof(UInt64))
                {
                    return Convert.ToUInt64(mValue);
                }
            }
            DebugAssertError.Assert0EventMessage(EventE.kBadDataType,
                                                IssueLevelE.kError,
                                                "GetUInt64");
            return UInt64.MaxValue;
        }

        public double GetFloat64()
        {
            if (mValue.GetType().IsGenericType)
            {
                return (mValue as IDataMType).GetDouble64();
            }
            else
            {
                Type type = mValue.GetType();

                // A float is widened to double without loss.
                if (type == typeof(double) || type == typeof(float))
                {
                    return Convert.ToDouble(mValue);
                }
            }
            DebugAssertError.Assert0EventMessage(EventE.kBadDataType,
                                                IssueLevelE.kError,
                                                "GetFloat64");
            return Double.MaxValue;
        }

        public TimeSpan GetTimeSpan()
        {
            // There is no IDataMType path; only a raw TimeSpan is accepted, and anything else
            // returns a zero TimeSpan.
            if (mValue.GetType() == typeof(TimeSpan))
            {
                return (TimeSpan)mValue;
            }

            DebugAssertError.Assert0EventMessage(EventE.kBadParameters,
                                                 IssueLevelE.kError,
                                                 "GetTimeSpan");

            return new TimeSpan();
        }

        /// <summary>
        /// These conversions let a code be used directly as a number. On a type mismatch each one
        /// returns its Get method's sentinel: for example, converting a code that holds a string to
        /// int asserts and gives Int32.MaxValue.
        /// </summary>
        public static implicit operator uint(QuickSetCode<KEY> c)
        {
            return c.GetUInt32();
        }

        public static implicit operator UInt64(QuickSetCode<KEY> c)
        {
            return c.GetUInt64();
        }

        public static implicit operator int(QuickSetCode<KEY> c)
        {
            return c.GetInt32();
        }

        public static implicit operator float(QuickSetCode<KEY> c)
        {
            return c.GetFloat32();
        }

        public static implicit operator double(QuickSetCode<KEY> c)
        {
            return c.GetFloat64();
        }

        /// <summary>
        /// IDataMType values convert through their own GetType(Type), and others through
        /// Convert.ChangeType. Any exception, including one from a null value, sets worked to false
        /// and returns a boxed int 0. Example: "abc" requested as Int32 fails with FormatException
        /// and yields 0 with worked false.
        /// </summary>
        public object GetNumberType(Type type, out bool worked)
        {
            worked = true;
            try
            {
                if( mValue.GetType().IsGenericType )
                {
                    return (mValue as IDataMType).GetType(type);
                }
                else
                {
                    return Convert.ChangeType(mValue, type );
                }
            }
            catch
            {
                worked = false;
            }
            return 0;
        }
    }
}
