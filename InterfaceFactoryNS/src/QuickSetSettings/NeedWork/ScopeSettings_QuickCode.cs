using InterfaceFactoryNS.CommonTypes;

namespace InterfaceFactoryNS.QuickSetSettings.NeedWork
	{
	/// <summary>
	/// QuickSetCode derived class that we use in the mSettingsListType.  For MostQuickSetUsage we want to specify both
	/// a command and a value type. This code is used to identify derived quickset classes and to pass along any additinal information that is
	/// needed for instance to the LogController's IOQueueDataMem instance in settings so that data is added to the correct record or record
	/// specific structures that the code requires
	/// </summary>
	public class ScopeSettings_QuickCode : QuickSetCode<ScopeSettings_QuickSetKey>
		{
		/// <summary>
		/// Record this code applies to; UnSetRecord when built without one.
		/// </summary>
		public RecordIndex RecordIndex { get; protected set; }
		public ScopeSettings_QuickCode(ScopeSettings_QuickSetKey command, object value = null, QuickFlags flags = QuickFlags.kQuickNotSetOptionFlag)
			: base(command, value, flags)
			{
				RecordIndex = RecordIndex.UnSetRecord;		// never used anymore just here for backwards compat.
			}
		//
		public ScopeSettings_QuickCode(RecordIndex recordIndex, ScopeSettings_QuickSetKey command, object value = null, QuickFlags flags = QuickFlags.kQuickNotSetOptionFlag)
			: base(command, value, flags)
			{
			RecordIndex = recordIndex;
			}

		}
	}
