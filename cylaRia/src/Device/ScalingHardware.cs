namespace cylaRia.Device
{
	// ReSharper disable once UnusedMember.Global
	// ReSharper disable once ClassNeverInstantiated.Global
	internal class ScalingHardware
	{

		public ScalingHardware()
		{
		}
	}
}
