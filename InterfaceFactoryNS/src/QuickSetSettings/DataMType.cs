using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using SolmeZa;
using InterfaceFactoryNS.CommonTypes;
using static InterfaceFactoryNS.CommonTypes.DataTimes;
using InterfaceFactoryNS.HardWare;

namespace InterfaceFactoryNS.QuickSetSettings
	{
	/// <summary>
	/// A single typed setting: holds a default and a current value plus one or two save keys. T
	/// must be IComparable; reference types used here must also implement ICloneable for copying.
	/// </summary>
	public class DataMType<T> : IDataMType, System.ICloneable where T : System.IComparable 
		{
		private readonly T _mDefaultValue;
		private T _mCurrentValue;
		public T CurrentValue { get { return _mCurrentValue; } }

		/// <summary>
		/// Only _mKey is written on save; _mKey2 is an alternate key that DataKeyMatch also
		/// accepts.
		/// </summary>
		private readonly short _mKey;		// used when saving file
		private readonly short _mKey2;

		private bool Dirty { get; set; }
		public DataMType( T  defaultValue, List<IDataMType> settingList, System.Enum key) :
			this(defaultValue, settingList, Convert.ToInt16(key), -1)
			{
			}
		//
		public DataMType(T defaultValue, List<IDataMType> settingList, short key, short key2 = -1)
			{
			_mCurrentValue = _mDefaultValue = defaultValue;

			_mKey = key;
			_mKey2 = key2;
			// New settings start dirty, so they count as changed until ClearDirtyFlag is called.
			Dirty = true;
			// A null list is allowed; the setting is then simply not registered anywhere.
			if (settingList != null)
				{
				settingList.Add(this);
				}
			}
		public DataMType(T  defaultValue, System.Enum key)
			: this(defaultValue, Convert.ToInt16(key), -1)
			{
			}
		//
		public DataMType(T defaultValue, short key, short key2 = -1)
			{
			_mCurrentValue = _mDefaultValue = defaultValue;

			_mKey = key;
			_mKey2 = key2;
			Dirty = true;
			}

        /// <summary>
        /// Copy constructor used by Clone: values go through DeepCopyObject, so a copy of a
        /// reference-typed setting does not share its value object with the source.
        /// </summary>
        public DataMType(DataMType<T> copyData)
            {
            _mDefaultValue = (T)DeepCopyObject(copyData._mDefaultValue);
            _mCurrentValue = (T)DeepCopyObject(copyData._mCurrentValue);
            _mKey = copyData._mKey;
            _mKey2 = copyData._mKey2;
            Dirty = true;
            }

		// This pretty much works for value types
		public void Reset()
			{
			// Reference-typed values end up sharing the default instance, so mutating the current
			// value afterwards also changes the default. The dirty flag is left unchanged.
			_mCurrentValue = _mDefaultValue;
			}
        /// <summary>
        /// Primitive and enum values are copied as they are, other objects are cloned through ICloneable
        /// </summary>
        /// <param name="object2Clone"></param>
        /// <returns></returns>
        private T DeepCopyObject(T object2Clone)
            {
            T newObject = default(T);
            // Primitives, enums and null are returned as they are; any other type must implement
            // ICloneable or a fatal event is raised and default(T) is returned.
            if (object2Clone != null && object2Clone.GetType().IsPrimitive == false && !(object2Clone is System.Enum))
                {
                ICloneable cloneable = null;
                if (object2Clone != null)
                    {
                    cloneable = object2Clone as ICloneable;
                    }
                if (cloneable != null)
                    {
                    newObject = (T)cloneable.Clone();
                    }
                else
                    {
                    DebugAssertError.Assert0EventMessage(EventE.DataCopy, IssueLevelE.Fatal,
                    	"Unsupported type in DeepCopyObject: " + object2Clone.GetType().ToString());
                    }
                }
            else
                {
                newObject = object2Clone;
                }
            return newObject;
            }

        public object Clone()
            {
            return new DataMType<T>(this);
            }
		//
		public void PerformAction(QuickSetModeE mode, object quicSet)
			{
			if (mode == QuickSetModeE.ReadE)
				{
				// Read mode pushes the current value into the target's "Value" property; set mode
				// takes the target's value.
				SetProperty(quicSet, "Value", _mCurrentValue);
				}
			else
				{
				try
					{
					// A direct cast fails when the property holds a different boxed type (for
					// example int for a short setting), so the catch converts with
					// Convert.ChangeType instead.
					_mCurrentValue = (T)GetPropValue(quicSet, "Value");
					Dirty = true;
					}
				catch	// do we worry about exception document
					{
					Type type4Convert = typeof(T);
					_mCurrentValue = (T)Convert.ChangeType(GetPropValue(quicSet, "Value"), type4Convert);
					Dirty = true;
					}

				}
			}

		// works for both class and value types
		public static object GetPropValue(Object src, String propertyName)
			{
			// Throws if src is null or has no public property with that name.
			return src.GetType().GetProperty(propertyName).GetValue(src, null);
			}

		// dealing with ENUM type values - BOOKMARK  c# runtime type info
		private void SetProperty( Object src, String propertyName, object newValue)
			{
			src.GetType().InvokeMember(propertyName,
				BindingFlags.SetProperty,
				null, src, new object[] { newValue });
			}
		//
		public short DataKeyX()
			{
			return _mKey;
			}
		//
		public bool DataKeyMatch(short cKey)
			{
			// Either the primary or the alternate key identifies this setting when loading.
			return ((_mKey == cKey) || (_mKey2 == cKey));
			}

		//
		public bool DirtySettings()
			{
			return Dirty;
			}

		public void ClearDirtyFlag()
			{
			Dirty = false;
			}

		/// <summary>
		/// Only values that differ from the default are written, as the key followed by the value;
		/// returns whether anything was written. Example: a float setting with default 100 set to
		/// 100 writes nothing.
		/// </summary>
		public bool SaveData(IFileAccessEQ fileAccess)
			{
			if (EqualityComparer<T>.Default.Equals(_mDefaultValue, _mCurrentValue) == false)
				{
				fileAccess.Data(_mKey);
				fileAccess.Data(_mCurrentValue);
				return true;
				}
			return false;
			}

		//
		public void LoadData(IFileAccessEQ fileAccess)
			{
			// The current value is passed so the file reader can pick the overload for T; the key
			// is expected to have been read already by the caller.
			_mCurrentValue = fileAccess.Data(_mCurrentValue);
			}

		public void SetValueO(object newValue)
			{
			// Accepts either another DataMType of the same T, whose current value is taken, or a
			// bare T; anything else throws on the cast.
			var d = newValue as DataMType<T>;
			if ( d != null)
				SetValue(d._mCurrentValue);
			else
				SetValue( (T) newValue );
			}

		//
		public void SetValue(T newValue)
			{
			// Setting an equal value leaves the dirty flag as it is.
			if (EqualityComparer<T>.Default.Equals(newValue, _mCurrentValue) == true)
				{
				return;
				}
			_mCurrentValue = newValue;
			Dirty = true;
			}

		/// <summary>
		/// The conversion operators report an error and return a sentinel (false, int.MinValue,
		/// FromStartOfBlockE) instead of throwing when T does not match.
		/// </summary>
		public static implicit operator bool(DataMType<T> c)
			{
			if (typeof(bool) == typeof(T))
				{
				return (bool)((object)c._mCurrentValue);
				}
			DebugAssertError.Assert0EventMessage(EventE.DataAssert, IssueLevelE.Error, "Incorrect Data type in DataMType::bool");
			return false;
			}
		public static implicit operator int (DataMType<T> c)
			{
			if (typeof(int) == typeof(T))
				{
				return (int)((object)c._mCurrentValue);
				}
			DebugAssertError.Assert0EventMessage(EventE.DataAssert, IssueLevelE.Error, "Incorrect Data type in DataMType::Int32");
			return int.MinValue;
			}
		public static implicit operator TimeFormat (DataMType<T> c)
			{
			if (typeof(TimeFormat) == typeof(T))
				{
				return (TimeFormat)((object)c._mCurrentValue);
				}
			DebugAssertError.Assert0EventMessage(EventE.DataAssert, IssueLevelE.Error, "Incorrect Data type in DataMType::Int32");
			return TimeFormat.FromStartOfBlockE;
			}
		//From Calling code - we should have always asked for a type based on the calling context
		// Call with InterfaceFactoryNS.QuickSetSettings.DataMType`1[System.Int32]`.GetType
		// The TYPE is found in the open generic DataMType template - 1st parameter is T from above
		public bool GetBoolean()
			{
			DebugAssertError.Assert((typeof(bool) == typeof(T)));
			return Convert.ToBoolean(_mCurrentValue);
			}
		//
		public short GetInt16()
			{
			DebugAssertError.Assert((typeof(Int16) == typeof(T)));
			return Convert.ToInt16(_mCurrentValue);
			}
		//
		public byte GetByte()
			{
			DebugAssertError.Assert(typeof(T).IsEnum);
			return  Convert.ToByte(_mCurrentValue);
			}
		public int GetEnum()
			{
			DebugAssertError.Assert(typeof(T).IsEnum);
			return Convert.ToInt32(_mCurrentValue);
			}
		//
		public int GetInt32()
			{
			// some confusion here as this is used for ENUMS too - think about diagram code
			DebugAssertError.Assert((typeof(UInt32) == typeof(T)) || (typeof(Int32) == typeof(T))
								|| (typeof(Int16) == typeof(T)));
			return Convert.ToInt32(_mCurrentValue);
			}
		//From Calling code - we should have always asked for a type based on the calling context
		// Call with InterfaceFactoryNS.QuickSetSettings.DataMType`1[System.Int32]`.GetType
		// The TYPE is found in the open generic DataMType template - 1st parameter is T from above
		public object GetType( Type type )
			{
			return Convert.ChangeType( _mCurrentValue, type );
			}
		//
		// Call with InterfaceFactoryNS.QuickSetSettings.DataMType`1[System.Int32]`.GetUInt16
		// The TYPE is found in the open generic DataMType template - 1st parameter is T from above
		public UInt16 GetUInt16()
			{
			DebugAssertError.Assert((typeof(UInt16) == typeof(T)));
			return Convert.ToUInt16(_mCurrentValue);
			}
		//
		public UInt32 GetUInt32()
			{
			DebugAssertError.Assert((typeof(UInt32) == typeof(T)));
			return Convert.ToUInt32(_mCurrentValue);
			}
		//
		public float GetFloat32()
			{
			DebugAssertError.Assert((typeof(float) == typeof(T)));
			return Convert.ToSingle(_mCurrentValue);
			}
		//
		public double GetDouble64()
			{
			DebugAssertError.Assert((typeof(double) == typeof(T)));
			return Convert.ToDouble(_mCurrentValue);
			}
		//
		public UInt64 GetUInt64()
			{
			DebugAssertError.Assert((typeof(UInt64) == typeof(T)));
			return Convert.ToUInt64(_mCurrentValue);
			}
		//
		public GainValue GetGain()
			{
			DebugAssertError.Assert((typeof(GainValue) == typeof(T)));
			// The as-casts return null when T does not match instead of throwing.
			return _mCurrentValue as GainValue;
			}
		//
		public string GetString()
			{
			DebugAssertError.Assert((typeof(string) == typeof(T)));
			return _mCurrentValue as string;
			}
		//
		public ECorderSpeed GetESpeed()
			{
			DebugAssertError.Assert((typeof(ECorderSpeed) == typeof(T)));
			return _mCurrentValue as ECorderSpeed;
			}

		public RecordIndex GetRecordIndex()
			{
			DebugAssertError.Assert((typeof(RecordIndex) == typeof(T)));
			// enum to Int32 to Record Index
			return (RecordIndex)Convert.ChangeType(_mCurrentValue, typeof(RecordIndex));
			}

		}
	}
