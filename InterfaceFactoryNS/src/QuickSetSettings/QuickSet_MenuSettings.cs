/*
 * Holds copy-related menu options as typed, keyed defaults and exposes them through a static
 * accessor. The static constructor registers an empty prototype with Factory, and CreateInstance
 * builds populated instances. Settings asks ObjectFactoryBank for the instance under
 * Guid_MenuSettings. Helper_DelimitersOption then reads and writes a single entry through
 * GetParameters and SetParameters.
 */
namespace InterfaceFactoryNS.QuickSetSettings
{
    using System;

    using SolmeZa;

    using InterfaceFactoryNS.HardWare;

    /// <summary>
    /// The quick set menu settings code class
    /// </summary>
    public class QuickSetMenuSettingsCode : QuickSetCode<QuickSetMenuSettingsKey>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QuickSetMenuSettingsCode"/> class.
        /// </summary>
        /// <param name="command">
        /// The command.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="flags">
        /// The flags.
        /// </param>
        public QuickSetMenuSettingsCode(
            QuickSetMenuSettingsKey command, 
            object value = null, 
            QuickFlags flags = QuickFlags.kQuickNotSetOptionFlag)
            : base(command, value, flags)
        {
        }
    }

    /// <summary>
    /// The qui set settings class.
    /// </summary>
    public class QuickSet_MenuSettings
        :
            QuickSetBaseClass<QuickSetMenuSettingsCode, QuickSetMenuSettingsKey>,
            IMenuSettings,
            IFileManagementBase,
            LoadMyConstructor
    {
        /// <summary>
        /// Empty, but calling it runs the static constructor first, which registers the prototype.
        /// </summary>
        public static void Load()
        {
        }

        public override GUID_ID.MyGuid GUIDForClass()
        {
            return GUID_ID.Guid_MenuSettings;
        }

        /// <summary>
        /// This flag works the opposite way to the stimulator's register flag: false gives the
        /// empty prototype, and true fills in every default below.
        /// </summary>
        protected QuickSet_MenuSettings(bool setupObjects)
            : base(ObjectValueNotUsed)
        {
            if (setupObjects == false)
            {
                return;
            }

            // Add Objects to List
            mSettingsList.Add(new DataMType<Boolean>(true, QuickSetMenuSettingsKey.Copy_CopyTimes));
            mSettingsList.Add(new DataMType<Boolean>(true, QuickSetMenuSettingsKey.Copy_CopyPages));
            mSettingsList.Add(new DataMType<Boolean>(true, QuickSetMenuSettingsKey.Copy_Header));
            mSettingsList.Add(new DataMType<Boolean>(true, QuickSetMenuSettingsKey.Copy_UTC_Time));
            // Unless changed, copied times are written as seconds and fields are separated by
            // tabs.
            mSettingsList.Add(
                new DataMType<TimeTextOption>(TimeTextOption.SecondsTimeE, QuickSetMenuSettingsKey.Copy_CopyTimesOption));
            mSettingsList.Add(
                new DataMType<DelimitersOption>(DelimitersOption.TabE, QuickSetMenuSettingsKey.Copy_Delimiters_Option));
        }

        static QuickSet_MenuSettings()
        {
            Factory.Register(new QuickSet_MenuSettings(false));
            DebugAssertError.LogEvent(
                EventE.WillChange, IssueLevelE.Info, "QuickSet_DisplaySettings installed into Factory");
        }

        public override InterfaceFactoryNS.QuickSetSettings.IQuickSetBaseInterface CreateInstance(
            IQuickSetBaseInterface type, 
            params object[] args)
        {
            // Ignores type and args; each call returns a new fully populated instance.
            return new QuickSet_MenuSettings(true);
        }

        public QuickSetMenuSettingsCode GetParameters(QuickSetMenuSettingsKey command)
        {
            // The new code carries only the key, with a null value and kQuickNotSetOptionFlag, and
            // serves as the probe FindParameters looks up in ReadE mode.
            var code = new QuickSetMenuSettingsCode(command);
            // The as cast gives null when the found entry is not a QuickSetMenuSettingsCode, so a
            // GetENUM chained on the result needs the key to be in the list.
            return
                this.FindParameters(code, QuickSetModeE.ReadE, false) as QuickSetMenuSettingsCode;
        }

        public static QuickSet_MenuSettings Settings
        {
            get
            {
                // Every access goes through the object factory with GUID and ObjectValueNotUsed;
                // whether it returns the same instance each time depends on ObjectFactoryBank.
                return ObjectFactoryBank.CreateInstance(GUID_ID.Guid_MenuSettings, ObjectValueNotUsed) as QuickSet_MenuSettings;
            }
        }

        public static DelimitersOption Helper_DelimitersOption
        {
            get
            {
                // Each get and set goes through Settings, and so through the factory, again.
                return (DelimitersOption)Settings.GetParameters(QuickSetMenuSettingsKey.Copy_Delimiters_Option).GetENUM();
            }

            set
            {
                Settings.SetParameters(QuickSetMenuSettingsKey.Copy_Delimiters_Option, value);
            }
        }
    }
}
