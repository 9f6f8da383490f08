/*
 * Gives a settings object a keyed get/set front end over its list of IDataMType settings. Each
 * request is a QS_Class code that wraps a KEY command. FindParameters converts the command to
 * Int16, finds the first setting whose key matches and has it perform a read or a set on the code.
 * GetCurrentState reads every KEY value into a list of codes, cloning the values it can, and
 * PlayBackState feeds such a list back through SetParameters with failure warnings turned off.
 * GetAllSettingsForDebugging walks the same keys and turns each value into a name/value string
 * pair using reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InterfaceFactoryNS.HardWare;
using SolmeZa;
using System.Reflection;

namespace InterfaceFactoryNS.QuickSetSettings
{
    /// <summary>
    /// QS_Class has to be a QuickSetCode&lt;KEY&gt; for FindParameters to match anything, and it
    /// needs a constructor taking (KEY, object, QuickFlags) because codes are built through
    /// Activator. KEY has to be an enum for the Enum.GetValues loops.
    /// </summary>
    public abstract class QuickSetBaseClass<QS_Class, KEY> : QuickSetObjectClass // command type can be bool, QuickSetCode<KEY>, int, float and enums etc.
    {
        protected virtual QS_Class FindParameters(QS_Class quickSetCode, QuickSetModeE mode, bool ignoringFailure = false)
        {
            // A code that is not a QuickSetCode<KEY>, or a null code, skips the search entirely
            // and is reported as an unknown type.
            QuickSetCode<KEY> qSC = quickSetCode as QuickSetCode<KEY>;
            if (qSC != null)
            {
                foreach (var item in mSettingsList)
                {
                    // Convert.ToInt16 throws OverflowException for a command whose value lies
                    // outside the Int16 range. Only the first matching setting acts, so a
                    // duplicate key later in the list is never reached.
                    if (item.DataKeyMatch( Convert.ToInt16( qSC.Command )))
                    {
                        item.PerformAction(mode, quickSetCode);
                        // Returns the same code instance that was passed in, not a new one.
                        return quickSetCode;
                    }
                }
            }

            {
                if (!ignoringFailure)
                {
                    DebugAssertError.Assert0EventMessage(EventE.kBadParameters,
                                                        IssueLevelE.kWarning,
                                                        "HardWareChannelBase::FindParameters tried to set/get a unknown type:" + (qSC!=null ? qSC.Command.ToString() : "NULL"));
                }
            }
            // When QS_Class is a class this is null, and callers test for null to detect a missing
            // key.
            return default(QS_Class);
        }

        public void SetParameters(QS_Class quickSetCode, bool ignoringFailure = false)
        {
            FindParameters(quickSetCode, QuickSetModeE.SetE, ignoringFailure);
        }

        protected QuickSetBaseClass(int objectValue)
            : base(objectValue)
        {
        }

        public void SetParameters( KEY command, object item, QuickFlags flag = QuickFlags.kQuickNotSetOptionFlag)
        {
            // If QS_Class has no constructor matching (KEY, object, QuickFlags), Activator throws
            // MissingMethodException.
            QS_Class qc = (QS_Class)Activator.CreateInstance(typeof(QS_Class), new object[] { command, item, flag });
            FindParameters(qc, QuickSetModeE.SetE);
        }
        // helper
        public virtual QS_Class GetParameters(QS_Class quickSetCode)
        {
            return FindParameters(quickSetCode, QuickSetModeE.ReadE);
        }

        public virtual QS_Class GetParameters( KEY command, bool ignoringFailure = false )
        {
            // Value starts as null, so the returned code carries a value only if the matching
            // setting's PerformAction in ReadE mode stores one.
            QS_Class qc = (QS_Class)Activator.CreateInstance(typeof(QS_Class), new object[] { command, 
                                                                                                null, 
                                                                                                QuickFlags.kQuickNotSetOptionFlag });
            
            return FindParameters(qc, QuickSetModeE.ReadE, ignoringFailure);
        }

        public void PlayBackState(Object list)
        {
            List<QS_Class> objList = list as List<QS_Class>;
            if (objList == null)
            {
                // Any object other than a List<QS_Class> is reported and ignored, and no settings
                // change.
                DebugAssertError.Assert0("PlayBackState, could not convert object: " + list.GetType().ToString());
                return;
            }

            PlayBackState(objList);
        }
        public void PlayBackState(List<QS_Class> qList)
        {
            // A null or empty list does nothing. Codes are applied in list order with
            // ignoringFailure true, so keys that no longer have a setting are skipped without a
            // warning, and a key that appears twice ends up with its last value.
            if ((qList != null) && (qList.Count() > 0))
            {
                foreach (var item in qList)
                {
                    SetParameters( item, true );
                }
            }
        }
        
        public static object GetPropValue( object src, string propertyName )
        {
            // If the property does not exist, GetProperty returns null and the chained call throws
            // NullReferenceException. Callers therefore wrap this in try blocks.
            return src.GetType().GetProperty(propertyName).GetValue(src, null);
        }
        private void SetProperty(object src, string propertyName, object newValue)
        {
            // Sets a public property by name through reflection. InvokeMember throws
            // MissingMethodException when no such property exists.
            src.GetType().InvokeMember(propertyName, BindingFlags.SetProperty, null, src, new object[]{newValue});

        }

        public override List<KeyValuePair<string, string>> GetAllSettingsForDebugging()
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            QS_Class quickSetInfo;

            // Every defined KEY value is tried. Keys with no setting come back null and are
            // skipped quietly, because GetParameters is called with ignoringFailure true.
            foreach (KEY key in Enum.GetValues(typeof(KEY)))
            {
                quickSetInfo = GetParameters(key, true);
                // all QS_class have to have a value defined
                if (quickSetInfo != null)
                {
                    try
                    {
                        Object value = GetPropValue( quickSetInfo, "Value");
                
                        // Primitive and enum values are printed as they are. Anything else,
                        // including a string, is probed first for CurrentValue and then, if that
                        // failed or was null, for Value. Example: for a string both lookups throw
                        // and log a warning, and the string itself is printed.
                        if( (value != null) && (!value.GetType().IsPrimitive) && (!value.GetType().IsEnum) )
                        {
                            var useCurrentValue = false;
                            try
                            { 
                                var tmpValue = GetPropValue( value, "CurrentValue" );
                                if (tmpValue != null)
                                {
                                    value = tmpValue;
                                    useCurrentValue = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                DebugAssertError.AssertException(IssueLevelE.kWarning, ex);
                            }

                            // only do Value if not CurrentValue (same as simulated settings )
                            if (false == useCurrentValue)
                            {
                                try
                                {
                                    var tmpValue = GetPropValue( value, "Value" );
                                    if( tmpValue != null )
                                        value = tmpValue;
                                }
                                catch (Exception ex)
                                {
                                    DebugAssertError.AssertException(IssueLevelE.kWarning, ex );
                                }
                            }
                        }
                        // A null value throws here and the outer catch logs it, so that key is
                        // left out of the list.
                        list.Add( new KeyValuePair<string,string>( key.ToString(), value.ToString() ) );
                    }
                    catch (Exception ex)
                    {
                        DebugAssertError.AssertException(IssueLevelE.kWarning, ex);
                    }
                }

            }

            return list;
        }

        public List<QS_Class> GetCurrentState()
        {
            List<QS_Class> list = new List<QS_Class>();
            QS_Class quickSetInfo;
            Object value;
            foreach (KEY key in Enum.GetValues(typeof(KEY)))
            {
                // A key without a setting returns null and is left out of the snapshot.
                quickSetInfo = GetParameters(key, true);
                if (quickSetInfo != null)
                {
                    value = GetPropValue( quickSetInfo, "Value" );
                    // Only non-primitive, non-enum values that implement ICloneable are replaced
                    // by what Clone() returns before being stored. Primitives and enums arrive as
                    // boxed copies from reflection anyway.
                    if ((value != null) && (!value.GetType().IsPrimitive) && (!(value is Enum)) && (value != null))
                    {
                        ICloneable possibleClone = value as ICloneable;
                        if( possibleClone != null )
                        {
                            var newValue = possibleClone.Clone();
                            if (newValue != null)
                            {
                                SetProperty(quickSetInfo, "Value", newValue);
                            }
                            else
                            {
                                DebugAssertError.Assert0("GetCurrentState, could not clone: " + possibleClone.GetType().ToString() );
                            }
                        }
                    }



                    // The resulting list has the List<QS_Class> shape that PlayBackState accepts.
                    list.Add( quickSetInfo );
                }

            }

            return list;
        }

        /// <summary>
        /// Passes when foundObject has exactly the runtime type of the code's Value, or is any
        /// constructed DataMType&lt;&gt;. Otherwise it asserts and returns false. Example: a
        /// DataMType&lt;bool&gt; checked against a bool Value passes through the second test.
        /// </summary>
        public bool TypeCheck(QuickSetCode<KEY> quickSetCode, object foundObject)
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
    }
    
 
}
