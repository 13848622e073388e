/*
 * Accumulates byte shortfalls across failed allocations and lists each affected memory name once.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.Mem
{
	internal class OutOfSpaceInfo
	{
		public int ExceedSizeInByte;
		public List<string> MemoryNameList = new List<string>();

		public void Add(string name, int exceed)
		{
			this.ExceedSizeInByte += exceed;
			if (!MemoryNameList.Contains(name)) MemoryNameList.Add(name);
		}
	}
}
