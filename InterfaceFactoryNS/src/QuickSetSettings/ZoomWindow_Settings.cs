using System.Drawing;
using SolmeZa;

namespace InterfaceFactoryNS.QuickSetSettings
{
    /// <summary>
    /// Design to hold all persistent type data in the ZoomWindow
    /// or ScopeWindow. The idea here is to have a single location
    /// where all settings within the resulted windows can be view
    /// using a debug button
    ///
    ///         Settings
    ///         File
    ///              | -- Controls to Delete File
    ///              | -- Controls to Save File
    ///              | -- Controls to Open File
    ///              | -- Controls to Delete all Files
    /// </summary>
    public class ZoomWindow_Settings:QuickSetBaseClass<QuickSetCode<QS_ZoomWindowKey>, QS_ZoomWindowKey>, LoadMyConstructor 
    {
        /// <summary>
        /// The values are fixed so that stored settings keep their meaning. Do not renumber them.
        /// </summary>
        private enum ChartLineTypeE
        {
            Line = 0,
            Point = 1
        }
        #region data ...on the stack

        private DataMType<ChartLineTypeE> mChartLineTypeE;
        private DataMType<bool> mLinePoints_Enabled;
        /// <summary>
        /// A helper function
        /// </summary>
        public static bool Load()
        {
            // Calling Load touches the type, which runs the static constructor and registers the
            // class. The return value carries no meaning.
            return true;  // kick the command so that the constructor is fired
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Used to create a fresh instance of this type
        /// Called different time than the GenericTblWindSettings so that
        /// calling constructor must call this command interface method
        /// </summary>
        /// <param name="type">Should alwaies be defaultInterface</param>
        /// <param name="args">Reserved for later use </param>
        public override IQuickSetBaseInterface CreateInstance(IQuickSetBaseInterface type, params object[] args)
        {
            return new ZoomWindow_Settings();
        }
        /// <summary>
        /// This GUID is used to create this class and should
        /// always return the same GUID ..Never Generate Anew
        /// </summary>
        /// <returns>the unique key for this class type</returns>
        public override GUID_ID.MyGuid GUIDForClass()
        {
            return GUID_ID.Guid_ZoomWindowSettings;

        }

        /// <summary>
        /// Summary chart settings class set to be set into the factory
        /// </summary>
        static ZoomWindow_Settings()
        {
            // Registers a full instance as the prototype. Unlike the scope settings, this
            // prototype also has its settings list filled.
            Factory.Register(new ZoomWindow_Settings());
            DebugAssertError.LogEvent(EventE.kFactory, IssueLevelE.kMarker, "ZoomWindow Settings installed into Factory");
        }

        /// <summary>
        /// Protected constructor of the abstract enhanced structure that allows
        /// us to use position independent paring of the command and the information
        /// Implements all of the low level functions and this is the only code that
        /// you need to change to add new settings variables to this settings class
        /// </summary>
        protected ZoomWindow_Settings()
            : base(ObjectValueNotUsed)    //Since there is no ObjectID the initial value is -99 or a known value that is checked.. Before Memory allocation 
        {
            // The setting keys tie these fields to stored data. Changing a key or its default
            // alters what loaded settings map to.
            mLinePoints_Enabled = new DataMType<bool>(false, mSettingsList, QS_ZoomWindowKey.ZoomWindow_PointsOn);
            mChartLineTypeE = new DataMType<ChartLineTypeE>(ChartLineTypeE.Line, mSettingsList, QS_ZoomWindowKey.ZoomWindow_LineType);

        }
        #endregion
    }
    
}
