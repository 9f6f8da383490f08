namespace cylaRia.Device.FrontEnds
{
	/// <summary>
	/// Marks the descriptions of front ends (FrontEnds).
	/// </summary>
	public interface IFrontEndI
	{
	}
}
