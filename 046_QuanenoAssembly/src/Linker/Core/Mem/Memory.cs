/*
 * Represents an output memory region. Segments placed at an offset are kept sorted by offset,
 * while segments that found no room are kept apart and listed after them. GetBytes pads the placed
 * segments' bytes, with fill in the gaps, up to the memory size, but only when the script marks
 * the memory for output.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.Mem
{
	internal class Memory : IMemory, IGetByteable
	{
		private readonly IScriptMemory _memory;
		private readonly RomWidth _romWidth;

		public Memory(IScriptMemory memory, RomWidth romWidth)
		{
			_memory = memory;
			_romWidth = romWidth;
			this.Name = memory.Name;
			this.Start = memory.Start;
			this.Size = memory.Size;
			this.PageSize = memory.PageSize;

			this.Usage = new MemUsage(this.Name, this.Start, this.Size, romWidth);
		}

		private readonly List<ISegment> _nospace_segment = new List<ISegment>();
		private readonly SortedList<int, ISegment> _segments = new SortedList<int, ISegment>();

		public string Name { get; private set; }
		public int PageSize { get; private set; }

		public IList<ISegment> Segments
		{
			get
			{
				// A new read-only list is built on each call: placed segments first, in offset
				// order, then those without space.
				List<ISegment> segList = new List<ISegment>();
				foreach (KeyValuePair<int, ISegment> pair in _segments) segList.Add(pair.Value);
				segList.AddRange(_nospace_segment);
				return segList.AsReadOnly();
			}
		}

		public int Size { get; private set; }

		public int Start { get; private set; }

		public IMemUsage Usage { get; private set; }

		public void AddSegment(int offset, ISegment segment)
		{
			if (segment.GetSize() == 0) return;
			// An offset of -1 marks a segment that got no room. Placed offsets must be unique,
			// since SortedList.Add throws on a duplicate key.
			if (offset != -1)
				_segments.Add(offset, segment);
			else
				_nospace_segment.Add(segment);
		}

		public byte[] GetBytes(ILinkerErrorCollect ec)
		{
			if (!_memory.Output) return new byte[0];

			List<byte> net = new List<byte>();
			net.AddRange(GetBytesNoPadding(ec));
			// Only a shortfall is padded; a longer result is returned as it is.
			if (net.Count < _memory.Size)
				net.AddRange(PaddingUtil.GetData(ec, _memory.Size - net.Count, _romWidth, _memory.FillVal));
			return net.ToArray();
		}

		public byte[] GetBytesNoPadding(ILinkerErrorCollect ec)
		{
			List<byte> ret = new List<byte>();
			int address = Start;
			foreach (KeyValuePair<int, ISegment> segment in _segments)
			{
				ISegment seg = segment.Value;

				// Fill is added only when the next segment starts beyond the address reached so
				// far, counting from the memory's Start.
				if (seg.OffsetOfRunRom > address)
				{
					int delta = seg.OffsetOfLoadRom - address;
					ret.AddRange(PaddingUtil.GetData(ec, delta, _romWidth, _memory.FillVal));
					address += delta;
				}

				ret.AddRange(seg.GetBytes(ec));
				address += seg.GetSize();
			}
			return ret.ToArray();
		}

		public LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec, IDisaICode disa)
		{
			LinkedList<IntermediateCode> ret = new LinkedList<IntermediateCode>();
			foreach (KeyValuePair<int, ISegment> segment in _segments)
			{
				LinkedList<IntermediateCode> list = segment.Value.ConvertToIntermediateCode(ec, disa);
				// Each node is detached before AddLast because a LinkedListNode can belong to only
				// one list at a time; this moves the nodes instead of copying them.
				while (list.First != null)
				{
					LinkedListNode<IntermediateCode> node = list.First;
					list.RemoveFirst();
					ret.AddLast(node);
				}
			}
			return ret;
		}

		public override string ToString()
		{
			return this.Name;
		}
	}
}
