/*
 * Pairs a relocatable segment with the name of the memory it should be placed in, as queued by
 * MemoryAllocator.
 */
using System.Diagnostics;
using Quaneno.Assembly.Linker.Core.Segments;

namespace Quaneno.Assembly.Linker.Core.Mem
{
	[DebuggerDisplay("SegmentAndMemoryName {MemoryName}/{Segment}")]
	internal struct SegmentAndMemoryName
	{
		public string MemoryName;
		public ISegmentImp Segment;

		public SegmentAndMemoryName(string memName, ISegmentImp segment)
		{
			this.MemoryName = memName;
			this.Segment = segment;
		}
	}
}
