namespace cylaRia.Device.FrontEnds.C4D
{
	/// <summary>
	/// Programmable gain of the C4D amplifier; the value is written as is into the PGA bits.
	/// </summary>
	public enum C4DGain
	{
		BitC4DPgaX1 = 0,
		BitC4DPgaX10 = 1,
		BitC4DPgaX100 = 2,
		BitC4DPgaX1000 = 3
	}

	/// <summary>
	/// Lines of control port 1 that drive the AD5932 waveform generator.
	/// </summary>
	public enum OutPutBit
	{
		Ad5932Ctrl,
		Ad5932Sclk,
		Ad5932Sdata,
		Ad5932Fsync
	}
}
