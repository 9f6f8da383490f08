using System;

using cylaRia.USB;
using InterfaceFactoryNS.QuickSetSettings;
using SolmeZa;

namespace cylaRia.Services.OutPutServices
{
	/// <summary>
	/// Sine waveform defined by a period in samples and a peak-to-peak amplitude, on the base level.
	/// It uses the generic source messages of the COutSource table.
	/// </summary>
	public class CSineSource : StimulatorSource
	{
		public CSineSource(SamplerOut parent)
			: base(ObjectClassId.CSineSource)
		{
			MObjectName = "cSineSource";
		}

		public static MessageClassDetails AddServicesSineSource()
		{
			return new MessageClassDetails(ObjectClassId.CSineSource, ObjectClassId.COutSource);
		}

		protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
		{
			return CreateMessageBase(messageDataBlock, MObjectName);
		}

		public override bool PrepareToSample(OutPut_StimularSettings settings, Int32 sampleRate, GainValue outputGain)
		{
			SendMessgaesBase(settings, sampleRate, outputGain);
			SendMessagePulse(ActionType.SSetPeriod, new DataPairs((object)GetCycleSamples(settings, sampleRate)), true, true);
			SendMessagePulse(ActionType.SSetAmplitude, new DataPairs((object)GetAmplitudeMlv(settings, outputGain)), true, true);
			return true;
		}
	}
}
