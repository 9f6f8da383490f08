/*
 * Sets up a stepped ramp output on a sampled output. AddServicesPulseSource registers the seven
 * messages this source accepts, and CreateMessage wraps incoming data blocks for them.
 * PrepareToSample converts the settings into sample counts and a fixed-point increment per step.
 * It sends them after the base-class setup, in this order: step length, period, pulse width, first
 * step length, step size and big step size.
 */
using System;

using cylaRia.USB;
using InterfaceFactoryNS.QuickSetSettings;
using SolmeZa;


namespace cylaRia.Services.OutPutServices
{
	public class cPulseRampSource : StimulatorSource
	{
		private SamplerOut _mParent;

		/// <summary>
		/// Sets the class id through the base constructor and the object name used in warnings; the
		/// parent is stored but not read elsewhere in this class.
		/// </summary>
		public cPulseRampSource(SamplerOut parent)
			: base(ObjectClassId.CPulseRampSource)
		{
			MObjectName = "cPulseRampSource";
			_mParent = parent;
		}

		/// <summary>
		/// Registers seven actions. SSetBase takes an Int16 and the rest take a Long32. Each
		/// replies SNoErrors with an Int16, with COutSource as the parent class.
		/// </summary>
		public static USB.MessageClassDetails AddServicesPulseSource()
		{
			ObjectClassId thisClass = ObjectClassId.CPulseSource;
			USB.MessageClassDetails messageClassDetails = new USB.MessageClassDetails(thisClass, ObjectClassId.COutSource);



			messageClassDetails.Add(new USB.MessageDetails(thisClass,
						ActionType.SSetBase,
						DataSignature.ParamInt16,
						ActionType.SNoErrors,
						DataSignature.ParamInt16,
						HardWareSupportE.All,
						"Sets the base level at which the output starts.",
						MessageIdentifierType.KGeneralSenderId));

			messageClassDetails.Add(new USB.MessageDetails(thisClass,
						ActionType.SSetPeriod,
						DataSignature.ParamLong32,
						ActionType.SNoErrors,
						DataSignature.ParamInt16,
						HardWareSupportE.All,
						"Sets the source period in number of samples.",
						MessageIdentifierType.KGeneralSenderId));

			messageClassDetails.Add(new USB.MessageDetails(thisClass,
						ActionType.SSetStepLen,
						DataSignature.ParamLong32,
						ActionType.SNoErrors,
						DataSignature.ParamInt16,
						HardWareSupportE.All,
						"Sets the number of samples per step .",
						MessageIdentifierType.KGeneralSenderId));

			messageClassDetails.Add(new USB.MessageDetails(thisClass,
						ActionType.SSetStepSize,
						DataSignature.ParamLong32,
						ActionType.SNoErrors,
						DataSignature.ParamInt16,
						HardWareSupportE.All,
						"Sets the increment per step as a 16.16 fixed binary point value.",
						MessageIdentifierType.KGeneralSenderId));

			messageClassDetails.Add(new USB.MessageDetails(thisClass,
						ActionType.SSetBigStepSize,
						DataSignature.ParamLong32,
						ActionType.SNoErrors,
						DataSignature.ParamInt16,
						HardWareSupportE.All,
						"Provides an additional 32 bit integer value to be added to the output accumulator at each step.",
						MessageIdentifierType.KGeneralSenderId));

			messageClassDetails.Add(new USB.MessageDetails(thisClass,
						ActionType.SSetPulseWidth,
						DataSignature.ParamLong32,
						ActionType.SNoErrors,
						DataSignature.ParamInt16,
						HardWareSupportE.All,
						"Sets the pulse width in number of samples. The pulse width should be less than or equal to the step length.",
						MessageIdentifierType.KGeneralSenderId));

			messageClassDetails.Add(new USB.MessageDetails(thisClass,
						ActionType.SSetFirstStepLen,
						DataSignature.ParamLong32,
						ActionType.SNoErrors,
						DataSignature.ParamInt16,
						HardWareSupportE.All,
						"sSetFirstStepLen sets the first step time independently of the time for subsequent steps. ",
						MessageIdentifierType.KGeneralSenderId));

			return messageClassDetails;
		}

		/// <summary>
		/// Wraps blocks for the seven registered actions with this service's id and sender. Other
		/// actions go to CreateMessageBase. The method returns null after a warning when a listed
		/// action has no MessageDetails.
		/// </summary>
		protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
		{
			MessageH tempMessage = null;

			switch (messageDataBlock.ActionMessage)
			{
				case ActionType.SSetBase:
				case ActionType.SSetPeriod:
				case ActionType.SSetStepLen:
				case ActionType.SSetStepSize:
				case ActionType.SSetBigStepSize:
				case ActionType.SSetPulseWidth:
				case ActionType.SSetFirstStepLen:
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
					tempMessage = CreateMessageBase(messageDataBlock, "cPulseRampSource");
					break;
			}
			return tempMessage;
		}

		/// <summary>
		/// The integer rate widens to double, and the method reports true regardless of what the
		/// sends do.
		/// </summary>
		public override bool PrepareToSample(
				  OutPut_StimularSettings settings,
				  Int32 sampleRate,
				  GainValue outputGain)
		{
			SendMessgaes(settings, sampleRate, outputGain);
			return true;
		}

		#region from DaqUSB

		private void SetPretriggerSamples(long samples)
		{
			return;
		}

