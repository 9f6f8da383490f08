/*
 * Configures a pulse-ramp stimulator output. A static method registers the five ramp-specific
 * message kinds and their parameter signatures. CreateMessage builds messages for those kinds and
 * hands every other kind to the base class. PrepareToSample turns stimulator settings, sample rate
 * and output gain into a fixed order of outgoing messages, with the base settings sent first. The
 * ramp steps on every sample, so the per-step increment is the total amplitude divided by the
 * cycle length in samples, sent through Fixed as a value scaled by 65535.
 */
#region using

using System;
using System.Linq;
using System.Text;
using cylaRia.Services;
using cylaRia.Services.OutPutServices;
using cylaRia.USB;
using SolmeZa;
using InterfaceFactoryNS;
using InterfaceFactoryNS.QuickSetSettings;

#endregion

namespace cylaRia.Services.OutPutServices
{
    public class CRampSource : StimulatorSource
    {
        /// <summary>
        /// Owning sampler output, kept from construction.
        /// </summary>
        private SamplerOut       _mParent;

        /// <summary>
        /// Registers under the pulse-ramp class id and sets the object name that prefixes error
        /// text built in CreateMessage.
        /// </summary>
        public CRampSource(SamplerOut parent) : base(ObjectClassId.CPulseRampSource)
        {
            MObjectName = "cPulseRampSource";
            _mParent = parent;
        }

        /// <summary>
        /// Builds the message table for the ramp class, paired with the output-source class id.
        /// Each of the five actions takes a 32-bit parameter, replies with SNoErrors carrying a
        /// 16-bit value, and applies to all hardware.
        /// </summary>
        public static MessageClassDetails AddServicesRampSource()
        {
            ObjectClassId objectClassId = ObjectClassId.CPulseRampSource;
            MessageClassDetails messageDetails = new MessageClassDetails(objectClassId, ObjectClassId.COutSource);

            messageDetails.Add(new MessageDetails(objectClassId, ActionType.SSetStepLen,
                 DataSignature.ParamLong32, ActionType.SNoErrors, DataSignature.ParamInt16,
                          HardWareSupportE.All, "Sets the number of samples per step .", MessageIdentifierType.KGeneralSenderId));

            messageDetails.Add(new MessageDetails(objectClassId, ActionType.SSetPulseWidth,
                 DataSignature.ParamLong32, ActionType.SNoErrors, DataSignature.ParamInt16,
                          HardWareSupportE.All, "Sets the pulse width in number of samples. The pulse width should be less than or equal to the step length."
                                                , MessageIdentifierType.KGeneralSenderId));

            messageDetails.Add(new MessageDetails(objectClassId, ActionType.SSetFirstStepLen,
                 DataSignature.ParamLong32, ActionType.SNoErrors, DataSignature.ParamInt16,
                          HardWareSupportE.All, "sSetFirstStepLen sets the first step time independently of the time for subsequent steps. "
                                                , MessageIdentifierType.KGeneralSenderId));

            messageDetails.Add(new MessageDetails(objectClassId, ActionType.SSetStepSize,
                 DataSignature.ParamLong32, ActionType.SNoErrors, DataSignature.ParamInt16,
                          HardWareSupportE.All, "Sets the increment per step as a 16.16 fixed binary point value."
                                                , MessageIdentifierType.KGeneralSenderId));

            messageDetails.Add(new MessageDetails(objectClassId, ActionType.SSetBigStepSize,
                 DataSignature.ParamLong32, ActionType.SNoErrors, DataSignature.ParamInt16,
                          HardWareSupportE.All, "Provides an additional 32 bit integer value to be added to the output accumulator at each step."
                                                , MessageIdentifierType.KGeneralSenderId));

            return messageDetails;
        }

        #region message overloads

        protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
        {
            MessageH message = null;

            // The five ramp actions get a message built directly from the block; any other action
            // falls back to the base factory.
            switch (messageDataBlock.ActionMessage)
            {
                case ActionType.SSetStepLen  :
                case ActionType.SSetStepSize :
                case ActionType.SSetBigStepSize:
                case ActionType.SSetPulseWidth:
                case ActionType.SSetFirstStepLen :
                    // Without MessageDetails no message is created, an error event is raised and
                    // null is returned to the caller.
                    if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                    {
                        message = new MessageH(ServiceId, messageDataBlock, SenderMessage);
                    }
                    else
                    { 
                        DebugAssertError.Assert0EventMessage(EventE.Mismatch, IssueLevelE.Error, MObjectName + " Stim: missing messageDataBlock.MessageDetails");
                    }
                    break;


                default:
                    message = CreateMessageBase(messageDataBlock, MObjectName);
                    break;
            }   
            return message;
        }
       
        #region Prepare for sampling

        /// <summary>
        /// Returns true regardless of settings, since SendMessgaes produces no result to check.
        /// </summary>
        public override bool PrepareToSample(OutPut_StimularSettings settings, int sampleRate, GainValue outputGain)
        {
            SendMessgaes(settings, sampleRate, outputGain);
            return true;
        }

