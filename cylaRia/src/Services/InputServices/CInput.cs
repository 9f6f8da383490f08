/*
 * Defines the base for input services: a per-instance channel query, a registry entry that
 * describes it, and a cached lookup of the remote target id. The registry entry from
 * AddInputServices declares one action, SGetChannel, which takes no parameters and is answered by
 * SChannelNum. Subclasses call CreateMessage_FirstLookInputInput when building outgoing messages
 * and ProcessMessage_FirstLookBase when handling replies, so the channel request and its reply
 * need no code of their own. The virtual hooks let a concrete input react to setup, gain and speed
 * changes.
 */
using System.Windows.Forms;
using InterfaceFactoryNS.CommonTypes;
using SolmeZa;
using cylaRia.USB;
using cylaRia.Factory;

namespace cylaRia.Services.InputServices
{
	public abstract class CInput : ServicesBase
	{
		/// <summary>
		/// Cache for the id returned by RemoteObjectId; it is queried only while it holds
		/// KNoObject.
		/// </summary>
		protected ObjectInstanceId RemoteTInputObjectIDs;

		protected CInput(ObjectClassId className) : base(className)
		{
		}

		#region virtual Methods

		public virtual void SetUpInput()
		{
		}

		// called when gain value changes, gives the target a chance to update itself.
		public virtual void UpDateGain()
		{
		}

		/// <summary>
		/// The default reports CMessageNotSet, so the caller gets no message class to send when a
		/// subclass has no speed-dependent filters.
		/// </summary>
		public virtual ObjectClassId UpDateFilters(ECorderSpeed speed)
		{
			return ObjectClassId.CMessageNotSet;
		}

		#endregion

		/// <summary>
		/// The first call, while the cache holds KNoObject, sends a local SGetMyId request to
		/// object services and stores the target id from the reply. Later calls return the stored
		/// id without sending anything.
		/// </summary>
		public ObjectInstanceId RemoteObjectId()
		{
			if (RemoteTInputObjectIDs == ObjectInstanceId.KNoObject)
			{
				MessageDataBlock reply = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(
																						ObjectClassId.CObjectServices,
																						ActionType.SGetMyId,
																						new DataPairs(MessageIdentifierType.KDigChanTargetId));
				RemoteTInputObjectIDs = reply.GetDataPairs() .GetObjectTargetType();
			}
			return RemoteTInputObjectIDs;
		}

		/// <summary>
		/// The class table registers CInput with CMessageHandler as its parent, so handler actions
		/// such as SAbandon are registered on that parent table rather than repeated here.
		/// </summary>
		public static MessageClassDetails AddInputServices()
		{
			ObjectClassId classId = ObjectClassId.CInput;
			MessageClassDetails messageTable = new MessageClassDetails(classId, ObjectClassId.CMessageHandler);
			messageTable.Add(
				new MessageDetails(classId, ActionType.SGetChannel,
				DataSignature.ParamNoParams, ActionType.SChannelNum, DataSignature.ParamInt16, HardWareSupportE.All,
				"Returns the channel number of this instance. The user–visible channel numbers start at 1. .",
				MessageIdentifierType.KGeneralSenderId));
			return messageTable;
		}

		/// <summary>
		/// Builds an outgoing message only for SGetChannel, addressed to this service's ServiceId.
		/// It returns false for every other action so that the subclass can handle them.
		/// </summary>
		protected bool CreateMessage_FirstLookInputInput(MessageDataBlock messageDataBlock,
																		 out MessageH newMessage)
		{
			newMessage = null;
			ActionType actionMessage = messageDataBlock.ActionMessage;
			if (actionMessage == ActionType.SGetChannel)
			{
				if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
				{
					newMessage =
						new MessageH(ServiceId, messageDataBlock);
				}
				else
				{
					DebugAssertError.Assert0EventMessage(EventE.eReGroupedUsbDevice, IssueLevelE.Crisis, "cInput: missing messageDataBlock.MessageDetails");
				}
			}
			return (newMessage != null);
		}

		/// <summary>
		/// Turns an SChannelNum reply into a successful data block that carries the Int16 at data
		/// offset 0. For any other reply action it returns false with a null block, so the caller
		/// handles that reply itself.
		/// </summary>
		public bool ProcessMessage_FirstLookBase(MessageBuffer message, out MessageDataBlock returnData)
		{
			bool returnTheData = true;
			returnData = null;
			ActionType actionReply = message.GetAction();
			if (actionReply == ActionType.SChannelNum)
				{
					returnData = new MessageDataBlock(message, message.GetInt16(0), true);
				}
				else
					returnTheData = false;
			return returnTheData;
		}
		}
}