		private void SetPulseWidth(double pulseWidth)
		{
			return;
		}
		#endregion


		private void SendMessgaes(OutPut_StimularSettings settings,
				  double samplingRate,
				  GainValue outputGain)
		{
			// Both flags stay true for every message below; bLastSampleInterval also selects the
			// first-step length further down.
			bool bWaitForNextScan = true;
			bool bLastSampleInterval = true;
			double dPretriggerSamples = 0;
			double dheightantiTransitionTime = 1000; /*   Antitransion Time * */
			// The amplitude is split across this many steps, so the ramp reaches it in two
			// increments.
			int iMaxStepsPerPeriod = 2;

			/*******************************************************
			 * Miscellaneous Parameters
			 *******************************************************/
			uint stepSamples;

			// Rounds to the nearest sample before the antitransition time is cleared. At 1000
			// samples/s this gives 1000 × 1000 + 0.5, which truncates to 1,000,000 samples per
			// step.
			stepSamples = (uint)(dheightantiTransitionTime * samplingRate + 0.5);
			dheightantiTransitionTime = 0;				 // No antitransition until we have a bug free on/off message
			// With a pretrigger of 0 the rounded value is 0.5. The clamp keeps it under
			// Int32.MaxValue, and since 0.5 is below 1 the value passed on is 0.
			dPretriggerSamples = (dPretriggerSamples * samplingRate) + 0.5;
			dPretriggerSamples = (dPretriggerSamples <= (Int32.MaxValue - 1)) ? dPretriggerSamples : (Int32.MaxValue - 1);
			SetPretriggerSamples((long)((dPretriggerSamples >= 1) ? dPretriggerSamples : 0));

			if (dheightantiTransitionTime > stepSamples)
			{ /* For 16 bit table entries */
				SetPulseWidth(stepSamples);
			}
			// The antitransition time is now zero, so the pulse width rounds to 0 and
			// sSetPulseWidth carries 0.
			uint cPulseWidth = (uint)(dheightantiTransitionTime * samplingRate + 0.5);

			/*******************************************************
			 * Start time
			 *******************************************************/
			uint dStartSamples = (uint)(StimulatorSource.GetInitialDelaySeconds(settings) * samplingRate + 0.5);
			// The initial delay is rounded to samples: 0.2 s at 1000 samples/s gives 200.5, which
			// becomes 200. Because bLastSampleInterval is true, the first step length equals this
			// delay and the step length is not added.
			uint dFirstsStepLength = bLastSampleInterval ? dStartSamples : dStartSamples + stepSamples;

			// The base-class setup is sent before any ramp-specific message.
			SendMessgaesBase(settings, samplingRate, outputGain);
			/*******************************************************
			 * The pulses are on and off at the same sampling rate.
			 *******************************************************/
			SendMessagePulse(ActionType.SSetStepLen,
					  new DataPairs((object)stepSamples), bWaitForNextScan, bLastSampleInterval);
			DebugAssertError.LogEvent(EventE.MessageSent, IssueLevelE.Debug, ("sSetStepLen :" + stepSamples.ToString()));

			// GetCycleSamples is evaluated once for the message and again for the log line.
			SendMessagePulse(ActionType.SSetPeriod,
					  new DataPairs((object)GetCycleSamples(settings, samplingRate)), bWaitForNextScan, bLastSampleInterval);
			DebugAssertError.LogEvent(EventE.MessageSent, IssueLevelE.Debug, ("sSetPeriod :" + GetCycleSamples(settings, samplingRate).ToString()));

			SendMessagePulse(ActionType.SSetPulseWidth,
				new DataPairs((object)(cPulseWidth)), bWaitForNextScan, bLastSampleInterval);
			DebugAssertError.LogEvent(EventE.MessageSent, IssueLevelE.Debug, ("sSetPulseWidth :" + (cPulseWidth).ToString()));

			SendMessagePulse(ActionType.SSetFirstStepLen,
					  new DataPairs((object)(dFirstsStepLength)), bWaitForNextScan, bLastSampleInterval);
			DebugAssertError.LogEvent(EventE.MessageSent, IssueLevelE.Debug, ("sSetFirstStepLen :" + (dFirstsStepLength).ToString()));

			/*******************************************************
			 * Waveform Specific sSetSetp
			 *******************************************************/
			int dPulseTickBase = 0;
			// The amplitude is split evenly over the two steps: an amplitude of 1000 gives a 500
			// increment per step.
			double StepInc = (double)StimulatorSource.GetAmplitudeMlv(settings, outputGain) / (double)iMaxStepsPerPeriod;

			// The increment is narrowed to float and converted to Fixed. Its Data is what
			// sSetStepSize carries, which the registration describes as a 16.16 fixed binary point
			// value.
			Fixed stepSize = new Fixed((float)StepInc);
			SendMessagePulse(ActionType.SSetStepSize,
					  new DataPairs((object)stepSize.Data), bWaitForNextScan, bLastSampleInterval);

			// The big step adds nothing here, because dPulseTickBase is 0 and the whole increment
			// comes from the fixed-point step size.
			SendMessagePulse(ActionType.SSetBigStepSize,
					   new DataPairs((object)dPulseTickBase), bWaitForNextScan, bLastSampleInterval);
			DebugAssertError.LogEvent(EventE.MessageSent, IssueLevelE.Debug, ("sSetBigStepSize :" + dPulseTickBase.ToString()));
		}

	}
}
