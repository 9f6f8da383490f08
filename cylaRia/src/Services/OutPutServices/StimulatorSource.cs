/*
 * Base for output stimulator services. It holds parameter limits, converts stimulator settings
 * into sample counts and scaled 16-bit levels, and sends set-base, set-amplitude and set-period
 * messages through the engine factory. AddServicesStimulatorSource describes those three messages
 * for the COutSource class, and CreateMessageBase builds a MessageH only for them. Derived classes
 * implement PrepareToSample and use the protected helpers to turn a settings object, a sampling
 * rate and an output gain into messages.
 */
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using cylaRia.USB;
using cylaRia.Factory;
using HardWareSettings;
using System;
using SolmeZa;

namespace cylaRia.Services.OutPutServices
{
    public abstract class StimulatorSource : ServicesBase
    {
        #region constants
        /// <summary>
        /// Limits on pulses, steps, delay and pulse rates. The Triangle variants set separate
        /// minimums, and the Dsp frequency maximum is lower than the general one.
        /// </summary>
        public const int KMaxNumPulses = 2000;
        public const int KMaxNumSteps = 2000;
        public const double KMaxDelay = 100;
        public const double KMaxPulseFreqInHzMode = 10000;
        public const double KMaxPulseFreqInHzModeDsp = 200;
        public const double KMinPulseFreqInHzMode = 16.667E-6;
        public const double KMinPulseFreqInHzModeTriangle = 0.16667E-3;
        public const int KMaxPulsesPerMinuteInPpm = 240;
        public const double KMinPulsesPerMinuteInPpm = 0.001;
        public const double KMinPulsesPerMinuteInPpmTriangle = 0.01;
        public const int KMaxStepWidthInMs = 1;
        public const int KMaxStepWidthInS = 5;

        public const double KDefaultFrequency = 1.0;
        public const double KMinFreqDelta = 0.1;

        #endregion


        #region public methods
        public abstract bool PrepareToSample(OutPut_StimularSettings settings, int sampleRate, GainValue outputGain); 
        #endregion



        #region protected methods

        /// <summary>
        /// Reads the gain table at fixed index 5 and returns that gain's value.
        /// </summary>
        protected double MaximumOutput()
        {
            int gain = 5;
            return SolmeZa.eDAQGains.GainFromIndex(gain);
        }

        protected StimulatorSource(ObjectClassId className) : base(className)
    {
    }
        public uint NumberOfSamplesToWaitBeforeStarting(OutPut_StimularSettings settings, double samplingRate)
        {
            float seconds = (float)settings.GetParameters(QSStimulatorKey.InitialDelay);

            // A delay under 1E-4 in magnitude counts as no delay.
            if (Math.Abs(seconds) < 1E-4)
                return 0;

            // The delay is turned into seconds, multiplied by the sampling rate and truncated to
            // uint, so 2500 at 1000 samples/s gives 2500.
            return (uint)(seconds / 1E3 * samplingRate);
        }

        public uint NumberOfSamplesToRecordFor(OutPut_StimularSettings settings, double samplingRate)
        {
            // Always returns 0, whatever the settings or rate.
            return 0;
         
        }

        public static MessageClassDetails AddServicesStimulatorSource()
        {

            // Each entry takes a parameter of the given signature and expects an SNoErrors reply
            // carrying an Int16. The period takes a 32-bit value, while base and amplitude take
            // 16-bit values.
            ObjectClassId objid = ObjectClassId.COutSource;
            MessageClassDetails messageClassDetails =
              new MessageClassDetails(objid, ObjectClassId.CMessageHandler);

            messageClassDetails.Add(
              new MessageDetails(
                objid,
                ActionType.SSetBase, DataSignature.ParamInt16,
                ActionType.SNoErrors, DataSignature.ParamInt16,
                HardWareSupportE.All,
                "Sets the base level at which the output starts.",
                MessageIdentifierType.KGeneralSenderId));

            messageClassDetails.Add(
              new MessageDetails(
                objid,
                ActionType.SSetAmplitude, DataSignature.ParamInt16,
                ActionType.SNoErrors, DataSignature.ParamInt16,
                HardWareSupportE.All,
                "Sets the source peak-to-peak amplitude to parameter.",
                MessageIdentifierType.KGeneralSenderId));

            messageClassDetails.Add(
              new MessageDetails(
                objid,
                ActionType.SSetPeriod, DataSignature.ParamLong32,
                ActionType.SNoErrors, DataSignature.ParamInt16,
                HardWareSupportE.All,
                "Sets the source period in number of samples.",
                MessageIdentifierType.KGeneralSenderId));

            return messageClassDetails;
        }

