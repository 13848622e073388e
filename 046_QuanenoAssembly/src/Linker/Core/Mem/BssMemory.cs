/*
 * Represents a memory region whose segments take address space but no ROM bytes. It tracks usage
 * through a MemUsage built from the script memory and keeps its segments only for listing, while
 * every request for bytes or intermediate code returns an empty result.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.Mem
{
	internal class BssMemory : IMemory, IGetByteable
	{
		private readonly IScriptMemory _memory;

		public BssMemory(IScriptMemory memory, RomWidth romWidth)
		{
			_memory = memory;
			this.Segments = new List<ISegment>();

			this.Name = _memory.Name;
			this.Usage = new MemUsage(this.Name, _memory.Start, _memory.Size, romWidth);
		}

		public string Name { get; private set; }
		/// <summary>
		/// Never assigned here, so it stays 0 and the allocator never tries its no-page-crossing
		/// search for this memory.
		/// </summary>
		public int PageSize { get; private set; }
		public IList<ISegment> Segments { get; private set; }
		public IMemUsage Usage { get; private set; }

		public void AddSegment(int offset, ISegment segment)
		{
			// Zero-size segments are dropped, and the offset is ignored.
			if (segment.GetSize() == 0)
				return;
			this.Segments.Add(segment);
		}

		public byte[] GetBytes(ILinkerErrorCollect ec)
		{
			// Flash ROM 空間を占めない。
			return new byte[0];
		}

		public byte[] GetBytesNoPadding(ILinkerErrorCollect ec)
		{
			// Flash ROM 空間を占めない。
			return new byte[0];
		}

		public LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec, IDisaICode disa)
		{
			// Flash ROM 空間を占めない。
			return new LinkedList<IntermediateCode>();
		}

		public override string ToString()
		{
			return this.Name;
		}
	}
}
