namespace cylaRia.Services.FrontEnds
{
	using cylaRia.Services.Data_stream_manipulation;
	using cylaRia.USB;

	/// <summary>
	/// Base of the unit's digital filter objects that an input's data stream is routed through. It
	/// builds whatever message the filter's class table registers, and hands the stream frames the
	/// filter sends on to the input sampler.
	/// </summary>
	internal abstract class CDigitalFilter : ServicesBase
	{
		protected CDigitalFilter(ObjectClassId classId)
			: base(classId)
		{
		}

		public static MessageClassDetails AddServicesDigitalFilter()
		{
			return new MessageClassDetails(ObjectClassId.CDigitalFilter, ObjectClassId.CMessageHandler);
		}

		protected bool FirstLookCreateMessageDigitalFilter(MessageDataBlock messageDataBlock, out MessageH newMessage)
		{
			newMessage = null;
			if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
			{
				newMessage = new MessageH(ServiceId, messageDataBlock, SenderMessage);
			}
			return newMessage != null;
		}

		protected bool FirstLookFilterBaseProcessMessageDigitalFilter(MessageBuffer message, out MessageDataBlock returnData)
		{
			returnData = CDecimator.ForwardDataStream(message);
			return returnData != null;
		}

		protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
		{
			MessageH message;
			if (!FirstLookCreateMessageDigitalFilter(messageDataBlock, out message))
			{
				SolmeZa.DebugAssertError.Assert0("Assert0()");
			}
			return message;
		}

		protected override MessageDataBlock ProcessReply(MessageBuffer message)
		{
			MessageDataBlock result;
			if (!FirstLookFilterBaseProcessMessageDigitalFilter(message, out result))
			{
				SolmeZa.DebugAssertError.Assert0("Assert0()");
			}
			return result;
		}
	}

	/// <summary>
	/// Two-pole low-pass filter, set by its cut-off and the input's sampling interval.
	/// </summary>
	internal class CLoPassCi2Filter : CDigitalFilter
	{
		public CLoPassCi2Filter()
			: base(ObjectClassId.CLoPassCi2Filter)
		{
			MObjectName = "cLoPassCi2Filter";
		}

		public static MessageClassDetails AddLoPassCi2Filter()
		{
			var classId = ObjectClassId.CLoPassCi2Filter;
			var messageTable = new MessageClassDetails(classId, ObjectClassId.CDigitalFilter);
			messageTable.Add(new MessageDetails(classId, ActionType.SSetCi2Params, DataSignature.ParamsTwoLong32, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All,
									 "Sets the cut-off frequency in Hz and the sampling interval in µs.", MessageIdentifierType.KGeneralSenderId));
			return messageTable;
		}
	}

	/// <summary>
	/// Mains comb filter; it needs no settings of its own.
	/// </summary>
	internal class CMainsCombFilter : CDigitalFilter
	{
		public CMainsCombFilter()
			: base(ObjectClassId.CMainsCombFilter)
		{
			MObjectName = "cMainsCombFilter";
		}

		public static MessageClassDetails AddMainsCombFilter()
		{
			return new MessageClassDetails(ObjectClassId.CMainsCombFilter, ObjectClassId.CDigitalFilter);
		}
	}
}
