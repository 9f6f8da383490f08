/*
 * Wraps one value together with a flag that says it has changed and not yet been applied. SetValue
 * stores a new value and sets the flag only when it differs under the type's default equality,
 * Reset clears the flag, and Dirty sets it without touching the value. Implicit conversions let
 * the owner read the value as bool, int, float, FilterE or MonitorWindowSize; each checks that T
 * matches its target, and otherwise it reports an error event and returns a fixed fallback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using static C4DProfilerV2.Monitor.C4DSetings;

namespace C4DProfilerV2.Monitor
{
    public class DataValue<T>
    {
        private T mData;
        public bool ValueChanged { get; private set; }

        public DataValue(T value)
        {
            SetValue(value);
            // SetValue skips values equal to the current one, and mData starts as default(T), so
            // an initial value such as 0, false or 0.0f would leave the flag clear; setting it
            // here makes every new instance start flagged.
            ValueChanged = true;
        }

        public void Reset() { ValueChanged = false; }
        public void Dirty() { ValueChanged = true; }

        private void SetValue(object input)
        {
            object preValue = Convert.ChangeType(mData, Type.GetTypeCode(typeof(T)));
            object newValue = Convert.ChangeType(input, Type.GetTypeCode(typeof(T)));
            if (preValue != newValue)
            {
                mData = (T)input;
                ValueChanged = true;
            }
        }

        public void SetValue(T newValue)
        {
            // Equal writes return early, so writing 1000 twice in a row flags the value only once.
            if (EqualityComparer<T>.Default.Equals(newValue, mData)) return;
            mData = newValue;
            ValueChanged = true;
        }

        public static implicit operator bool(DataValue<T> c)
        {
            if (typeof(bool) == typeof(T))
            {
                // Inside a generic, T cannot be cast straight to bool, so the value is boxed to
                // object and then unboxed; the type check above makes sure the unbox succeeds.
                return (bool)(object)c.mData;
            }
            // A mismatched conversion, such as reading a DataValue<float> as bool, does not throw;
            // it logs this error and returns false.
            SolmeZa.DebugAssertError.Assert0EventMessage(SolmeZa.EventE.GeneralDebug, SolmeZa.IssueLevelE.Error, "Incorrect Data type in DataMType::bool");
            return false;
        }

        public static implicit operator int(DataValue<T> c)
        {
            if (typeof(int) == typeof(T))
            {
                return (int)(object)c.mData;
            }
            SolmeZa.DebugAssertError.Assert0EventMessage(SolmeZa.EventE.GeneralDebug, SolmeZa.IssueLevelE.Error, "Incorrect Data type in DataMType::Int32");
            return 0;
        }

        public static implicit operator C4DSerialLib.Filter.FilterE(DataValue<T> c)
        {
            if (typeof(C4DSerialLib.Filter.FilterE) == typeof(T))
            {
                return (C4DSerialLib.Filter.FilterE)(object)c.mData;
            }
            SolmeZa.DebugAssertError.Assert0EventMessage(SolmeZa.EventE.GeneralDebug, SolmeZa.IssueLevelE.Error, "Incorrect Data type in DataMType::FilterE");
            return C4DSerialLib.Filter.FilterE.Value0;
        }
        public static implicit operator MonitorWindowSize(DataValue<T> c)
        {
            if (typeof(MonitorWindowSize) == typeof(T))
            {
                return (MonitorWindowSize)(object)c.mData;
            }
            SolmeZa.DebugAssertError.Assert0EventMessage(SolmeZa.EventE.GeneralDebug, SolmeZa.IssueLevelE.Error, "Incorrect Data type in C4DSetings.MonitorWindowSize");
            return MonitorWindowSize.SmallW;
        }
        public static implicit operator float(DataValue<T> c)
        {
            if (typeof(float) == typeof(T))
            {
                return (float)(object)c.mData;
            }
            SolmeZa.DebugAssertError.Assert0EventMessage(SolmeZa.EventE.GeneralDebug, SolmeZa.IssueLevelE.Error, "Incorrect Data type in DataMType::float");
            return 0.0f;
        }
    }
}