        protected MessageH CreateMessageBase(MessageDataBlock messageDataBlock, string calledFromName)
        {
            MessageH retMessage = null;

            // Only the three set actions produce a message, and only when the block carries
            // message details. Anything else logs a warning and returns null.
            switch (messageDataBlock.ActionMessage)
            {
                case ActionType.SSetBase:
                case ActionType.SSetPeriod:
                case ActionType.SSetAmplitude:
                    if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                    {
                        retMessage = new MessageH(ServiceId, messageDataBlock, this.SenderMessage);
                    }
                    else
                    {
                        DebugAssertError.Assert0EventMessage(EventE.OutpputStimulator, IssueLevelE.Warning, MObjectName + ": Stimulator, missing messageDataBlock.MessageDetails");
                    }
                    break;
                default:
                    DebugAssertError.Assert0EventMessage(EventE.OutpputStimulator, IssueLevelE.Warning, calledFromName + "::StimulatorSource::CreateMessage, unknown message asked for, " + messageDataBlock.ActionMessage.ToString());
                    break;
            }

            return retMessage;
        }

        protected override MessageDataBlock ProcessReply(MessageBuffer message)
        {
            MessageDataBlock retMessageDataBlock = null;
            ActionType returnAction = message.GetAction();

            // Replies are not decoded here: the method asserts and returns null.
            DebugAssertError.Assert0("Assert0()");

            return retMessageDataBlock;
        }

        /// <summary>
        /// Returns the dirty flag. It comes back unchanged when ok is false, in which case nothing
        /// is sent, and also when the reply is null or has errors. It comes back false after a
        /// reply without errors.
        /// </summary>
        protected bool SendMessagePulse(ActionType action, DataPairs data, bool dirty, bool ok)
        {
            MessageDataBlock reply = null;
            if (!ok)
                return dirty;
            reply = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(ServiceId, action, data);
            if (!ok || reply == null || reply.Errors())
                ok = false;
            else
                dirty = false;
            return dirty;
        }

    protected void SendMessgaesBase(OutPut_StimularSettings data, double samplingRate, GainValue outputGain)
    {
        bool dirty = true;
       
        // The base level is multiplied by the output gain and then divided by it again inside
        // ScaleUnitsToMlv. The value sent is therefore the base level times K1VoltTo16Bit,
        // truncated.
        float baseLevel = (float)data.GetParameters(QSStimulatorKey.BaseLevelZ);

        bool ok = true;


        SendMessagePulse(ActionType.SSetBase,
                         new DataPairs(ScaleUnitsToMlv(baseLevel * outputGain.GainDoubleValue(), outputGain)),
                         dirty, ok);

        DebugAssertError.LogEvent(EventE.TemporyInformtion, IssueLevelE.Debug, "sSetBase:" + ScaleUnitsToMlv(baseLevel * outputGain.GainDoubleValue(), outputGain).ToString());
    }

    /// <summary>
    /// Number of samples in one cycle of the stimulator frequency at the given sampling rate.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="samplingRate"></param>
    protected int GetCycleSamples(OutPut_StimularSettings data, double samplingRate)
    {
        // Rounds samples per cycle to the nearest whole number by adding 0.5 before truncating.
        // For example, 3 Hz at 1000 samples/s gives 333.3 + 0.5, which becomes 333, and the
        // default 1 Hz gives 1000.
        return (int)((1f / (float)data.GetParameters(QSStimulatorKey.Frequency) * samplingRate) + 0.5);
    }

    protected static int ScaleUnitsToMlv(double units, GainValue maxGain)
    {
        // Scales by K1VoltTo16Bit per unit of gain and truncates toward zero, so negative results
        // are rounded up.
        return (int)(units * K1VoltTo16Bit / maxGain.GainDoubleValue());
    }

        protected static float GetInitialDelaySeconds(OutPut_StimularSettings settings)
        {
            float seconds = (float)settings.GetParameters(QSStimulatorKey.InitialDelay);
            // Divides the stored InitialDelay by 1000, the same scaling
            // NumberOfSamplesToWaitBeforeStarting uses.
            return seconds / 1000;
        }

        protected static int GetAmplitudeMlv(OutPut_StimularSettings settings, GainValue outputGain)
        {
            float stepHeightInUnits = (float)settings.GetParameters(QSStimulatorKey.AmplitudeV);
            // As with the base level, the gain cancels inside ScaleUnitsToMlv, leaving the
            // amplitude times K1VoltTo16Bit.
            double units = stepHeightInUnits * outputGain.GainDoubleValue();
            return ScaleUnitsToMlv(units, outputGain);
        }
    #endregion 
    }

}
