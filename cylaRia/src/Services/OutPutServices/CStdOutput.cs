/*
 * Defines a standard output service that sets an output gain and keeps the list of allowed gains
 * in a capabilities object. Outgoing SSetOutGain and SGetGains requests are built in CreateMessage
 * after the output base class has had the first look. ProcessReply reads an SGainList reply into
 * OutPutDriverCapabilities.AvailableGains, and AvailableGains later returns that list. The
 * constructor installs default capabilities with no connected hardware channel and a 200 µV
 * full-scale gain.
 */
using InterfaceFactoryNS.CommonTypes;
using cylaRia.USB;
using SolmeZa;

namespace cylaRia.Services.OutPutServices
	{
    public class CStdOutput : COutput
		{
		#region Constructor
		public CStdOutput() : base(ObjectClassId.CStdOutput)
			{
			MObjectName = "cStdOutput";
            OutPutDriverCapabilities = new ECorderOutPutCapabilities(HardwareClientChannelIndex.HWChannelNotConnected);
            OutPutGain = new GainValue(GainValueE.GainUv200Fsd);
			}
		#endregion

        /// <summary>
        /// Holds the gain list, which a SGainList reply in ProcessReply replaces. The setter allows
        /// a different capabilities object to be swapped in.
        /// </summary>
        public OutPutCapabilities OutPutDriverCapabilities { get; set; }
        public GainValue OutPutGain { get; set; }
        /// <summary>
        /// Returns the list most recently stored on the capabilities object. Before any SGainList
        /// reply has been processed, this is whatever the capabilities object held initially.
        /// </summary>
        public GainValue[] AvailableGains()
            {
             return OutPutDriverCapabilities.AvailableGains;
            }


		/// <summary>
		/// Always returns true. With the default ECorderOutPutCapabilities, the front-end update it
		/// triggers does nothing.
		/// </summary>
		public bool PrepareToSample()
            {
            OutPutDriverCapabilities.UpdateOutPutFrontEnd();
			return true;
            }

        /// <summary>
        /// Registers CStdOutput under COutput. SSetOutGain takes a Long32 and is answered by
        /// SNoErrors, while SGetGains takes nothing and is answered by an SGainList.
        /// </summary>
        public static MessageClassDetails AddServicesStdOutput()
            {
            ObjectClassId classId = ObjectClassId.CStdOutput;
            MessageClassDetails messageTable = new MessageClassDetails(classId, ObjectClassId.COutput);
			messageTable.Add(
				new MessageDetails(classId, ActionType.SSetOutGain,
				DataSignature.ParamLong32, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All,
				"Sets the DAC gain to some number of µV full–scale, such that a value of 32,000 generates uVFull µV and –32,000 generates –uVFull µV.", MessageIdentifierType.KGeneralSenderId));
            messageTable.Add(
                new MessageDetails(classId, ActionType.SGetGains,
                DataSignature.ParamNoParams, ActionType.SGainList, DataSignature.ParamGainList, HardWareSupportE.All,
                "Returns a list of all the allowable gains .", MessageIdentifierType.KGeneralSenderId));
            return messageTable;
            }

		protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
			{
			MessageH newMessage; 
            // The output base class gets the first chance to build the message, and only actions
            // it declines reach the switch below.
            if (Create_FirstLookMessageOutput(messageDataBlock, out newMessage))
				return newMessage;
            ActionType actionMessage = messageDataBlock.ActionMessage;
            switch (actionMessage)
                {
                case ActionType.SSetOutGain:
                case ActionType.SGetGains:
                    // Both actions are addressed to this service's ServiceId. Without message
                    // details, no message is built and null is returned.
                    if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                        newMessage = new MessageH(ServiceId, messageDataBlock);
                    else
                        DebugAssertError.Assert0EventMessage(EventE.eReGroupedUsbDevice,IssueLevelE.Crisis, "cStdOutput: missing messageDataBlock.MessageDetails");
                    break;
                // Any other action is not expected at this level; it is asserted and null is
                // returned.
                default:
                    DebugAssertError.Assert0();
                    break;
                }
			return newMessage;
			}

		/// <summary>
		/// For an SGainList reply, the parsed gains are stored on the capabilities object rather
		/// than returned. The block returned is the one produced by the first-look call.
		/// </summary>
		protected override MessageDataBlock  ProcessReply(MessageBuffer message)
            {
            MessageDataBlock returnData; 
            // common recurring stuff in filter functions
            if (FirstLookFilterBaseProcessMessage(message, out returnData))
                return returnData;

            ActionType actionReply = message.GetAction();
            switch (actionReply)
                {

                case ActionType.SGainList:
                       OutPutDriverCapabilities.AvailableGains = ProcessGainList( message);
                    break;
                default:
                    DebugAssertError.Assert0();
                    break;
                }
            return returnData;
            }

        /// <summary>
        /// The reply layout is an Int16 count at offset 0, followed by that many Int32 values
        /// starting at offset 2. Each value is divided by 1,000,000 before the cast, so a raw
        /// 5,000,000 becomes 5.0. With two entries, they sit at offsets 2 and 6.
        /// </summary>
        private GainValue[] ProcessGainList(MessageBuffer message)
            {
            GainValue[] gains = null;
            // A reply of two bytes or fewer carries no entries, so null is returned and the stored
            // list becomes null.
            if (message.DataLength() > 2)
                {
                int numGains = message.GetInt16(0);
                gains = new GainValue[numGains];
                string gainText = "";
                for (int i = 0; i < numGains; i++)
                    {
                    gains[i] = (GainValue)((message.GetInt32(2 + i*4))/1000000.0);
                    // The text builds a comma-separated list that is used only for the debug log
                    // line below.
                    gainText = gainText.Insert(gainText.Length , string.Format("{0}, " , gains[i].GetGainValue() ));
                    }
                DebugLogging.DebugWriteLine(IssueLevelE.Debug, " {0}: GainList for output: {1}" , MObjectName , gainText );
                }
            return gains;
            }
		}
	}
