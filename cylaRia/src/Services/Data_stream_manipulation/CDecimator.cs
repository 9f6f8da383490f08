using cylaRia.Factory;
using cylaRia.USB;

namespace cylaRia.Services.Data_stream_manipulation
{
	/// <summary>
	/// The unit's decimator object in an input's data stream; the host only passes on the frames
	/// it sends.
	/// </summary>
	internal class CDecimator : ServicesBase
	{
		public CDecimator()
			: base(ObjectClassId.CDecimator) {MObjectName = "cDecimator";}

		public static MessageClassDetails AddServicesDecimator()
		{
			return new MessageClassDetails(ObjectClassId.CDecimator, ObjectClassId.CMessageHandler);
		}

		/// <summary>
		/// A stream frame from any object of an input's chain goes to the input sampler, which
		/// decodes it as its own. Null for any other reply.
		/// </summary>
		internal static MessageDataBlock ForwardDataStream(MessageBuffer message)
		{
			switch (message.GetAction())
			{
				case ActionType.SSWords:
				case ActionType.SSFixeds:
				case ActionType.SSwPairs:
					return ECorderEngineServices.EngineFactory().GetSamplerIn().ProcessReplyEntry(message);
				default:
					return null;
			}
		}

		protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
		{
			// Only the shared handler actions (set target and the like) are sent to a decimator.
			SolmeZa.DebugAssertError.Assert0("Assert0()");
			return null;
		}

		protected override MessageDataBlock ProcessReply(MessageBuffer message)
		{
			MessageDataBlock result = ForwardDataStream(message);
			if (result == null)
			{
				SolmeZa.DebugAssertError.Assert0("Assert0()");
			}
			return result;
		}
	}
}
