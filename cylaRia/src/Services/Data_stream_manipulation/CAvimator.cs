/*
 * Registers the decimation service's message table and carries its traffic in both directions.
 * AddServicesAvimator lists four setter actions, each with its parameter signature and the reply
 * action and signature it expects. CreateMessage wraps a request for any of those four actions in
 * a MessageH. ProcessReply takes sample-data replies and hands them to the sampler input channel
 * named by the reply's sender. Any other action raises a debug assertion and yields null.
 */
using cylaRia.Factory;
using cylaRia.Services.InputServices;
using cylaRia.USB;

using InterfaceFactoryNS.CommonTypes;

namespace cylaRia.Services.Data_stream_manipulation
{
	/// <summary>
	/// The cAvimator methods make it possible to reduce the sampling rate of an input at the sampler. 
	/// 
	/// The obvious use of this is to save bandwidth and memory and disk space where you do not need 
	/// to record at very high samplerates. Perhaps you want to record a slow-changing parameter
	/// such as temperature or PaO2 where sampling at 40 kHz would be overkill.
	/// </summary>
	internal class CAvimator : ServicesBase
	{
		public CAvimator()
			: base(ObjectClassId.CAvimator) {MObjectName = "cAvimator";}

		public static MessageClassDetails AddServicesAvimator()
		{
			var classId = ObjectClassId.CAvimator;

			var messageTable = new MessageClassDetails(classId, ObjectClassId.CMessageHandler);

			// Each entry pairs a request action and its parameter signature with the reply action
			// and signature, plus hardware support, help text and the kind of sender id.
			messageTable.Add(new MessageDetails(classId, ActionType.SSetRatio, DataSignature.ParamInt16, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All,
									 "Set the decimation ratio.", MessageIdentifierType.KGeneralSenderId));

			// The three remaining setters expect an SChannelNum reply rather than SNoErrors.
			messageTable.Add(new MessageDetails(classId, ActionType.SSetAvMode, DataSignature.ParamInt16, ActionType.SChannelNum, DataSignature.ParamInt16, HardWareSupportE.All,
									 "Set the output mode: 0 = 16-bit integer, 1 = 16-bit " + "integer part of Fixed, 2 = 16-bit fractional part of Fixed,  3 = 32-bit Fixed.", MessageIdentifierType.KGeneralSenderId));
			messageTable.Add(new MessageDetails(classId, ActionType.SSetAvLength, DataSignature.ParamInt16, ActionType.SChannelNum, DataSignature.ParamInt16, HardWareSupportE.All,
									 "Set the averaging window in samples. " +
									 " Must be a power of two in the range 1 – 16384. " + " Defaults to 64, higher values get very expensive.", MessageIdentifierType.KGeneralSenderId));
			messageTable.Add(new MessageDetails(classId, ActionType.SSetAvDigital, DataSignature.ParamInt16, ActionType.SChannelNum, DataSignature.ParamInt16, HardWareSupportE.All,
									 "Returns the channel number of this instance. " + "Analog channels start at 1 and increase, digital channels start at -1 and decrease.", MessageIdentifierType.KGeneralSenderId));

			return messageTable;
		}

		protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
		{
			MessageH message = null;

			switch (messageDataBlock.ActionMessage)
			{
				case ActionType.SSetRatio:
				case ActionType.SSetAvLength:
				case ActionType.SSetAvMode:
				case ActionType.SSetAvDigital:
					// A request is built only when the block carries its MessageDetails; otherwise
					// a critical assertion event is raised and null is returned.
					if ((messageDataBlock != null) && (messageDataBlock.MessageDetails != null))
					{
						// Unlike DigitalInput, the message also carries SenderMessage.
						message = new MessageH(ServiceId, messageDataBlock, SenderMessage);
					}
					else
					{
						SolmeZa.DebugAssertError.Assert0EventMessage(SolmeZa.EventE.AssertError, SolmeZa.IssueLevelE.Critical, "cOutput: missing messageDataBlock.MessageDetails");
					}
					break;
				default:
					SolmeZa.DebugAssertError.Assert0("Assert0()");
					break;
			}
			return message;
		}

		protected override MessageDataBlock ProcessReply(MessageBuffer message)
		{
			MessageDataBlock result = null;

			switch (message.GetAction())
			{
				// All three sample formats (words, fixeds, word pairs) take the same path; the
				// decoder is given the whole message.
				case ActionType.SSWords:
				case ActionType.SSFixeds:
				case ActionType.SSwPairs:
					// Sender ids sit 10 above the channel index, so a reply from sender 13 is
					// routed to hardware client channel 3.
					var channel = new HardwareClientChannelIndex((int)message.GetSender() - 10);
					// The sampler input is fetched from the engine factory on every reply, and the
					// static SamplerIn.ProcessDataStream decodes the data into that channel's
					// services.
					var samplerIn = ECorderEngineServices.EngineFactory().GetSamplerIn();
					var samplerInChannel = samplerIn.GetAnalogChannelInServices(channel);
					SamplerIn.ProcessDataStream(message, samplerInChannel);
					// The reply is wrapped with PowerLabErrorCode.ENoErr once the data has been
					// passed on.
					result = new MessageDataBlock(message, PowerLabErrorCode.ENoErr, true);
					break;
				default:
					SolmeZa.DebugAssertError.Assert0("Assert0()");
					break;
			}
			return result;
		}
	}
}
