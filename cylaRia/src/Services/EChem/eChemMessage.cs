/*
 * Declares a generator record made of five short variables, two step widths and up to ten timed
 * points.
 */
namespace cylaRia.Services.EChem
{
	internal struct  Points8
	{
		private Points8(int _time, short _step, short _inc)
		{
			time = _time;
			step = _step;
			inc = _inc;
		}

		public int time; // milliseconds since start
		public short step; // change in seconds per second
		public short inc; // change in voltage per second
	}

	internal class eChemMessage
	{
		private const int kGeneratorVarsProperlyPackedSize = 98;

		private const int numberVarNum2 = 5;
		private const int stepWidthNum4 = 2;
		private const int kMaxECSPoints = 10;

		/// <summary>
		/// A negative time marks a point as the last one; zero or a positive time means the point
		/// is in use.
		/// </summary>
		private bool lastPoiunt(Points8 points)
		{
			if (points.time < 0)
			{
				return true;
			}
			return false;
		}

		private short[] @var = new short[numberVarNum2];
		private int[] stepWidth = new int[stepWidthNum4];

		private Points8[] Points = new Points8[kMaxECSPoints];

	}
}
