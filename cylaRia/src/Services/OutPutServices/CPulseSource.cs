/*
 * Sets up a pulse output made of an on-state and an off-state on a sampled output.
 * AddServicesPulseSource builds the table of the five messages this source accepts, and
 * CreateMessage wraps incoming data blocks for those actions. PrepareToSample reads the stimulator
 * settings and sends the base-class setup first. It then sends the on and off sample counts, the
 * start point and the pulse height, in that order, and logs each value sent.
 */
using System;

using cylaRia.USB;
using InterfaceFactoryNS.QuickSetSettings;
using SolmeZa;

namespace cylaRia.Services.OutPutServices
{
	public class CPulseSource : StimulatorSource
	{
		private SamplerOut _mParent;

		/// <summary>
		/// Sets the class id through the base constructor and the object name used in warning text;
		/// the parent is stored but not read anywhere else in this class.
		/// </summary>
		public CPulseSource(SamplerOut parent)
			: base(ObjectClassId.CPulseSource)
		{
			MObjectName = "cPulseSource";
			_mParent = parent;
		}

		/// <summary>
		/// Builds the message table under the CPulseSource class with COutSource as its parent
		/// class and registers five actions. SSetHeight takes an Int16 and the others take a
		/// Long32. Each replies SNoErrors with an Int16.
		/// </summary>
		public static USB.MessageClassDetails AddServicesPulseSource()
		{
			ObjectClassId thisClass = ObjectClassId.CPulseSource;
			USB.MessageClassDetails messageClassDetails = new USB.MessageClassDetails(thisClass, ObjectClassId.COutSource);

			messageClassDetails.Add(new USB.MessageDetails(thisClass,
						ActionType.SSetHeight,
						DataSignature.ParamInt16,
						ActionType.SNoErrors,
						DataSignature.ParamInt16,
						HardWareSupportE.All,
						"Sets the pulse height relative to the base level. Limited to ½ full scale swing. To obtain full scale swing use sSetLHeight.",
						MessageIdentifierType.KGeneralSenderId));

			messageClassDetails.Add(new USB.MessageDetails(thisClass,
						ActionType.SSetOnTime,
						DataSignature.ParamLong32,
						ActionType.SNoErrors,
						DataSignature.ParamInt16,
						HardWareSupportE.All,
						"Sets the number of samples in the base + height state.",
						MessageIdentifierType.KGeneralSenderId));

			messageClassDetails.Add(new USB.MessageDetails(thisClass,
						ActionType.SSetOffTime,
						DataSignature.ParamLong32,
						ActionType.SNoErrors,
						DataSignature.ParamInt16,
						HardWareSupportE.All,
						"Sets the number of samples in the base state.",
						MessageIdentifierType.KGeneralSenderId));

			messageClassDetails.Add(new USB.MessageDetails(thisClass,
						ActionType.SSetLHeight,
						DataSignature.ParamLong32,
						ActionType.SNoErrors,
						DataSignature.ParamInt16,
						HardWareSupportE.All,
						"Sets the pulse height relative to the base level.",
						MessageIdentifierType.KGeneralSenderId));

			messageClassDetails.Add(new USB.MessageDetails(thisClass,
						ActionType.SSetStartPoint,
						DataSignature.ParamLong32,
						ActionType.SNoErrors,
						DataSignature.ParamInt16,
						HardWareSupportE.All,
						"Sets the number of samples before pulses start. Defaults to zero.",
						MessageIdentifierType.KGeneralSenderId));
			return messageClassDetails;
		}

		/// <summary>
		/// Handles the five actions registered above by wrapping the block with this service's id
		/// and sender. Any other action goes to CreateMessageBase. The method returns null when a
		/// listed action arrives without MessageDetails.
		/// </summary>
		protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
		{
			MessageH tempMessage = null;

			switch (messageDataBlock.ActionMessage)
			{
				case ActionType.SSetHeight:
				case ActionType.SSetOnTime:
				case ActionType.SSetOffTime:
				case ActionType.SSetLHeight:
				case ActionType.SSetStartPoint:
					// A block with no MessageDetails only raises a warning, and tempMessage stays
					// null for the caller.
					if ((messageDataBlock != null) && messageDataBlock.MessageDetails != null)
					{
						tempMessage = new MessageH(ServiceId, messageDataBlock, SenderMessage);
					}
					else
					{
						DebugAssertError.Assert0EventMessage(EventE.Warning,
								  IssueLevelE.Warning,
								  (MObjectName + ": Stim,missing messageDataBlock.MessageDetails"));
					}
					break;

				default:
					// The class name passed here identifies this source in the base class's
					// handling of unlisted actions.
					tempMessage = CreateMessageBase(messageDataBlock, "cPulseSource");
					break;
			}
			return tempMessage;
		}

