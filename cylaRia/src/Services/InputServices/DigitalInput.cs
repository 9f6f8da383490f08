/*
 * Digital input service that registers three request actions, builds outgoing messages for them
 * and decodes two kinds of reply. An SBitWord reply becomes a MessageDataBlock holding the 16-bit
 * value read from the input. An SBitSrcDesc reply refills the DigitalInputStatus object in place,
 * and GetDigitalInputStatus hands out that same instance every time, so earlier callers see each
 * update. The describe-bits reply yields a null result, because its effect is the status change.
 */
using cylaRia.USB;

using InterfaceFactoryNS.CommonTypes;

namespace cylaRia.Services.InputServices
{
	public class DigitalInput:CInput
	{
		/// <summary>
		/// Readonly and never reallocated: every reply rewrites its fields, so references handed
		/// out earlier stay current.
		/// </summary>
		private readonly DigitalInputStatus _mDigitalInputStatus = new DigitalInputStatus();

		public DigitalInput() : base(ObjectClassId.CDigitalInput) {MObjectName = "DigitalInput";}

		public DigitalInputStatus GetDigitalInputStatus()
		{
			return _mDigitalInputStatus;
		}

		public static MessageClassDetails AddServicesDigitalInput()
		{
			var classId = ObjectClassId.CDigitalInput;

			var messageTable = new MessageClassDetails(classId, ObjectClassId.CInput);

			messageTable.Add(new MessageDetails(classId, ActionType.SDescribeBits, DataSignature.ParamNoParams, ActionType.SBitSrcDesc, DataSignature.ParamBitSrcDesc, HardWareSupportE.All,
									 "Return a description record indicating what the various bits are actually connected to, if anything.", MessageIdentifierType.KGeneralSenderId));

			messageTable.Add(new MessageDetails(classId, ActionType.SGetBits, DataSignature.ParamNoParams, ActionType.SBitWord, DataSignature.ParamInt16, HardWareSupportE.All,
									 "Read a nominal 16 bits from a digital input directly, " + "bypassing the sampler.", MessageIdentifierType.KGeneralSenderId));

			// Only this entry uses its own STrigContactEnableId sender id instead of the general
			// one.
			messageTable.Add(new MessageDetails(classId, ActionType.STrigContactEnable, DataSignature.ParamInt16, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All,
									 "Enables or disables the external trigger contact power " +
									 "feature of the PowerLab/20. Pass 0 to disable or 1 to enable the " + "trigger input bias.", MessageIdentifierType.STrigContactEnableId));

			return messageTable;
		}

		protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
		{
			MessageH message = null;

			switch (messageDataBlock.ActionMessage)
			{
				case ActionType.STrigContactEnable:
				case ActionType.SGetBits:
				case ActionType.SDescribeBits:
					if ((messageDataBlock != null) && (messageDataBlock.MessageDetails != null))
					{
						// Unlike CAvimator, no SenderMessage is passed here.
						message = new MessageH(ServiceId, messageDataBlock);
					}
					else
					{
						SolmeZa.DebugAssertError.Assert0EventMessage(SolmeZa.EventE.AssertError, SolmeZa.IssueLevelE.Critical, "DigitalInput: missing messageDataBlock.MessageDetails");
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
			var action = message.GetAction();

			switch (action)
			{
				case ActionType.SBitSrcDesc:
					ProcessBitSrcDesc(message);
					break;
				case ActionType.SBitWord:
					// Read as unsigned so that bit 15 does not make the mask negative; for
					// example, 0x8001 becomes 32769.
					int digMask = message.GetUInt16(0);
					result = new MessageDataBlock(message, digMask, false);
					break;
				default:
					SolmeZa.DebugAssertError.Assert0("Assert0()");
					break;
			}
			return result;
		}

		private void ProcessBitSrcDesc(MessageBuffer message)
		{
			// bit iter
			var currentPin = 1; // pin 1 corresponds to bit 0

			// ExtTrigBit and MainsTrigBit are not cleared here, so they keep an earlier value if a
			// later description lacks those sources.
			_mDigitalInputStatus.NumOfDigInBits = 0;
			_mDigitalInputStatus.DigitalInMask = 0;
			_mDigitalInputStatus.FirstDigInput = 0;
			_mDigitalInputStatus.StimMarkTrigBit = 0;

			// Byte i of the reply describes bit i, and currentPin holds the matching single-bit
			// mask, 1 << i.
			for (var i = 0; i < 16; i++)					// up to 16 bits
			{
				//   T_subTypes:
				//   0: TTL internal strig mark
				//   1: Mains line trigger
				//   2: external TTL
				//   3: digital input
				//   4: digital output
				//   5: errno
				//   6: RangeSelector
				//   7: CoarseADCOffset
				//   8: StepTo
				//   254: Error
				//   255: nothing

				if ((T_subTypes)message.GetByte(i) == T_subTypes.BitSrcInput)
				{
					// Counts and masks are reset at the start of each call, so a second
					// description reply replaces the first.
					_mDigitalInputStatus.NumOfDigInBits += 1;
					// Each pin is a distinct power of two, so adding works like OR-ing. For
					// example, inputs on bits 0 and 2 give mask 1 + 4 = 5 and FirstDigInput = 1.
					_mDigitalInputStatus.DigitalInMask += currentPin;
					if (_mDigitalInputStatus.FirstDigInput == 0)
					{
						_mDigitalInputStatus.FirstDigInput = currentPin;
					}
				}
				if ((T_subTypes)message.GetByte(i) == T_subTypes.ExternalTtlBitSrc)
				{
					// Unlike StimMarkTrigBit, which keeps the first match, the last external TTL
					// bit found wins here, and the same holds for the mains bit below.
					_mDigitalInputStatus.ExtTrigBit = currentPin;
				}
				if ((T_subTypes)message.GetByte(i) == T_subTypes.LineTrigBitSrc)
				{
					_mDigitalInputStatus.MainsTrigBit = currentPin;
				}
				if ((T_subTypes)message.GetByte(i) == T_subTypes.StimMarkTrigBitSrc)
				{
					if (_mDigitalInputStatus.StimMarkTrigBit == 0)
					{
						_mDigitalInputStatus.StimMarkTrigBit = currentPin;
					}
				}
				// Every byte is stored as its BitSource, whatever the kind, so PinType records
				// unused and error bits too.
				_mDigitalInputStatus.PinType[i] = (BitSource)message.GetByte(i);
				currentPin *= 2;
			}
			// The masks go to the console and the trigger bits to the debug log, both in
			// hexadecimal.
			System.Console.Write(@" DigitalInMask = {0:x8}, FirstDigInput = {1:x8}, ", _mDigitalInputStatus.DigitalInMask, _mDigitalInputStatus.FirstDigInput);
			SolmeZa.DebugLogging.DebugWriteLine(SolmeZa.IssueLevelE.Info3, "ExtTrigBit = {0:x8}, LineTrigBit = {1:x8}, StimMarkTrigBit = {2:x8}", _mDigitalInputStatus.ExtTrigBit, _mDigitalInputStatus.MainsTrigBit,
			                                       _mDigitalInputStatus.StimMarkTrigBit);
		}
	}
}
