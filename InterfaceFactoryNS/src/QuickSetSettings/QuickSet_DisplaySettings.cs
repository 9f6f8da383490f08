/*
 * Defines the display settings as a quick-set object with seventeen keyed defaults covering time
 * format, graticule, comments, chart scroll mode, the waveform cursor line and the overlay line. A
 * static constructor registers an empty prototype with Factory, and CreateInstance on that
 * prototype builds the fully populated object. The static Settings property fetches an instance
 * through ObjectFactoryBank by the display-settings GUID. The Helper_ properties read and write
 * single keys through that instance, using QuickSetCode's implicit bool conversion or GetENUM to
 * turn the returned code into a bool or a color.
 */
using System;
using InterfaceFactoryNS.CommonTypes;
using static InterfaceFactoryNS.CommonTypes.DataTimes;
using SolmeZa;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;

using ApplicationGlobals = InterfaceFactoryNS.ApplicationGlobals;

namespace InterfaceFactoryNS.QuickSetSettings
{
    public class QuickSet_DisplaySettings : QuickSetBaseClass<QuickSetDisplaySettingsCode, QuickSetDisplaySettingsKey>, IDisplaySettings, SolmeZa.LoadMyConstructor
    {
        /// <summary>
        /// Has no body. Calling any static member, such as this one, runs the static constructor
        /// first if it has not yet run, so the class gets registered.
        /// </summary>
        public static void Load()
        {
        }



        public override GUID_ID.MyGuid GUIDForClass()
        {
            return GUID_ID.Guid_DisplaySettings;
        }

        static QuickSet_DisplaySettings() 
        {
            // The prototype is built with setupObjects false and so has an empty settings list.
            // Only instances made by CreateInstance hold the defaults.
            Factory.Register( new QuickSet_DisplaySettings( false ) );

            DebugAssertError.LogEvent(EventE.kNoLogEvent, IssueLevelE.kEngineering, "QuickSet_DisplaySettings installed into Factory");
        }

        /// <summary>
        /// Each access goes through ObjectFactoryBank.CreateInstance. The as-cast yields null if
        /// the bank returns an object of another type.
        /// </summary>
        public static QuickSet_DisplaySettings Settings { get { return ObjectFactoryBank.CreateInstance(GUID_ID.Guid_DisplaySettings, ObjectValueNotUsed ) as QuickSet_DisplaySettings; } }

        protected QuickSet_DisplaySettings( bool setupObjects ):base(ObjectValueNotUsed)
        {

            // Leaving the list empty is what gives the registered prototype no settings.
            if (setupObjects == false)
            {
                return;
            }

            // Each entry pairs a default value with its key. FindParameters and ReadWriteSettings
            // match on that key, and this order is the order settings are written to file. Only
            // the first entry with a given key is ever used.
            mSettingsList.Add(new DataMType<TimeFormat>(TimeFormat.FromStartOfBlockE, QuickSetDisplaySettingsKey.Time_Format));
            mSettingsList.Add(new DataMType<ApplicationGlobals.ColorListE>(ApplicationGlobals.ColorListE.LightBlue, QuickSetDisplaySettingsKey.Graticule_Color));
            mSettingsList.Add(new DataMType<bool>(false, QuickSetDisplaySettingsKey.Time_AlwaysSeconds));
            mSettingsList.Add(new DataMType<bool>(true, QuickSetDisplaySettingsKey.Time_DisplayDate));
            mSettingsList.Add(new DataMType<bool>(false, QuickSetDisplaySettingsKey.Time_DisplayDateUTCE));
            mSettingsList.Add(new DataMType<bool>(true, QuickSetDisplaySettingsKey.Graticule_Show));
            mSettingsList.Add(new DataMType<bool>(true, QuickSetDisplaySettingsKey.Graticule_LineGraticule));
            mSettingsList.Add(new DataMType<bool>(true, QuickSetDisplaySettingsKey.General_LinesBetweenBlocks));
            mSettingsList.Add(new DataMType<bool>(true, QuickSetDisplaySettingsKey.General_ShowComments));
            mSettingsList.Add(new DataMType<bool>(true, QuickSetDisplaySettingsKey.General_ShowComments_Line));
            mSettingsList.Add(new DataMType<bool>(true, QuickSetDisplaySettingsKey.General_ShowComments_Labels));
            mSettingsList.Add(new DataMType<ChartSampleE>( ChartSampleE.ScopeMode, QuickSetDisplaySettingsKey.Sampling_ChartScrollMode));
            mSettingsList.Add(new DataMType<bool>(true, QuickSetDisplaySettingsKey.WaveformCursorLine_Enable));
            mSettingsList.Add(new DataMType<ApplicationGlobals.ColorListE>(ApplicationGlobals.ColorListE.Black, QuickSetDisplaySettingsKey.WaveformCursorLine_Color));
            mSettingsList.Add(new DataMType<ApplicationGlobals.MyChartDashStyle>( ApplicationGlobals.MyChartDashStyle.Dot, QuickSetDisplaySettingsKey.WaveformCursorLine_Style));
            mSettingsList.Add(new DataMType<ApplicationGlobals.ColorListE>(ApplicationGlobals.ColorListE.DarkOrange, QuickSetDisplaySettingsKey.Overlay_Line_Color));
            mSettingsList.Add(new DataMType<ApplicationGlobals.MyChartDashStyle>(ApplicationGlobals.MyChartDashStyle.Solid, QuickSetDisplaySettingsKey.Overlay_Line_Style));

        }
        /// <summary>
        /// Ignores type and args and always builds a fully populated instance.
        /// </summary>
        public override IQuickSetBaseInterface CreateInstance( IQuickSetBaseInterface type, params object[] args)
        {
            return new QuickSet_DisplaySettings(true);
        }

