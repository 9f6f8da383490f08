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
    public class XYWindow_Settings : QuickSetBaseClass<QuickSetCode<QS_XYWindowKey>, QS_XYWindowKey>, LoadMyConstructor
    {
        /// <summary>
        /// A enum for the chart line types
        /// </summary>
        public enum ChartLineTypeE
        {
            /// <summary>
            /// Line and Point keep the same values as the zoom window's enum. Keep the numbers
            /// fixed for stored settings.
            /// </summary>
            Line = 0,
            Point = 1,
            Spline = 2,
            StepLine = 3,
        }

        #region data ...on the stack

        private DataMType<ChartLineTypeE> mChartLineTypeE;
        private DataMType<bool> mLinePoints_Enabled;

        /// <summary>
        /// A helper function
        /// </summary>
        public static bool Load()
        {
            // Calling Load runs the static constructor, which registers this class with the
            // factory.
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
            return new XYWindow_Settings();
        }

        /// <summary>
        /// This GUID is used to create this class and should
        /// always return the same GUID ..Never Generate Anew
        /// </summary>
        /// <returns>the unique key for this class type</returns>
        public override GUID_ID.MyGuid GUIDForClass()
        {
            return GUID_ID.Guid_XYWindowSettings;
        }

        /// <summary>
        /// Summary chart settings class set to be set into the factory
        /// </summary>
        static XYWindow_Settings()
        {
            // The prototype is built with the normal constructor, so it holds a filled settings
            // list.
            Factory.Register(new XYWindow_Settings());
            DebugAssertError.LogEvent(EventE.kFactory, IssueLevelE.kMarker, "XY window installed into Factory");
        }

        /// <summary>
        /// Protected constructor of the abstract enhanced structure that allows
        /// us to use position independent paring of the command and the information
        /// Implements all of the low level functions and this is the only code that
        /// you need to change to add new settings variables to this settings class
        /// </summary>
        protected XYWindow_Settings()
            : base(ObjectValueNotUsed) //Since there is no ObjectID the initial value is -99 or a known value that is checked.. Before Memory allocation 
        {
            // These keys carry ZoomWindow_ names but come from QS_XYWindowKey, so they belong to
            // the XY settings list.
            mLinePoints_Enabled = new DataMType<bool>(false, mSettingsList, QS_XYWindowKey.ZoomWindow_PointsOn);
            mChartLineTypeE = new DataMType<ChartLineTypeE>(ChartLineTypeE.Line, mSettingsList,
                                                            QS_XYWindowKey.ZoomWindow_LineType);
        }

        #endregion
    }
}
