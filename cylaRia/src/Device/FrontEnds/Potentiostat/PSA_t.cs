/*
 * Serialises a fixed 56-byte record: Version, five T values, five V values, Decay, Enabled and
 * Repeat, 4 bytes each, in the platform byte order that BitConverter uses.
 */
using System;

namespace cylaRia.Device.FrontEnds.Potentiostat
{
	public class PSA_t
	{
		const int totalBytes = 56;

		public uint Version;
		public float[] T;
		public float[] V;
		public float Decay;
		public uint Enabled;
		public uint Repeat;
		public PSA_t() 
		{
			T = new float[5];
			V = new float[5];
		}

		/// <summary>
		/// Only the first five entries of T and V are written, so each array needs at least five.
		/// </summary>
		public byte[] getBytes(out int count)
		{
			count = totalBytes;
			Byte[] retBytes = new Byte[totalBytes];
			int ii = 0;
			Array.Copy(BitConverter.GetBytes(this.Version), 0, retBytes, ii, 4);
			ii += 4;
			for(int i = 0; i < 5; i++)
			{
				Array.Copy(BitConverter.GetBytes(this.T[i]), 0, retBytes, ii, 4);
				ii += 4;
			}
			for(int i = 0; i < 5; i++)
			{
				Array.Copy(BitConverter.GetBytes(this.V[i]), 0, retBytes, ii, 4);
				ii += 4;
			}
			Array.Copy(BitConverter.GetBytes(this.Decay), 0, retBytes, ii, 4);
			ii += 4;
			Array.Copy(BitConverter.GetBytes(this.Enabled), 0, retBytes, ii, 4);
			ii += 4;
			Array.Copy(BitConverter.GetBytes(this.Repeat), 0, retBytes, ii, 4);
			return retBytes;
		}
	}
}