        /// <summary>
        /// Warnings for unknown keys stay on here, and the returned code is discarded.
        /// </summary>
        public void SetParameters(QuickSetDisplaySettingsCode quickSetCode)
        {
            FindParameters(quickSetCode, QuickSetModeE.SetE);
        }

        // helper
        public QuickSetDisplaySettingsCode GetParameters(QuickSetDisplaySettingsKey command)
        {
            // Built with the constructor rather than Activator. Value starts as null and carries a
            // result only if the matching setting fills it in ReadE mode.
            QuickSetDisplaySettingsCode code = new QuickSetDisplaySettingsCode(command, null, QuickFlags.kQuickNotSetOptionFlag);
            return FindParameters(code, QuickSetModeE.ReadE);
        }

        #region Helpers

        public static bool Helper_ShowComments
        {
            get
            {
                // The (bool) cast runs QuickSetCode's implicit bool operator, which asks a
                // DataMType value for GetBoolean.
                return (bool)Settings.GetParameters(QuickSetDisplaySettingsKey.General_ShowComments);
            }
            set
            {
                // The boxed bool goes through the base SetParameters(KEY, object, flag), which
                // wraps it in a new QuickSetDisplaySettingsCode via Activator and applies it in
                // SetE mode.
                Settings.SetParameters(QuickSetDisplaySettingsKey.General_ShowComments, value);
            }

        }

        public static bool Helper_ShowComments_Line
        {
            get
            {
                return (bool)Settings.GetParameters(QuickSetDisplaySettingsKey.General_ShowComments_Line);
            }
            set
            {
                Settings.SetParameters(QuickSetDisplaySettingsKey.General_ShowComments_Line, value);
            }
        }

        public static bool Helper_ShowComments_Labels
        {
            get
            {
                return (bool)Settings.GetParameters(QuickSetDisplaySettingsKey.General_ShowComments_Labels);
            }
            set
            {
                Settings.SetParameters(QuickSetDisplaySettingsKey.General_ShowComments_Labels, value);
            }
        }

        public static ApplicationGlobals.ColorListE Helper_WaveformCursorLine_Color
        {
            get
            {
                // GetENUM returns the stored color as an int, which is cast back to ColorListE.
                return (ApplicationGlobals.ColorListE)Settings.GetParameters(QuickSetDisplaySettingsKey.WaveformCursorLine_Color).GetENUM();
            }
            set
            {
                // The color is passed as a boxed enum, just as the bool helpers pass a boxed bool.
                Settings.SetParameters(QuickSetDisplaySettingsKey.WaveformCursorLine_Color, value);
            }
        }

        public static ApplicationGlobals.ColorListE Helper_Graticule_Color
        {
            get
            {
                // Reads the color the same way as Helper_WaveformCursorLine_Color, through GetENUM
                // and a cast back to ColorListE.
                return (ApplicationGlobals.ColorListE)Settings.GetParameters(QuickSetDisplaySettingsKey.Graticule_Color).GetENUM();
            }
            set
            {
                Settings.SetParameters(QuickSetDisplaySettingsKey.Graticule_Color, value);
            }
       }
        #endregion
    }
}
