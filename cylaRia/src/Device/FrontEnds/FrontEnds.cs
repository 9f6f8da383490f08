/*
 * Abstract base for front-end descriptions: subclasses supply the unit name, name, description and
 * gain list, while the three support queries always report false.
 */
using SolmeZa;

namespace cylaRia.Device.FrontEnds
{
	public abstract class FrontEnds : IFrontEndI
	{
		public abstract string UnitName { get; set; }
		public abstract string Name();
		public abstract string Description();
		public abstract GainValue[] AvailableGains { get; set; }

		public bool SupportsMainFilter()
		{
			return false;
		}

		public bool SupportsInverter()
		{
			return false;
		}

		public bool SupportsMainsFilter()
		{
			return false;
		}

	}
}
