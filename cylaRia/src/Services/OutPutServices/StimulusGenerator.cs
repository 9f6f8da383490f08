/*
 * Holds a stimulus waveform as a capped list of 16-bit samples. The generator exposes that list
 * through IStimulusGenerator, fixed to channel 1 with both Format and Filler set to fromProc.
 */
namespace cylaRia.Services.OutPutServices
{
	class ImageSpec
	{
		const uint MaxSize = 16*1000;
		bool logEvent;

		public System.Collections.Generic.List<short> Samples { get; private set; }

		public ImageSpec()
		{
			Samples = new System.Collections.Generic.List<short>();
		}


		public void AddValue(short nextValue)
		{
			// Once 16000 samples are stored, further values are dropped. The warning is logged
			// only the first time, per ImageSpec instance.
			if (Samples.Count>=MaxSize)
			{
				if (!logEvent)
				{
					logEvent = true;
					SolmeZa.DebugAssertError.LogEvent(SolmeZa.EventE.StateRead, SolmeZa.IssueLevelE.Warning, "ImageSpec:AddValue - to many");
				}

			}
			else
			{
				Samples.Add(nextValue);
			}

		}
	}

	class StimulusGenerator : IStimulusGenerator
	{
		public StimulusGenerator()
		{
			Channel = 1;
			Format = SampleSourceE.fromProc;
			Filler = SampleSourceE.fromProc;

			ImageSpec = new ImageSpec();
		}

		#region IStimulusGenerator Members

		public short Channel { get; private set; }

		public SampleSourceE Format { get; private set; }

		public SampleSourceE Filler { get; private set; }

		public ImageSpec ImageSpec { get; private set; }
		#endregion

		#region IImageSource Members

		public short Format16 {
			get { return (short)Format; }
		}

		public short Filler16 {
			get { return (short)Filler; }
		}

		/// <summary>
		/// Reads the count straight from the list, so it never exceeds the 16000 cap.
		/// </summary>
		public int TotalSamples {
			get { return ImageSpec.Samples.Count; }
		}

		public short Sample(int index) {
			return ImageSpec.Samples[index];
		}

		#endregion
	}
}
