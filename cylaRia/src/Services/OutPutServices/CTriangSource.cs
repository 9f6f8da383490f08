/*
 * Sets up a triangle-wave stimulator output. AddServicesTriangSource builds the command table for
 * base, period, amplitude and start point. CreateMessage builds messages for those four actions
 * and hands any other action to the base class. PrepareToSample first sends the base-class setup
 * through SendMessgaesBase, then the period and the amplitude. The start delay is converted to
 * samples but is not sent, and no base message is sent from this class.
 */
using System;

using cylaRia.USB;
using InterfaceFactoryNS.QuickSetSettings;
using SolmeZa;

namespace cylaRia.Services.OutPutServices
{
	/// <summary>
	/// Triangle waveform defined by a period in samples and a peak-to-peak amplitude.
	/// </summary>
	public class CTriangSource : StimulatorSource
	{
		private SamplerOut _mParent;

		public CTriangSource(SamplerOut parent)
			: base(ObjectClassId.CTriangSource)
		{
			MObjectName = "cTriangSource";
			_mParent = parent;
		}

		public static USB.MessageClassDetails AddServicesTriangSource()
		{
			ObjectClassId thisClass = ObjectClassId.CTriangSource;
			USB.MessageClassDetails messageClassDetails = new USB.MessageClassDetails(thisClass, ObjectClassId.COutSource);

			messageClassDetails.Add(new USB.MessageDetails(thisClass,
						ActionType.SSetBase,
						DataSignature.ParamInt16,
						ActionType.SNoErrors,
						DataSignature.ParamInt16,
						HardWareSupportE.All,
						"Sets the base level at which the output starts.",
						MessageIdentifierType.KGeneralSenderId));

			// The period takes a 32-bit parameter while base and amplitude take 16-bit ones, so a
			// long period in samples still fits in its message.
			messageClassDetails.Add(new USB.MessageDetails(thisClass,
						ActionType.SSetPeriod,
						DataSignature.ParamLong32,
						ActionType.SNoErrors,
						DataSignature.ParamInt16,
						HardWareSupportE.All,
						"Sets the source period in number of samples.",
						MessageIdentifierType.KGeneralSenderId));


			messageClassDetails.Add(new USB.MessageDetails(thisClass,
						ActionType.SSetAmplitude,
						DataSignature.ParamInt16,
						ActionType.SNoErrors,
						DataSignature.ParamInt16,
						HardWareSupportE.All,
						"Sets the source peak-to-peak amplitude to parameter.",
						MessageIdentifierType.KGeneralSenderId));

			messageClassDetails.Add(new USB.MessageDetails(thisClass,
						ActionType.SSetStartPoint,
						DataSignature.ParamLong32,
						ActionType.SNoErrors,
						DataSignature.ParamInt16,
						HardWareSupportE.All,
						"Sets the number of samples before pulses start. Defaults to zero.",
						MessageIdentifierType.KGeneralSenderId));
			// Each call builds and returns a new table; nothing is cached on the class.
			return messageClassDetails;
		}

		/// <summary>
		/// A null block throws at the switch before the null test runs; a missing MessageDetails
		/// logs a warning and returns null.
		/// </summary>
		protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
		{
			MessageH tempMessage = null;

			switch (messageDataBlock.ActionMessage)
			{
				case ActionType.SSetBase:
				case ActionType.SSetStartPoint:
				case ActionType.SSetPeriod:
				case ActionType.SSetAmplitude:
					if ((messageDataBlock != null) && messageDataBlock.MessageDetails != null)
					{
						tempMessage = new MessageH(ServiceId, messageDataBlock, SenderMessage);
					}
					else
					{
						DebugAssertError.Assert0EventMessage(EventE.Warning,
								  IssueLevelE.Warning,
								  MObjectName + " Stim: missing messageDataBlock.MessageDetails");
					}
					break;

				default:
					// Passes MObjectName, which the constructor set to "cTriangSource", as the
					// name for the base-class message builder.
					tempMessage = CreateMessageBase(messageDataBlock, MObjectName);
					break;
			}
			return tempMessage;
		}

		/// <summary>
		/// The int sample rate is widened to double for the helper, and the result is always true
		/// whatever the sends do.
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
			// Both flags are fixed at true and passed unchanged to every message sent below.
			bool bWaitForNextScan = true;
			bool bLastSampleInterval = true;

			/*******************************************************
			 * Start time
			 *******************************************************/
			uint startSamples = (uint)(StimulatorSource.GetInitialDelaySeconds(settings) * samplingRate + 0.5);

			// GetCycleSamples is evaluated here and again for the period message and its log
			// entry, so all three use the same settings and rate and give the same count.
			int iCycleSamples = GetCycleSamples(settings, samplingRate);
			// Per-sample increment computed but never sent; a zero cycle count gives infinity or
			// NaN here without throwing.
			double dStepInc = (double)StimulatorSource.GetAmplitudeMlv(settings, outputGain) / (double)iCycleSamples;

			/*******************************************************
			 * For Conditional Sweep Test Setup BaseClass
			 *******************************************************/
			SendMessgaesBase(settings, samplingRate, outputGain);

			/*******************************************************
			 * Waveform Specific sSetPeriod & sSetAmplitude
			 *******************************************************/
			SendMessagePulse(ActionType.SSetPeriod,
				new DataPairs((object)GetCycleSamples(settings, samplingRate)),
				bWaitForNextScan, bLastSampleInterval);
			// The period is logged after it is sent; the amplitude message that follows has no log
			// entry.
			DebugAssertError.LogEvent(EventE.MessageSent, IssueLevelE.Debug,
				"sSetPeriod :" + GetCycleSamples(settings, samplingRate).ToString());

			// Sent as the whole peak-to-peak amplitude; the device spreads it over the period.
			int amplitude = StimulatorSource.GetAmplitudeMlv(settings, outputGain);
			// The amplitude goes out as the int returned by GetAmplitudeMlv, which already takes
			// the output gain into account, and it is the last message sent for this waveform.
			SendMessagePulse(ActionType.SSetAmplitude,
				new DataPairs((object)amplitude),
				bWaitForNextScan, bLastSampleInterval);
		}
	}
}
