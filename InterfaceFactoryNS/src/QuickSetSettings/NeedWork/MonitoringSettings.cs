/*
 * Defines a settings code type keyed by QuickSet_DataPad_Key and a settings class whose static
 * constructor registers a bare prototype with Factory. Calling the empty Load method is enough to
 * run that static constructor. CreateInstance on the prototype builds working instances with five
 * DataMType settings, each given a default and enrolled in mSettingsList under its key.
 */
using System;
using SolmeZa;

namespace InterfaceFactoryNS.QuickSetSettings.NeedWork
{
    #region QuickSet_DataPad_Code
    public class QuickSet_DataPad_Code : QuickSetCode<QuickSet_DataPad_Key>
    {
        public QuickSet_DataPad_Code(QuickSet_DataPad_Key command, object value = null, QuickFlags flags = QuickFlags.kQuickNotSetOptionFlag)
            : base(command, value, flags)
        {
        }

    } // class QuickSet_DataPad_Code
    #endregion // QuickSet_DataPad_Code

    public class QuickSet_DataPad_Settings : QuickSetBaseClass<QuickSet_DataPad_Code, QuickSet_DataPad_Key>, LoadMyConstructor
    {
        public static void Load()
        {
        }

        /// <summary>
        /// These stay null on the prototype built with setupObjects false.
        /// </summary>
        DataMType<Int32> mClassID;
        DataMType<Int32> mFunctionID;
        DataMType<ChannelOptionE> mChannelOption;
        DataMType<Int32> mChannelSelection;
        DataMType<Int32> mColoumWidth;

        public override GUID_ID.MyGuid GUIDForClass() { return GUID_ID.Guid_DataPadSettings; }

        /// <summary>
        /// The factory registers a bare prototype, which has no settings objects, with
        /// ObjectValueNotUsed as its column index; real instances come from CreateInstance.
        /// </summary>
        static QuickSet_DataPad_Settings()
        {
            Factory.Register(new QuickSet_DataPad_Settings(false, ObjectValueNotUsed));
            DebugAssertError.LogEvent(EventE.ConstructionEventsBottomEQ, IssueLevelE.VerboseInformationLevelEQ, "QuickSet_DataPad_Settings installed into Factory");
        }

     
        //============================================================================================
        protected QuickSet_DataPad_Settings(bool setupObjects, int colIndex) : base(colIndex)
        {
            // The prototype returns here, so its fields stay null and it adds nothing to
            // mSettingsList.
            if (!setupObjects) { return; }

            mClassID = new DataMType<Int32>(0, mSettingsList, QuickSet_DataPad_Key.ClassID);
            mFunctionID = new DataMType<Int32>(0, mSettingsList, QuickSet_DataPad_Key.FunctionID);
            mChannelOption = new DataMType<ChannelOptionE>(ChannelOptionE.AnyChannelE, mSettingsList, QuickSet_DataPad_Key.ChannelOption);
            mChannelSelection = new DataMType<Int32>(0, mSettingsList, QuickSet_DataPad_Key.ChannelSelection);
            // Column width defaults to 60; the IDs and selection default to 0.
            mColoumWidth = new DataMType<Int32>(60, mSettingsList, QuickSet_DataPad_Key.ColoumWidth);
        } // QuickSet_DataPad_Settings

        //============================================================================================
        override public IQuickSetBaseInterface CreateInstance(IQuickSetBaseInterface type, params object[] args)
        {
            // args must hold exactly one boxed int, the column index; any other type makes the
            // cast throw InvalidCastException, and the type argument is not used.
            DebugAssertError.Assert(args.Length == 1);
            int col = (int)args[0];

            return new QuickSet_DataPad_Settings(true, col);
        } // CreateInstance

    }
}
