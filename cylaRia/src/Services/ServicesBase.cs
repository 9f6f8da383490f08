/*
 * Provides the common base for message-driven services: identity, id acquisition and a first pass
 * over generic messages. Each instance takes a sender id, from a shared counter or from its
 * caller. SetUpObjectId then finds or creates the remote instance whose id becomes ServiceId,
 * which addresses every message built here. Outgoing requests go through CreateMessageEntry, which
 * handles the generic ownership and target actions and passes everything else to the subclass's
 * CreateMessage. Replies go through ProcessReplyEntry, which handles owner, creator, no-error and
 * error replies generically before the subclass's ProcessReply.
 */
using System;
using InterfaceFactoryNS;
using SolmeZa;
using System.Numerics;
using cylaRia.USB;
using cylaRia.Factory;

namespace cylaRia.Services
	{
	public abstract class ServicesBase
		{
		#region Constants
		public const int MessageHeaderSize = 8;
		public const short ValueNoSet = -1;

		protected const int KFullRange = 0x00010000;
		/// <summary>
		/// One volt corresponds to 32,000 counts, so 0.5 V gives 16,000; K16BitTo1Volt is the
		/// reciprocal.
		/// </summary>
		public const double K1VoltTo16Bit = 32000.0;
		protected const double K16BitTo1Volt = 1.0/32000.0;
		protected const int One = 0x00010000; //65536
		protected const int Half = 0x00008000; // 32768
		protected const int StimulatorOutPutSpeed100HzIndex = 9;
		protected const int StimulatorOutPutSpeed200HzIndex = 10;
		protected const int StimulatorOutPutSpeed1KHzIndex = 12;
		protected const int StimulatorOutPutSpeed20KHzIndex = 16;
		protected const int StimulatorOutputChannel = 0;
		#endregion
		#region Delegate

		public delegate void SamplingSetupLogger(string message);

		#endregion

		/// <summary>
		/// Set only when SetUpObjectId had to create a new instance itself, not when it adopted an
		/// existing one.
		/// </summary>
		bool _mDoWeOwnThisService; 
		protected ObjectInstanceId ServiceId;

		#region data members
		/// <summary>
		/// A shared counter that starts at UniqueSenderBase and advances once for each sender id
		/// handed out.
		/// </summary>
		static MessageIdentifierType _senderBaseG = MessageIdentifierType.UniqueSenderBase;
		static readonly object Locker = new object();

		MessageIdentifierType _mSenderMessage;
		protected ObjectClassId MClassId;

		#endregion


		#region public routines

		/// <summary>
		/// The object-services class with an invalid sender is given the fixed KObjectServices id.
		/// Its SetUpObjectId call returns at once because of that id, so no engine is needed.
		/// </summary>
		void SetUp(MessageIdentifierType senderM, ObjectClassId className)
			{
			_mSenderMessage = senderM;
			MClassId = className;
            ServiceClassId = ObjectInstanceId.KNoObject;
			if (ObjectClassId.CObjectServices == className &&
					MessageIdentifierType.KInvalidSenderId == senderM) // OBJECTSERVICE
				{
                ServiceId = ObjectInstanceId.KObjectServices;
                SetUpObjectId(null);
				}
			}


		// Default Constructor for class ServicesBase
		protected string MObjectName = "Base Class(cMessageHandler)"; // default name; handled correctly in inherited classes
		/// <summary>
		/// Takes a fresh sender id from the shared counter, so two services built this way never
		/// share one.
		/// </summary>
		protected ServicesBase(ObjectClassId className)
			{
			MessageIdentifierType senderM = CreateUniqueSenderId();
			SetUp(senderM, className);
			}

		protected ServicesBase(MessageIdentifierType senderM, ObjectClassId className)
			{
			SetUp(senderM,className);
			}

		/// <summary>
		/// Reading and incrementing under the static lock keeps ids unique when several threads
		/// construct services at once.
		/// </summary>
		MessageIdentifierType CreateUniqueSenderId()
			{
			MessageIdentifierType returnValue;
			lock (Locker)
				{
				returnValue = _senderBaseG;
				_senderBaseG++;
				}
			return returnValue;
			}
        /// <summary>
        /// Finds or creates the remote instance for MClassId. Unless forced, it asks object
        /// services for an existing instance registered with this sender. If one is found, it asks
        /// that instance for its creator and adopts the id when the absolute creator equals this
        /// sender or is below 2010. For example, with sender 2015, a creator of 2015 or 5 is
        /// adopted, but a creator of 2020 is not. If no id results, or another sender at 2010 or
        /// above created it, a new instance is requested and marked as owned.
        /// </summary>
        public bool SetUpObjectId(ECorderEngineServices mEngine, bool forceNewObject = false)
        {
            bool returnValue = false;
            if (ServiceId == ObjectInstanceId.KObjectServices)
                return true; // already done

            ECorderEngineServices newEnginePtr = mEngine;
            if (newEnginePtr == null)
                {
                DebugAssertError.Assert0();
                return false;
                }
            MessageDataBlock cdata = null;
            if(!forceNewObject)
            cdata = newEnginePtr.CreateAndSendMessageV2Local(ObjectClassId.CObjectServices, ActionType.SGetInstances, new DataPairs((long)MClassId, _mSenderMessage));
            // A forced call skips the lookup, so cdata stays null and clientId stays KNoObject,
            // which also skips the creator check.
            if (forceNewObject ||(cdata != null && cdata.NoErrors))
                {
                returnValue = true; // we have received good news; either I have already marked a good one, or
                // there's a list of out there available, or we've just created a new one that's getting
                // an ID.
                ObjectInstanceId clientId = ObjectInstanceId.KNoObject;
                if (!forceNewObject) clientId = cdata.GetDataPairs().GetObjectTargetType();
                MessageIdentifierType sender = MessageIdentifierType.KInvalidSenderId;
                if (clientId != ObjectInstanceId.KNoObject)
                    {
                    MessageH creatorRequest = new MessageH(clientId, _mSenderMessage, ActionType.SGetCreator);
                    MessageDataBlock creatorReply = newEnginePtr.SendAndProcessMessage(creatorRequest);
                    if (creatorReply != null)
                        sender = (MessageIdentifierType)creatorReply.GetDataPairs().GetElementOneInt32();
                    if ((Math.Abs((int)sender) == (int)_mSenderMessage) || ( Math.Abs((int)sender) < 2010))
                        {
                        // only assign the service if its mine.
                        ServiceId = cdata.GetDataPairs().GetObjectTargetType(); // ClientId;
                        }
                    }
                // ServiceId 0 means nothing was adopted. The second test catches an instance
                // created by another sender at 2010 or above, which must not be shared.
                if ((int)ServiceId == 0 || ( _mSenderMessage != sender && (int)sender >= 2010 ))
                    {
                    // we got nothing back or the wrong thing back.
                    // you didn't find one, go create one...
                    returnValue = false;
                    // The new instance is requested through the engine factory rather than the
                    // engine passed in.
                    cdata = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(ObjectClassId.CObjectServices, ActionType.SNewInstance, new DataPairs((long)MClassId, _mSenderMessage));
                    if(cdata != null)
                    {
                        returnValue = true;
                        ServiceId = cdata.GetDataPairs().GetObjectTargetType();
                        SetThatWeOwnThisService();
                        }
                    }
                }
            else
                DebugAssertError.Assert0();
            return returnValue;
            }


		protected bool CheckBlock(MessageDataBlock messageDataBlock)
			{
			if (messageDataBlock == null)
				{
				DebugAssertError.Assert0();
				return false;
				}
			else
				{
				return true;
				}
			}

		/// <summary>
		/// The data length is a big-endian 16-bit value in header bytes 4 and 5, since multiplying
		/// by 16*16 is the same as multiplying by 256. For example, bytes 0x01 and 0x02 give 258.
		/// </summary>
		public int DataLength(byte[] message)
			{
			return (message[4]*16*16 + message[5]);
			}

		/// <summary>
		/// Generic handler actions are built here first; only when none matches is the subclass's
		/// CreateMessage called. When UDP debugging is on, a text form of each non-null message is
		/// sent.
		/// </summary>
		public MessageH CreateMessageEntry(MessageDataBlock data)
			{
			MessageH message;
			if (FirstLookCreateMessage(data, out message)) return message;
			message = CreateMessage(data);
			if(DebugGlobals.UdpEnabled && message!=null)
            UdpSender.SendMessage("eCorder: " + message.MessageInfo());
            return message;
			}


		/// <summary>
		/// This is the root table. CMessageNotSet as its parent ends the superclass chain that the
		/// input and output tables extend.
		/// </summary>
		public static MessageClassDetails AddMessageHandlerServices()
			{
			var classId = ObjectClassId.CMessageHandler;
			// superclass is the invalid ObjectId.
			var messageTable = new MessageClassDetails(classId, ObjectClassId.CMessageNotSet);
			messageTable.Add(new MessageDetails(classId, ActionType.SAbandon,
				DataSignature.ParamInt16, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All,
				"Relinquishes ownership of an object", MessageIdentifierType.KGeneralSenderId));
			messageTable.Add(new MessageDetails(classId, ActionType.SAcquire,
				DataSignature.ParamInt16, ActionType.SOneSample, DataSignature.ParamInt16, HardWareSupportE.All,
				"Sets the owner of an object to an instance.", MessageIdentifierType.SAcquireId));
			messageTable.Add(new MessageDetails(classId, ActionType.SGetOwner,
				DataSignature.ParamNoParams, ActionType.SOwner, DataSignature.ParamInt16, HardWareSupportE.All,
				"Returns the owner of the instance; kNoObject means no owner.", MessageIdentifierType.SAcquireId));
			messageTable.Add(new MessageDetails(classId, ActionType.SGetCreator,
				DataSignature.ParamNoParams, ActionType.SCreator, DataSignature.ParamInt16, HardWareSupportE.All,
				"Returns the creator of an instance; kNoObject means no creator.", MessageIdentifierType.SAcquireId));
			messageTable.Add(new MessageDetails(classId, ActionType.SSetTarget,
				DataSignature.ParamInt16, ActionType.SOneSample, DataSignature.ParamInt16, HardWareSupportE.All,
				"Sets the owner of an object to an instance.", MessageIdentifierType.SAcquireId));
			return messageTable;
			}

		/// <summary>
		/// Every message built here is addressed to ServiceId. SAcquire and SSetTarget also carry
		/// this service's sender id, while SAbandon, SGetOwner and SGetCreator do not. For any
		/// other action it returns false with a null message.
		/// </summary>
		bool FirstLookCreateMessage(MessageDataBlock messageDataBlock, out MessageH newMessage)
			{
            newMessage = null;
            if (!CheckBlock(messageDataBlock))
                {
                DebugAssertError.Assert0();
                return false;
                }
            var actionMessage = messageDataBlock.ActionMessage;
            switch (actionMessage)
                {
                case ActionType.SAbandon:
                case ActionType.SGetOwner:
                case ActionType.SGetCreator:
                    if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                        newMessage =
                            new MessageH(ServiceId, messageDataBlock);
                    else
                        DebugAssertError.Assert0();
                    break;
                case ActionType.SAcquire:
                    if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                        newMessage =
                            new MessageH(ServiceId, messageDataBlock, SenderMessage);
                    else
                        DebugAssertError.Assert0();
                    break;
                case ActionType.SSetTarget:
                    if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                        {
                        // The new target is logged before the message is built, for debugging
                        // target changes.
                        DebugAssertError.LogEvent(EventE.eClientSetTargetMessage, IssueLevelE.Debug,
                            MObjectName + "(" + MClassId + "  Target ->" +
                            messageDataBlock.GetDataPairs().GetElementObject(DataPairs.ElementE.OneE));
                            newMessage = new MessageH(ServiceId, messageDataBlock,
                                                SenderMessage);
                        }
                    else
                        DebugAssertError.Assert0();
                    break;
                default:
                    break;
                }

            return (newMessage != null);
			}
  

        /// <summary>
        /// A reply whose message type is KObjectServices goes straight to the subclass, so the
        /// generic owner and error handling is skipped for it.
        /// </summary>
        public MessageDataBlock ProcessReplyEntry(MessageBuffer data)
            {
            MessageDataBlock message = null;
            if (DebugGlobals.UdpEnabled && data != null)
                UdpSender.SendMessage("eCorder: Reply: " + data.GetInfo());

            ObjectInstanceId ownId = data.GetMsgType();
            if (ownId == ObjectInstanceId.KObjectServices)
                {
                return ProcessReply(data);
                }

            if (FirstLookProcessMessage(data, out message))
                return message;

            return ProcessReply(data);
            }

        /// <summary>
        /// Turns generic replies into data blocks; for anything it does not handle, it returns
        /// false so that ProcessReply runs.
        /// </summary>
        bool FirstLookProcessMessage(MessageBuffer message, out MessageDataBlock returnData)
			{
			returnData = null;
			int dataLength = message.DataLength();
			int n;
            ActionType actionReply = message.GetAction();
            switch (actionReply)
                {
                case ActionType.SOwner:
                case ActionType.SCreator:
                    {
                    n = message.GetInt16(0);
                    // The reported value n becomes -(n+1), so 3 becomes -4 and -1 becomes 0.
                    var clientId = (short)-(n+1);
                    returnData = new MessageDataBlock(message, clientId, true);
                    }
                    break;
                case ActionType.SNoErrors:
                    // SNoErrors is handled here only when it carries no data. A reply with data is
                    // left for the subclass.
                    if (dataLength != 0)
                        {
                        returnData = null;
                        return false;
                        }
                    returnData = new MessageDataBlock(message, PowerLabErrorCode.ENoErr, true);
                    break;
                case ActionType.SError:
                    {
                    var code = PowerLabErrorCode.ENoErr;
                    // The error code is read only when the data is exactly two bytes; otherwise
                    // the reply is treated as ENoErr while still being marked as failed.
                    if (dataLength == 2)
                        {
                        // error value returned...
                        code = (PowerLabErrorCode)message.GetInt16(0);
                        }
                    // The empty branches list codes that are expected and not asserted: no
                    // authority, no such resource, the range -607 to -500, bad channel, not
                    // understood, or any error from the trigger-contact-enable sender. Every
                    // error, expected or not, is logged and returned as a failed block whose
                    // ErrorString is the code's name.
                    if (code == PowerLabErrorCode.ENoAuthority)
                        {
                        }
                    else if (code == PowerLabErrorCode.ENoSuchRsrc)
                        {
                        }
                    else if ((int)code >=-607 && (int)code <=-500)
                        {
                        }
                    else if (code == PowerLabErrorCode.EBadChannel ||
                             code == PowerLabErrorCode.ENoComprende || message.GetSender() ==MessageIdentifierType.STrigContactEnableId)
                        {
						}
					else
                       DebugAssertError.Assert0();
					DebugAssertError.LogEvent(EventE.eUsbRecievedMessageError, IssueLevelE.Debug,
                           String.Format(" SendMessages({0}): Error Returned ({1})",
                           message.GetSender(), code));
                    returnData = new MessageDataBlock(message, code, false);
                    returnData.ErrorString = code.ToString();
                    break;
                    }
                }
            return (returnData != null);
            }
        protected abstract MessageDataBlock ProcessReply(MessageBuffer data);
	
        public virtual void ChannelIntizationAtStartUp()
			{
			}
		protected abstract MessageH CreateMessage(MessageDataBlock messageDataBlock);

		public ObjectInstanceId ServiceClassId
			{
            get { return ServiceId; }
			// The assertion expects the id to be set only while it still holds KNoObject; SetUp
			// resets it to KNoObject through this setter.
			set
				{
				DebugAssertError.Assert(ServiceId == ObjectInstanceId.KNoObject);
                ServiceId = value;
				}
			}

		public ObjectClassId ClassId
			{
            get { return MClassId; }
			}
        public MessageIdentifierType SenderMessage { get { return _mSenderMessage; } }

        void SetThatWeOwnThisService()
			{
            _mDoWeOwnThisService = true;
			}

		public bool DoWeOwnThisService()
			{
			return _mDoWeOwnThisService;
			}

		/// <summary>
		/// Pads a string with spaces to 50 characters so that InfoString lines up in columns. For
		/// example, "abc" gains 47 spaces, and a string of 50 or more characters is returned
		/// unchanged.
		/// </summary>
		string GetCleanString(string cleanMe)
			{
			int missingChars = cleanMe.Length;
			missingChars = 50 - missingChars;
			if (missingChars < 1) 
               {
               return cleanMe;
               }
            return cleanMe.PadRight(cleanMe.Length + missingChars);
			}

		/// <summary>
		/// Joins the name, sender id, class id and service id, each padded to 50 characters and
		/// separated by colons.
		/// </summary>
		public string InfoString()
			{
			string outString = GetCleanString(MObjectName) + ":" +
												 GetCleanString(_mSenderMessage.ToString()) + ":" +
												 GetCleanString(MClassId.ToString()) + ":" +
			                                     GetCleanString(ServiceClassId.ToString());
			return outString;
			}

		public virtual void InitializeNewDocument()
			{
			}
		#endregion
		}
	}
