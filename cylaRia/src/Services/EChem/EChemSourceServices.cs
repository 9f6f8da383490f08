/*
 * Registers and handles messages for an electrochemistry source service. The table is built under
 * the CPulseSource class id with COutSource as its second id and holds one SSetGenerator entry,
 * while the instance uses CEChemSourceId and CEChemSource. CreateMessage accepts SSetGenerator
 * without building anything, so it returns null for every action and asserts on all others.
 * ProcessReply asserts and returns null for every reply.
 */
using cylaRia.USB;

namespace cylaRia.Services.EChem
{
	internal class EChemSourceServices:ServicesBase
	{
		public static MessageClassDetails AddServicesEChemSourceServices()
		{
			var classId = ObjectClassId.CPulseSource;

			var messageTable = new MessageClassDetails(classId, ObjectClassId.COutSource);

			messageTable.Add(new MessageDetails(classId, ActionType.SSetGenerator, DataSignature.ParamInt16, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All,
									 "Sets the pulse height relative to the base level. Limited to ½ full scale swing. To obtain full scale swing use sSetLHeight.",
									 MessageIdentifierType.KGeneralSenderId));

			return messageTable;
		}

		public EChemSourceServices()
			: base(MessageIdentifierType.CEChemSourceId, ObjectClassId.CEChemSource)
		{
			MObjectName = "EChemSourceServices";
		}

		protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
		{
			MessageH message = null;

			var action = messageDataBlock.ActionMessage;

			switch (action)
			{
				case ActionType.SSetGenerator:
					break;
				default:
				{
					SolmeZa.DebugAssertError.Assert0("Assert0()");
				}
					break;
			}

			return message;
		}

		protected override MessageDataBlock ProcessReply(MessageBuffer message)
		{
			var sender = message.GetSender();
			SolmeZa.DebugAssertError.Assert0("Assert0()");
			return null;
		}
	}
}
