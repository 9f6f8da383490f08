using System;
using SolmeZa;
using InterfaceFactoryNS.CommonTypes;

namespace InterfaceFactoryNS.QuickSetSettings
	{
	/// <summary>
	/// Command code for trigger settings, keyed by QSTriggerSettingsKey.
	/// </summary>
	public class QuickSetTriggerSettingsCode<KEY> : QuickSetCode<KEY>
		{
		public QuickSetTriggerSettingsCode(KEY command, object value = null, QuickFlags flags = QuickFlags.kQuickNotSetOptionFlag)
			: base(command, value, flags)
			{
			}
		}
	internal	class	TriggerLimits
        {
        };

	//
	public class Trigger_Settings : QuickSetBaseClass<QuickSetTriggerSettingsCode<QSTriggerSettingsKey>, QSTriggerSettingsKey>,
	LoadMyConstructor
		{

		public enum TriggerMode_RangeType
			{ //	Values from range.TriggerMode in original code
			ExternalTrigger = 0,
			InternalTrigger = 1,					// internal timer
			UserEvent = 2,
			TriggerModeDigital_KModeE = 4, // digital-trigger sampling
			ChannelTrigger = 3  //                        The user can select no specific trigger mode. Any trigger event is
			};						//                        possible and the scope will react dependent on the trigger mode selected.

		//
		public enum SamplingMode
			{	// used to be in enum element.samplingmode - sequence doesn't match trigger setting
			Single = 0,
			Repetitve = 1,
			Multiple = 2,
			Average = 3,
			Superimpose = 4,
			};
		//
		public enum TriggerStart
			{	// used to be in enum TriggerStartMode - sequence doesn't match trigger setting
			AtEvent = 0,
			PostTrigger = 1,
			PredicateTrigger = 2
			}
		//
		public enum TriggerEnd
			{
			User = 0,
			FixedDuration = 1,
			EndofTrigger = 2 
			}

		public enum TriggerSlope
			{
			SlopeUp = 0,
			SlopDown = 1
			}

		public enum TriggerMode
			{
			Normal = 0,
			Contact,
			}

		//	* Note: the order of the following data members has been changed to match those in the save/restore file restriction
		//
		// hack for dealing with transalation from scpi commands to property semantics
		// making GetSettings wrapper public
		public static Trigger_Settings Settings
			{
			// Returns the instance held by the object factory for this class.
			get { return ObjectFactoryBank.CreateInstance(GUID_ID.Guid_TriggerSettings, ObjectValueNotUsed) as Trigger_Settings; }
			}
		// THIS MEANS THAT THIS STATIC VARIABLE s ONLY INITIALIZED OR SOMETHING ACCESSED ON THE CLASS or MyCustomStaticBase is accessed directly NOT THE factory registry
		// Register this instance with the ObjectFactory
		public static bool Load()
			{ return true; }

		public override GUID_ID.MyGuid GUIDForClass()
			{
			return GUID_ID.Guid_TriggerSettings;
			}

			//
		static Trigger_Settings()
			{
			// The registered prototype is built with register true and so holds no settings; real
			// instances come from CreateInstance.
			Factory.Register(new Trigger_Settings(true));
			DebugAssertError.LogEvent(EventE.StaticConstructors, IssueLevelE.Milestone, "OutPut_StimularSettings installed into Factory");
			}
		//
		// Note: I can't tell why this is done this way.  What is being creategd by calling the derived class to create another
		// derived class?  We are a leaf class so we can't be creating any class of our form - can we?
		//
		public override IQuickSetBaseInterface CreateInstance(IQuickSetBaseInterface type, params object[] args)
			{
			return new Trigger_Settings(false);
			}
		//
		//
		protected Trigger_Settings(bool register = false) : base(ObjectValueNotUsed)
			{
			// Prototype instances stop here with an empty settings list.
			if (register == true)
				{
				return;
				}
			// note does order of initializtion matter - spot check had been out of sunc for handling 
			mSettingsList.Add( new DataMType< TriggerMode_RangeType >(TriggerMode_RangeType.UserEvent, QSTriggerSettingsKey.TriggerMode ) );

			mSettingsList.Add(new DataMType<Int16>( 0, QSTriggerSettingsKey.TriggerChannelMode) );
			mSettingsList.Add( new DataMType<float>(0, QSTriggerSettingsKey.TriggerChannelThreshold) );
			mSettingsList.Add( new DataMType<TriggerSlope>(TriggerSlope.SlopeUp, QSTriggerSettingsKey.Trigger_Slope));
			mSettingsList.Add(new DataMType<TriggerMode>(TriggerMode.Contact, QSTriggerSettingsKey.ExternalContactMode ) );

			mSettingsList.Add(new DataMType<TimeSpan>(new TimeSpan(0,0,0), QSTriggerSettingsKey.Time_InternalTimer) );	//Internal timer

			mSettingsList.Add(new DataMType<TriggerStart>(TriggerStart.AtEvent, QSTriggerSettingsKey.TriggerMode_Start));
			mSettingsList.Add(new DataMType<TimeSpan>( new TimeSpan(0, 0, 0), QSTriggerSettingsKey.Time_Start));

			mSettingsList.Add(new DataMType<TriggerEnd>( TriggerEnd.User, QSTriggerSettingsKey.TriggerMode_End));
			mSettingsList.Add(new DataMType<TimeSpan>( new TimeSpan(0, 0, 0), QSTriggerSettingsKey.Time_End));
			mSettingsList.Add(new DataMType<short>(0, QSTriggerSettingsKey.Stop_Cycling));

			// -1 is the default and means no marker channel.
			mSettingsList.Add(new DataMType<Int16>(-1, QSTriggerSettingsKey.TriggerMarkerChannel)); //-1= not used, 0= A1, 1= A2, 2=B1, 3= B2

			mSettingsList.Add(new DataMType<SamplingMode>(SamplingMode.Single, QSTriggerSettingsKey.SamplingMode));
			// The comment gives 2 to 20 for the sweep count, but nothing here enforces it.
			mSettingsList.Add(new DataMType<short>(2,	QSTriggerSettingsKey.SamplingSweepRuns ));// Number of sweeps to superimpose (2..20
			mSettingsList.Add(new DataMType<float>( 100, QSTriggerSettingsKey.SamplingDelayMilSecondsBetweenSweeps )); // Delay time in milliseconds
			//
			}
		//
		// need a cleaner way to do this common init elements - we control all thie data member
		// the others we deal with in the subbbclass
		public void Reset()
			{
			// Returns every setting to its default; the dirty flags are not touched.
			foreach (IDataMType setting in mSettingsList)
				{
				setting.Reset();
				}
			}

		#region Helper_Functions
		public static TriggerMode_RangeType Helper_TriggerMode
			{
			get
				{
				// Enum-typed settings are read back as their integer value and cast to the enum.
				return (TriggerMode_RangeType)Settings.GetParameters(QSTriggerSettingsKey.TriggerMode).GetENUM();
				}
			set
				{
				Settings.SetParameters(QSTriggerSettingsKey.TriggerMode, value);
				}
			}
		public static Trigger_Settings.SamplingMode Helper_SamplingMode
			{
			get
				{
				return (SamplingMode)Settings.GetParameters(QSTriggerSettingsKey.SamplingMode).GetENUM();
				}
			set
				{
				Settings.SetParameters(QSTriggerSettingsKey.SamplingMode, value);
				}
			}
		public static Int16 Helper_SamplingSweepRuns
			{
			get
				{
				return Settings.GetParameters(QSTriggerSettingsKey.SamplingSweepRuns).GetInt16();
				}
			set
				{
				Settings.SetParameters(QSTriggerSettingsKey.SamplingSweepRuns, value);
				}
			}
		public static float Helper_SamplingDelaymilSecondsBetweenSweeps
			{
			get
				{
				return Settings.GetParameters(QSTriggerSettingsKey.SamplingDelayMilSecondsBetweenSweeps).GetFloat32();
				}
			set
				{
				Settings.SetParameters(QSTriggerSettingsKey.SamplingDelayMilSecondsBetweenSweeps, value);
				}
			}
		public static TriggerSlope Helper_TriggerSlope
			{
			get
				{
				return (TriggerSlope)Settings.GetParameters(QSTriggerSettingsKey.Trigger_Slope).GetENUM();
				}
			set
				{
				Settings.SetParameters(QSTriggerSettingsKey.Trigger_Slope, value);
				}
			}
		public static TriggerMode Helper_TriggerContractMode
			{
			get
				{
				return (TriggerMode)Settings.GetParameters(QSTriggerSettingsKey.ExternalContactMode).GetENUM();
				}
			set
				{
				Settings.SetParameters(QSTriggerSettingsKey.ExternalContactMode, value);
				}
			}

		public static short Helper_TriggerMarkerChannel
			{
			get
				{
				return Settings.GetParameters(QSTriggerSettingsKey.TriggerMarkerChannel).GetInt16();
				}
			set
				{
				Settings.SetParameters(QSTriggerSettingsKey.TriggerMarkerChannel, value);
				}
			}

		public static TriggerStart Helper_TriggerMode_Start
			{
			get
				{
				return (TriggerStart)Settings.GetParameters(QSTriggerSettingsKey.TriggerMode_Start).GetENUM();
				}
			set
				{
				Settings.SetParameters(QSTriggerSettingsKey.TriggerMode_Start, value);
				}
			}
		#endregion
		}
	}