		/// <summary>
		/// The integer rate widens to double for the sample arithmetic, and the method reports
		/// success whatever the sends do.
		/// </summary>
		public override bool PrepareToSample(
				  OutPut_StimularSettings settings,
				  Int32 sampleRate,
				  GainValue outputGain)
		{
			SendMessgaes(settings, sampleRate, outputGain);
			return true;
		}

		private void SendMessgaes(OutPut_StimularSettings settings,
				  double samplingRate,
				  GainValue outputGain)
		{
			// Both flags stay true and are passed unchanged with every message this method sends.
			bool bWaitForNextScan = true;
			bool bLastSampleInterval = true;

			/*******************************************************
			 * After sweep delay
			 *******************************************************/
			double dAfterSweepDelayInSecs = settings.GetParameters(QSStimulatorKey.StimPeriod);

			/*******************************************************
			 * For Conditional Sweep Test Setup BaseClass
			 *******************************************************/
			SendMessgaesBase(settings, samplingRate, outputGain);

			/*******************************************************
			 * The pulses are on and off at the same sampling rate.
			 *******************************************************/
			double dPulseOnTimeinSecs = settings.GetParameters(QSStimulatorKey.StimPulseOnTime);
			double dPulseOffTimeinSecs = settings.GetParameters(QSStimulatorKey.StimPulseOffTime);
			double dStartTimeOffsetInSecs = settings.GetParameters(QSStimulatorKey.StimStartTime);

			// Multiplies the on-time setting by the rate, so the value acts as a duration:
			// 0.01 at 1000 samples/s gives 10 samples.
			int iOnSamples = (int)(dPulseOnTimeinSecs * samplingRate);

			// Stays at one sample unless the off-time setting spans more than one sample, which
			// keeps the assert below true for small or zero settings.
			int iOffSamples = 1;
			// Worked cases at 1000 samples/s: an off-time of 0.0005 gives 0.5, so the count stays
			// 1; an off-time of 0.05 gives 50 samples.
			if (dPulseOffTimeinSecs * samplingRate > 1)
				iOffSamples = (int)(dPulseOffTimeinSecs * samplingRate);
			DebugAssertError.Assert((iOffSamples >= 1), "Assert()");

			// sSetOnTime carries iOnSamples and sSetOffTime carries iOffSamples.
			SendMessagePulse(ActionType.SSetOnTime,
					  new DataPairs((object)iOnSamples), bWaitForNextScan, bLastSampleInterval);
			// Each log entry records the same value that was just sent, so the log can be matched
			// to the device traffic.
			DebugAssertError.LogEvent(EventE.MessageSent, IssueLevelE.Debug, ("sSetOnTime:" + iOnSamples.ToString()));

			SendMessagePulse(ActionType.SSetOffTime,
					  new DataPairs((object)iOffSamples), bWaitForNextScan, bLastSampleInterval);
			DebugAssertError.LogEvent(EventE.MessageSent, IssueLevelE.Debug, ("sSetOffTime:" + iOffSamples.ToString()));

			// The start-time setting is divided by 1000 before it is scaled by the rate. A setting
			// of 500 at 1000 samples/s gives 0.5 × 1000 = 500 samples, and the cast truncates any
			// fraction.
			Int32 startSamples = (int)((dStartTimeOffsetInSecs / 1000) * samplingRate);
			SendMessagePulse(ActionType.SSetStartPoint,
					  new DataPairs((object)startSamples), bWaitForNextScan, bLastSampleInterval);
			DebugAssertError.LogEvent(EventE.MessageSent, IssueLevelE.Debug, ("sSetStartPoint:" + (startSamples).ToString()));

			/*******************************************************
			 * Waveform Specific sSetLHeight
			 *******************************************************/
			double dPulseLevelinmV = settings.GetParameters(QSStimulatorKey.StimPulseLevel);
			// The level setting is multiplied by the gain's double value. ScaleUnitsToMlv then
			// converts that product with the same gain into what sSetLHeight carries. The
			// conversion is called again for the log line.
			double dPulseLevelQBits = dPulseLevelinmV * outputGain.GainDoubleValue();

			SendMessagePulse(ActionType.SSetLHeight,
				new DataPairs((object)(ScaleUnitsToMlv(dPulseLevelQBits, outputGain))),
				bWaitForNextScan, bLastSampleInterval);
			DebugAssertError.LogEvent(EventE.MessageSent, IssueLevelE.Debug,
									   "sSetLHeight :" + (ScaleUnitsToMlv(dPulseLevelQBits, outputGain)).ToString());

		}
	}
}
