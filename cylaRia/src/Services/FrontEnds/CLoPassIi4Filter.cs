/*
 * Low-pass digital filter service with no actions of its own. Its message table only links
 * CLoPassIi4Filter to CDigitalFilter, and both creating requests and handling replies are left to
 * the digital-filter base helpers.
 */
namespace cylaRia.Services.FrontEnds
{

	using cylaRia.USB;

	internal class CLoPassIi4Filter:CDigitalFilter
	{
		public CLoPassIi4Filter()
			: base(ObjectClassId.CLoPassIi4Filter)
		{
			MObjectName = "cLoPassII4Filter";
		}

		public static MessageClassDetails AddLoPassIi4Filter()
		{
			return new MessageClassDetails(ObjectClassId.CLoPassIi4Filter, ObjectClassId.CDigitalFilter);
		}

		protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
		{
			MessageH message = null;

			// If the shared helper returns true, its out message is returned. Otherwise an
			// assertion fires, and whatever the helper left in message is still returned.
			if (FirstLookCreateMessageDigitalFilter(messageDataBlock, out message))
			{
				return message;
			}

			var action = messageDataBlock.ActionMessage;

			// none supported right now

			SolmeZa.DebugAssertError.Assert0("Assert0()");
			return message;
		}

		protected override MessageDataBlock ProcessReply(MessageBuffer message)
		{
			MessageDataBlock result = null;

			// Replies follow the same pattern: any reply the base helper leaves unhandled asserts.
			if (FirstLookFilterBaseProcessMessageDigitalFilter(message, out result))
			{
				return result;
			}

			var action = message.GetAction();

			// none supported right now

			SolmeZa.DebugAssertError.Assert0("Assert0()");
			return result;
		}
	}
}
