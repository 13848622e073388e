using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Keeps, for each thread, the widest delay count its delay steps use, and gives the number of
	/// 4-bit RAM cells the thread's delay counter needs.
	/// </summary>
	class DelayService : IDelayService
	{
		private readonly Dictionary<ThreadType, int> usedBits = new Dictionary<ThreadType, int>();

		/// <summary>
		/// A constant delay needs as many bits as its millisecond count has.
		/// </summary>
		public void SetUsedTimeInMs(ThreadType thread, uint time)
		{
			int bits = 0;
			while (time != 0)
			{
				bits++;
				time >>= 1;
			}
			SetUsedTimeBits(thread, bits);
		}

		/// <summary>
		/// The widest delay of the thread wins.
		/// </summary>
		public void SetUsedTimeBits(ThreadType thread, int bits)
		{
			int current;
			if (!usedBits.TryGetValue(thread, out current) || current < bits)
			{
				usedBits[thread] = bits;
			}
		}

		/// <summary>
		/// 0 for a thread without delays; for example a 1000 ms delay (10 bits) needs 3 cells.
		/// </summary>
		public int GetRamCount(ThreadType thread)
		{
			int bits;
			if (!usedBits.TryGetValue(thread, out bits))
			{
				return 0;
			}
			return (bits + 3) / 4;
		}
	}
}
