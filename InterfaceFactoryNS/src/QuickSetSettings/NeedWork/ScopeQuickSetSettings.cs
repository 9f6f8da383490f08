using InterfaceFactoryNS.CommonTypes;
using SolmeZa;

namespace InterfaceFactoryNS.QuickSetSettings.NeedWork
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
    public class ScopeQuickSetSettings:QuickSetBaseClass<ScopeSettings_QuickCode,ScopeSettings_QuickSetKey>, LoadMyConstructor, IScopeQuickSetSettings, HardWare.IFileManagementBase
    {

        private readonly DataMType<OverLayMode> mOverLayMode;
        private readonly DataMType<bool> mSubtractionPageEnabled;
        private readonly DataMType<int> mSubtractionPageValue;
        private readonly DataMType<int> mDefaultNumberOfSamplesToBeRecorded;
        private readonly DataMType<short> mMarkerChannel;
        private readonly DataMType<int> mMarkerSample;
        private readonly DataMType<bool> mAverageEnabled;
        private readonly DataMType<ECorderSpeed> mDefaultSpeed;

        #region call back setting interface

        /// <summary>
        /// A place where the call back strings can be held
        /// We can not use the events as we need to have more
        /// than one line pointing to the file listener .. listener
        /// </summary>
        public ScopeQuickSetSettingsCallBack ScopeQuickSetSettingsCallBackDelegate { protected get; set; }

        #endregion

        #region Overrides of QuickSetBaseClass<ScopeQuickSetEnum>

        /// <summary>
        /// This GUID is used to create this class and should
        /// always return the same GUID ..Never Generate Anew
        /// </summary>
        /// <returns>the unique key for this class type</returns>
        public override GUID_ID.MyGuid GUIDForClass()
        {
            return GUID_ID.Guid_ScopeSettings;
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Called to load and setup the class prior to user interaction
        /// </summary>
        public static void Load()
        {
        }

        /// <summary>
        /// Summary chart setting class call from the static constructor of this type. It must be there
        /// </summary>
        static ScopeQuickSetSettings()
        {
            // The static constructor registers a prototype built with false, so its DataMType
            // fields stay null and it never adds entries to the settings list. Only instances made
            // through CreateInstance carry real settings.
            Factory.Register(new ScopeQuickSetSettings(false)); //Note that we are using the alternative constructor taking the bool
            DebugAssertError.LogEvent(EventE.kFactory, IssueLevelE.kMarker, "ScopeQuickSetSettings installed into Factory");
        }

        /// <summary>
        /// A static helper function that retrieves the settings object
        /// </summary>
        public static ScopeQuickSetSettings Settings
        {
            // Every access goes through the factory bank with the same key and ObjectValueNotUsed,
            // so each helper call looks the settings object up again rather than caching it.
            get {return ObjectFactoryBank.CreateInstance(GUID_ID.Guid_ScopeSettings, ObjectValueNotUsed) as ScopeQuickSetSettings;}
        }

        /// <summary>
        /// Simple instance creator returns a created instance of this class
        /// </summary>
        /// <param name="type">Should alwaies be defaultInterface</param>
        /// <param name="args">Reserved for later use </param>
        public override IQuickSetBaseInterface CreateInstance(IQuickSetBaseInterface type, params object[] args)
        {
            // Factory-made instances pass true so that all settings fields are built and added to
            // mSettingsList.
            return new ScopeQuickSetSettings(true);  // alternative constructor
        }

        /// <summary>
        /// A simple function that allows the call back interface
        /// to be set always a delegates function call back.
        /// You need to create a class interface with the correct dell interface and
        /// and set the callBack
        /// </summary>
        /// <param name="callBack">the delegate function</param>
        public void SetSetSettingsCallBack(ScopeQuickSetSettingsCallBack callBack)
        {
            ScopeQuickSetSettingsCallBackDelegate = callBack;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Protected constructor of the abstract enhanced structure that allows
        /// us to use position independent paring of the command and the information
        /// Implements all of the low level functions and this is the only code that
        /// you need to change to add new settings variables to this settings class
        /// </summary>
        /// <param name="setupObjects"> true completely setups the object</param>
        protected ScopeQuickSetSettings( bool setupObjects ) : base(ObjectValueNotUsed)
        {
            // The prototype leaves here, so every field below is null on it; none of its members
            // that touch those fields may be called.
            if (!setupObjects)
                return;

            mOverLayMode = new DataMType<OverLayMode>(OverLayMode.OverLayOff, mSettingsList, ScopeSettings_QuickSetKey.OverLayMode);
            mSubtractionPageEnabled = new DataMType<bool>(false, mSettingsList, ScopeSettings_QuickSetKey.SubtractionPageEnabled);
            // Starts as the unset record index, and SubtractionPageEnabled starts false to match
            // it.
            mSubtractionPageValue = new DataMType<int>(RecordIndex.UnSetRecord.Value, mSettingsList, ScopeSettings_QuickSetKey.SubtractionPageValue);
            mDefaultNumberOfSamplesToBeRecorded = new DataMType<int>(ApplicationDefaults.GlobalDefaultNumberOfSamplesToBeRecordedForSettings, mSettingsList, ScopeSettings_QuickSetKey.DefaultNumberOfSamplesToBeRecorded);
            // A channel of -1 and a sample of -1 mean no marker. ChannelMarkerInfo treats any
            // negative value as off.
            mMarkerChannel = new DataMType<short>(-1, mSettingsList, ScopeSettings_QuickSetKey.MarkerVChannel);
            mMarkerSample = new DataMType<int>(-1, mSettingsList, ScopeSettings_QuickSetKey.MarkerSample);
            mAverageEnabled = new DataMType<bool>(false, mSettingsList, ScopeSettings_QuickSetKey.AverageEnabled);
            mDefaultSpeed = new DataMType<ECorderSpeed>(new ECorderSpeed(ApplicationDefaults.GlobalDefaultSamplingSpeedIndex), mSettingsList, ScopeSettings_QuickSetKey.DefaultSpeed); // Full Speed
        }

        #endregion

        #region Settings Interface

        /// <summary>
        /// A simple interface to pull data from the settings object
        /// </summary>
        /// <param name="command">pick a command to parse with no other information</param>
        /// <remarks>Note that this interface requires no next.. you are copying the data out to a random access place</remarks>
        public ScopeSettings_QuickCode GetParameters(ScopeSettings_QuickSetKey command)
        {
            // A read carries a null value. FindParameters fills it in, or leaves it null for an
            // unknown key.
            var ans = new ScopeSettings_QuickCode(command, null, QuickFlags.kQuickNotSetOptionFlag);
            return FindParameters(ans, QuickSetModeE.ReadE, false);   //This is also virtual and will be redifined
        }

        public void SetParameters(ScopeSettings_QuickCode quickSetCode)
        {
            FindParameters(quickSetCode, QuickSetModeE.SetE, false); //This is also virtual and will be redifined
        }

        /// <summary>
        /// A simple interface to preset a settings opject with the desired settings
        /// </summary>
        /// <remarks>Note that this command and a set command are the same but there will be more info in the set that could make an erroor</remarks>
        public void SetParameters(RecordIndex recordIndex, ScopeSettings_QuickSetKey command, object item, QuickFlags quickFlags = QuickFlags.kQuickNotSetOptionFlag)
        {
            var ans = new ScopeSettings_QuickCode(recordIndex, command, item, quickFlags);
            FindParameters(ans, QuickSetModeE.SetE, false); //This is also virtual and will be redifined
        }

        
        /// <summary>
        /// Again a simple read out
        /// </summary>
        public ScopeSettings_QuickCode GetParameters(RecordIndex recordIndex,ScopeSettings_QuickSetKey command)
        {
            var ans = new ScopeSettings_QuickCode(recordIndex, command, null, QuickFlags.kQuickNotSetOptionFlag);
            return FindParameters(ans, QuickSetModeE.ReadE, false);   //This is also virtual and will be redifined
        }
        #endregion

        #region Initialization of the Base Class requirements

        /// <summary>
        /// This place allows you to store the incoming data of various types in to the settings class
        /// because this class does not own the data being stored. We have to use the strict
        /// checking variables and the storage_ and recovery_ variables
        /// 
        /// The caller can request a READ_E or a SET_E event to get and set the data and you need
        /// to has a switch statement based on the setting value of quickSetCode.command
        /// </summary>
        /// <param name="quickSetCode">the expanded struct that contains all the information you need</param>
        /// <param name="mode">READ_E or SET_E </param>
        /// <param name="ignoringFailure">defaulted to false, allows get commands to ignore bad internal findings</param>
        /// <returns>the quick set structurre with its value filled in</returns>
        protected override ScopeSettings_QuickCode FindParameters(ScopeSettings_QuickCode quickSetCode, QuickSetModeE mode, bool ignoringFailure=false)
        {
            //Now start applying the information to the struct. We have to use the internals so that they are not forced to delete memory etc..
            var processed = false;      // local determines to send events to the UI to update components
            // Only the first three keys are handled here. The others go to the base class, and the
            // redraw notice below is skipped for them.
            switch (quickSetCode.Command)
            {
                case ScopeSettings_QuickSetKey.OverLayMode:       //DataMType<OverLayMode>
                    if (mode == QuickSetModeE.ReadE)
                        quickSetCode.Value = mOverLayMode;         //This does a copy internally
                    else
                        if (TypeCheck(quickSetCode, mOverLayMode))
                            if (mOverLayMode.GetEnum() != quickSetCode.GetENUM())
                            {
                                mOverLayMode.SetValue((OverLayMode)quickSetCode.Value);
                                processed = true;
                            }
                    break;

                case ScopeSettings_QuickSetKey.SubtractionPageEnabled:
                    if (mode == QuickSetModeE.ReadE)
                        quickSetCode.Value = mSubtractionPageEnabled;       //This does a copy internally
                    else
                        if (TypeCheck(quickSetCode, mSubtractionPageEnabled))
                            if (mSubtractionPageEnabled.GetBoolean() != quickSetCode.GetBool())
                            {
                                mSubtractionPageEnabled.SetValue(quickSetCode.GetBool());
                                processed = true;
                            }
                    break;

                case ScopeSettings_QuickSetKey.SubtractionPageValue:
                    if (mode == QuickSetModeE.ReadE)
                        quickSetCode.Value = new RecordIndex(mSubtractionPageValue);       //This does a copy internally
                    else
                        if (TypeCheck(quickSetCode, mSubtractionPageValue))
                            if (new RecordIndex(mSubtractionPageValue.GetInt32()) != quickSetCode.GetRecordIndex())
                            {
                                // Setting a page index also sets SubtractionPageEnabled: on when
                                // the index is 0 or more, off when it is negative. That nested set
                                // uses the no-UI flag, so only this outer call can send a redraw.
                                mSubtractionPageValue.SetValue(quickSetCode.GetRecordIndex().Value);
                                //other call enables this variable
                                var scopeSettings = ObjectFactoryBank.CreateInstance(GUID_ID.Guid_ScopeSettings, ObjectValueNotUsed) as IScopeQuickSetSettings;
                                scopeSettings.SetParameters(ScopeSettings_QuickSetKey.SubtractionPageEnabled, mSubtractionPageValue.GetInt32() >= 0, QuickFlags.KOptimization_NoUI_Update );
                                processed = true;
                            }
                    break;

                case ScopeSettings_QuickSetKey.DefaultNumberOfSamplesToBeRecorded:
                case ScopeSettings_QuickSetKey.MarkerVChannel:
                case ScopeSettings_QuickSetKey.MarkerSample:
                case ScopeSettings_QuickSetKey.AverageEnabled:
                case ScopeSettings_QuickSetKey.DefaultSpeed:
                    // These keys return straight away and never reach the GraphInvalid broadcast
                    // below.
                    return base.FindParameters(quickSetCode, mode, ignoringFailure);

                default:
                    //Then we have a problem
                    if (!ignoringFailure)
                        DebugAssertError.Assert0EventMessage(EventE.kUnhandledF, IssueLevelE.kError, "DisplaySettings::FindParameters tried to set/get a unknown type:" + quickSetCode.Command);
                    // A null value tells the caller that the key was not found. With
                    // ignoringFailure set, this happens without any log.
                    quickSetCode.Value = null; //Indicates error in finding the parameter. Or a simple ignore
                    break;
            }

            //Now broadcast to the UI that the graph needs redrawing
            if ( mode == QuickSetModeE.SetE && quickSetCode.Flag != QuickFlags.KOptimization_NoUI_Update)
            {
                // A redraw notice goes to everyone only on a real change, and never when the
                // caller passed KOptimization_NoUI_Update.
                if (processed)
                {

                    var m = new EventMessageV2(ClassId.ManagementLayerE, ClassId.EveryOneE, RalvivoThreadsV2.MainThread, MessageId.GraphInvalidE);
                    NotificationCenterV2.GetNc().RegisterEvent(m);
                }
            }
            return quickSetCode;
        }
        #endregion

        #region Helper functions

        #region Variable Setters/Getters

        /// <summary>
        /// returns the default Number of samples to be recorded
        /// </summary>
        public static int Helper_DefaultNumberOfSamplesToBeRecorded
        {
            // Each get and set goes through the factory lookup. The set uses the two-argument
            // SetParameters from the interface.
            get { return Settings.GetParameters(ScopeSettings_QuickSetKey.DefaultNumberOfSamplesToBeRecorded).GetInt32();}
            set { Settings.SetParameters(ScopeSettings_QuickSetKey.DefaultNumberOfSamplesToBeRecorded, value); }
        }
        public static bool Helper_AverageEnabled
        {
            get { return Settings.GetParameters(ScopeSettings_QuickSetKey.AverageEnabled).GetBool(); }
            set { Settings.SetParameters(ScopeSettings_QuickSetKey.AverageEnabled, value); }
        }
        public static ECorderSpeed Helper_DefaultSpeed
        {
            get { return Settings.GetParameters(ScopeSettings_QuickSetKey.DefaultSpeed).GetChannelSpeed(); }
            set { Settings.SetParameters(ScopeSettings_QuickSetKey.DefaultSpeed, value); }
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// A helper class to enable us to determine which of the channels
    /// are enabled for marker and it creates the information that a
    /// window can draw out the marker with... Must have a set to back it up
    /// </summary>
    public class ChannelMarkerInfo
    {
        public int MarkerSample { get; private set; }
        public bool MarkerEnabled { get; private set; }
        public VirtualChannelIndex VChannel { get; private set; }

        public ChannelMarkerInfo()
        {
            // The default state has no channel, no marker and sample -1.
            VChannel = VirtualChannelIndex.UnSetChannel;
            MarkerEnabled = false;
            MarkerSample = -1;
        }

        /// <summary>
        /// A method to get the information from the current settings
        /// Given an input of a voltage channel we create this object
        /// </summary>
        public ChannelMarkerInfo(VirtualChannelIndex currentChannel) : this()
        {
            // An unset channel keeps the defaults from the parameterless constructor, VChannel
            // included.
            if (currentChannel == VirtualChannelIndex.UnSetChannel)
                return; //in this case we do not return info
            
            //Get the managment objecct
            var scopeSettings = ObjectFactoryBank.CreateInstance(GUID_ID.Guid_ScopeSettings, GUID_ID.ObjectValueNotUsed) as IScopeQuickSetSettings;

            //Now get the data into the object
            var ch = scopeSettings.GetParameters(ScopeSettings_QuickSetKey.MarkerVChannel).GetInt16();
            // The stored marker counts only if it is on this channel and non-negative. For
            // example, if the stored channel is 2, then for channel 3 MarkerSample is -1.
            if (ch == currentChannel.Value && ch >= 0)
                MarkerSample = scopeSettings.GetParameters(ScopeSettings_QuickSetKey.MarkerSample).GetInt32();
            else
                MarkerSample = -1;

            //Now create this settings object
            VChannel = currentChannel;
            // An enabled marker needs both a matching channel and a sample of 0 or more.
            MarkerEnabled = (ch == currentChannel.Value && MarkerSample >= 0);
        }
        /// <summary>
        /// A quick helper instance Retrieves marker information from the settings class and create this struct object
        /// </summary>
        public static ChannelMarkerInfo GetChannelMarkerInfo
        {
            get
            {
                var scopeSettings = ObjectFactoryBank.CreateInstance(GUID_ID.Guid_ScopeSettings, GUID_ID.ObjectValueNotUsed) as IScopeQuickSetSettings;
                // This builds the info for whichever channel holds the marker now. If none is set,
                // it passes -1, which gives disabled info when -1 is the UnSetChannel value.
                return new ChannelMarkerInfo(new VirtualChannelIndex(scopeSettings.GetParameters(ScopeSettings_QuickSetKey.MarkerVChannel).GetInt16()));
            }
        }

        /// <summary>
        /// Disables all markers
        /// </summary>
         public static void SetMarker()
        {
            // Moving the marker to the unset channel with sample -1 clears it. The old channel
            // still gets a MarkerMoved notice.
            SetMarker(VirtualChannelIndex.UnSetChannel, -1);
        }
        /// <summary>
        /// This method needs to register events..
        /// </summary>
        /// <param name="currentChannel">the number of the voltage channel that is being moved</param>
        /// <param name="markerSample">the sample number within the channel</param>
        public static void SetMarker(VirtualChannelIndex currentChannel, int markerSample)
        {
            var scopeSettings = ObjectFactoryBank.CreateInstance(GUID_ID.Guid_ScopeSettings, GUID_ID.ObjectValueNotUsed) as IScopeQuickSetSettings;

            //Note we don't take limit inputs  We need the presvious state, so read it before we set it.
            var oldCh = scopeSettings.GetParameters(ScopeSettings_QuickSetKey.MarkerVChannel).GetInt16();
            // The old values must be read before the sets below, because they decide which
            // channels get notices.
            var oldMarkerSample = scopeSettings.GetParameters(ScopeSettings_QuickSetKey.MarkerSample).GetInt32();
     
            //If there is no change then nothing to do
            if (oldCh == currentChannel.Value && markerSample == oldMarkerSample)
                return; //nothing to do

            //Change the channel pointer in setting
            scopeSettings.SetParameters(ScopeSettings_QuickSetKey.MarkerVChannel, currentChannel.Value);
            // These two sets go through the normal path with no flags, so each change can also
            // raise a GraphInvalid redraw.
            scopeSettings.SetParameters(ScopeSettings_QuickSetKey.MarkerSample, markerSample);


            //fire notification that the marker has moved
            //this should force the Graphics to redraw
            //We are then responcible for doing this

            //Send the message to the old channel if one is given
            if (VirtualChannelIndex.UnSetChannel.Value != oldCh && oldCh != currentChannel.Value)
            {
                var vc = new RecordVChannelIndex(RecordIndex.UnSetRecord, new VirtualChannelIndex(oldCh), RecordVChannelIndex.ReadWrite);
                var requestMessage = new EventMessageV2(ClassId.ManagementLayerE, ClassId.ManagementLayerE, RalvivoThreadsV2.MainThread, MessageId.MarkerMovedE, PayLoadType.RecordChannel, vc);
                NotificationCenterV2.GetNc().RegisterEvent(requestMessage);
            }


            //Then the new Channel if any was given
            if (currentChannel.Value >= 0)
            {
                var vc = new RecordVChannelIndex(RecordIndex.UnSetRecord, currentChannel, RecordVChannelIndex.ReadWrite);
                var requestMessage = new EventMessageV2(ClassId.ManagementLayerE, ClassId.ManagementLayerE, RalvivoThreadsV2.MainThread, MessageId.MarkerMovedE, PayLoadType.RecordChannel, vc);
                NotificationCenterV2.GetNc().RegisterEvent(requestMessage);
            }
        }
    }

}
