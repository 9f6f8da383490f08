using SolmeZa;
using cylaRia.USB;

namespace cylaRia.Services.EChem
{
	/// <summary>
	/// Service for the electrochemistry object id. It neither builds outgoing messages nor decodes
	/// replies.
	/// </summary>
	internal class EChematorServices : ServicesBase
	{
		public EChematorServices()
			: base(MessageIdentifierType.CEChematorId, ObjectClassId.CEChemator)
		{
			MObjectName = "EChematorServices";
		}

		#region IChannelUpdate Members
		/// <summary>
		///     No message is created for this object.
		/// </summary>
		/// <param name="messageDataBlock"></param>
		/// <returns></returns>
		protected override MessageH  CreateMessage(MessageDataBlock messageDataBlock)
		{
			MessageH msg = null;
			ActionType subjectId = messageDataBlock.ActionMessage;

			// no event, no channel, do not send a message
			DebugAssertError.Assert0("Assert0()");
			return msg;
		}

		/// <summary>
		///     No reply is processed for this object.
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		protected override MessageDataBlock ProcessReply(MessageBuffer message)
		{
			MessageDataBlock result = null;
			var action = message.GetAction();
			// Any reply reaching this asserts and yields null.
			DebugAssertError.Assert0("Assert0()");
			return result;
		}
		#endregion
	}
}
// eof EChematorServices.cs
