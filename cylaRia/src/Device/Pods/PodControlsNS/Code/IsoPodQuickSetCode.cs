#region using

using System;
using SolmeZa;
using InterfaceFactoryNS.QuickSetSettings;

using cylaRia.Device.Pods;

#endregion

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
    /// <remarks> 
    /// Defined Data Type that is used to set a device settings to the device (usually because of document settings) 
    /// _mType: identify the settings to be changed on the device
    /// _mValue: Value of the data to be sent to the device
    /// _mFlag: flag sent with the setting
    /// </remarks>
    public class IsoPodQuickSetCode
    {
        /// <summary>
        /// Holds one pod setting to send: which chunk, its boxed value and a flag.
        /// </summary>
        PodConstants.PodChunkType _mType;
        readonly object _mValue;
        QuickFlags _mFlag;

        public IsoPodQuickSetCode(  PodConstants.PodChunkType type, 
                                    object value,  QuickFlags flag = InterfaceFactoryNS.QuickSetSettings.QuickFlags.kQuickNotSetOptionFlag) 
        {
            _mType = type;
            _mValue = value;
            _mFlag = flag;
        }

        /// <summary>
        /// The default instance marks the end of a list, with a null value. Calling any getter on
        /// it throws NullReferenceException.
        /// </summary>
        public IsoPodQuickSetCode()
        {
            _mType = PodConstants.PodChunkType.KEndOfList;
            _mValue = null;
            _mFlag = QuickFlags.kQuickNotSetOptionFlag;
            
        }

        /// <remarks> 
        /// _mValue is an object even though we know its a bool; as _mValue now dictates that the function can know what to return 
        /// </remarks>
        public bool GetBool()
        {
            // The boxed type must match exactly. For example, an Int32 stored here makes GetInt16
            // assert and return short.MaxValue instead of converting it.
            if (_mValue.GetType() == typeof(bool))
            {
                return Convert.ToBoolean(_mValue);
            }
            SolmeZa.DebugAssertError.Assert0("Assert0()");
            return false;
        }

        /// <remarks> 
        /// _mValue is an object even though we know its a short; as _mValue now dictates that the function can know what to return 
        /// </remarks>
        public Int16 GetInt16()
        {
            if (_mValue.GetType() == typeof(Int16))
            {
                return Convert.ToInt16(_mValue);
            }
            SolmeZa.DebugAssertError.Assert0("Assert0()");
            // short.MaxValue is a sentinel returned on a type mismatch. It cannot be told apart
            // from a real maximum value.
            return short.MaxValue;
        }

        /// <remarks> 
        /// _mValue is an object even though we know its an int; as _mValue now dictates that the function can know what to return 
        /// </remarks>
        public Int32 GetInt32()
        {
            if (_mValue.GetType() == typeof(Int32))
            {
                return Convert.ToInt32(_mValue);
            }
            SolmeZa.DebugAssertError.Assert0("Assert0()");
            // Int32.MaxValue is returned as a sentinel when the stored value is not an Int32.
            return Int32.MaxValue;
        }
    }
}