        private void SendMessgaes(OutPut_StimularSettings data, double samplingRate, GainValue outputGain)
        {
            // Every message below is sent with both notify and writeAGlance set.
            bool notify = true;
            bool writeAGlance = true;

            // Because this stays false, the first step spans the initial delay plus one step
            // length.
            bool noInitialDelay = false;
            // Step length and pulse width of one sample make the output step on every sample.
            uint stepLength = 1;
            uint pulseWidth = 1;

            // Delay seconds become samples rounded to nearest: 0.25 s at 1000 Hz gives 250, so
            // initialRampSamples is 251.
            uint initialSamples = (uint)(GetInitialDelaySeconds(data) * samplingRate + 0.5);
            int initialRampSamples = (int)(noInitialDelay ? initialSamples : initialSamples + stepLength);

            int cycleSamples = GetCycleSamples(data, samplingRate);

            // Per-step increment, for example an amplitude of 1000 over 500 cycle samples gives
            // 2.0.
            double outputMagnitudeMlv = (double)GetAmplitudeMlv(data, outputGain)/(double) cycleSamples;

            // Please make sure you pass the correct Sample Rate that represents sampling frequency.
            SendMessgaesBase(data, samplingRate, outputGain);

            // The period covers one cycle plus the first step, for example 500 + 251 = 751
            // samples, while the log line reports only the cycle part.
            SendMessagePulse(ActionType.SSetPeriod,
                                new DataPairs(
                                GetCycleSamples(data, samplingRate) + initialRampSamples),
                                notify, writeAGlance);
            DebugAssertError.LogEvent(EventE.Init, IssueLevelE.Debug, "sSetPeriod :" + GetCycleSamples(data, samplingRate).ToString());

            SendMessagePulse(ActionType.SSetStepLen,
                                new DataPairs(
                                stepLength),
                                notify, writeAGlance);
            DebugAssertError.LogEvent(EventE.Init, IssueLevelE.Debug, "sSetStepLen :" + stepLength.ToString());

            SendMessagePulse(ActionType.SSetPulseWidth,
                                new DataPairs(
                                pulseWidth),
                                notify, writeAGlance);
            DebugAssertError.LogEvent(EventE.Init, IssueLevelE.Debug, "sSetPulseWidth :" + pulseWidth.ToString());

            SendMessagePulse(ActionType.SSetFirstStepLen,
                                new DataPairs(
                                initialRampSamples),
                                notify, writeAGlance);
            DebugAssertError.LogEvent(EventE.Init, IssueLevelE.Debug, "sSetFirstStepLen :" + initialRampSamples.ToString());

            int bigStepSizeInt = 0;
            float bigStepSizeFloat = 0;

            // With a one-sample cycle, the whole amplitude goes into the integer big step and the
            // fixed-point step stays zero. Otherwise the increment goes only into the fixed-point
            // step and the big step is sent as zero.
            if (cycleSamples == 1)
            {
                bigStepSizeInt = (int)outputMagnitudeMlv;
            }
            else
            {
                bigStepSizeFloat = (float)outputMagnitudeMlv;
            }

            SendMessagePulse(ActionType.SSetBigStepSize,
                                new DataPairs(
                                bigStepSizeInt),
                                notify, writeAGlance);
            DebugAssertError.LogEvent(EventE.Init, IssueLevelE.Debug, "sSetBigStepSize :" + bigStepSizeInt.ToString());


            // An increment of 2.0 becomes 2 * 65535 + 0.5, truncated to 131070.
            Fixed stepSize = new Fixed(bigStepSizeFloat);
            SendMessagePulse(ActionType.SSetStepSize,
                                new DataPairs(
                                stepSize.Data),
                                notify, writeAGlance);
            DebugAssertError.LogEvent(EventE.Init, IssueLevelE.Debug, "sSetStepSize :" + bigStepSizeFloat.ToString(System.Globalization.CultureInfo.InvariantCulture));
            DebugAssertError.LogEvent(EventE.Init, IssueLevelE.Debug, "sSetStepSize::Fixed :" + stepSize.Data.ToString());
        }
        #endregion Prepare for sampling
        #endregion message overloads
    }
    /// <summary>
    /// Converts a float into an int scaled by 65535. Adding 0.5 before the cast rounds non-negative
    /// values to nearest, while negatives are truncated toward zero after the shift, so -1.0 gives
    /// -65534.
    /// </summary>
    public class Fixed
    {
        public int Data { get; private set; }
        public Fixed(float value)
        {
            // The byte array feeds only the size check, confirming that the scaled int converts to
            // four bytes.
            byte[] original = BitConverter.GetBytes((int)((double)value * 65535 + 0.5));
            DebugAssertError.AssertAndLog(original.Length == 4, "Fixed, expected an array of size 4");
            Data = (int)((double)value * 65535 + 0.5);
        }
    }
}
