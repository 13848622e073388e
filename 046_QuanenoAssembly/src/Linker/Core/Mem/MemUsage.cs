/*
 * Tracks which address ranges of one memory are taken, keeping used and free fragments in two
 * lists sorted by start address. The free list starts as one fragment covering the whole memory.
 * Use records a range and splits the free fragment it overlaps, TryFindFree looks for a fitting
 * gap among the free fragments, and IsFree checks a range against the used ones. A memory of total
 * size 0 has no bound and places each request after the last used fragment.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Quaneno.Assembly.Linker.Core.Mem
{
	internal class MemUsage : IMemUsage
	{
		private readonly string _name;
		private RomWidth _romWidth;
		
		public MemUsage(string name, int start, int size, RomWidth romWidth)
		{
			this.StartAddr = start;
			this.TotalSize = size;
			_name = name;
			_romWidth = romWidth;
			this.freeList.Add(start, new MemFrag(start, size));
		}

		private readonly SortedList<int, MemFrag> usedList = new SortedList<int, MemFrag>();
		private readonly SortedList<int, MemFrag> freeList = new SortedList<int, MemFrag>();

		public int MaxUsedAddr { get; private set; }

		public int StartAddr { get; private set; }

		public int TotalSize { get; private set; }

		public int EndAddr
		{
			get { return this.StartAddr + this.TotalSize; }
		}

		public bool Contains(int offsetOfRom)
		{
			if ((offsetOfRom >= this.StartAddr) && (offsetOfRom < (this.StartAddr + this.TotalSize)))
				return true;
			return false;
		}

		public bool TryFindFree(int start, int end, int requireSize, bool atBottom, out int foundAddr, out int exceed)
		{
			// With no size, the request always succeeds: it is placed right after the used
			// fragment with the highest start, or at 0 if nothing is used yet.
			if (this.TotalSize == 0)
			{
				if (usedList.Count > 0)
				{
					MemFrag last = usedList.Values.Last();
					foundAddr = last.Start + last.Size;
				}
				else
				{
					foundAddr = 0;
				}

				exceed = 0;
				return true;
			}

			IEnumerable<MemFrag> iterator = this.freeList.Values;
			if (atBottom) iterator = iterator.Reverse();

			bool succ = false;
			int foundStart = 0;
			int foundSize = 0;
			int exceedStart = 0;
			int exceedSize = 0;
			foreach (MemFrag f in iterator)
			{
				foundStart = f.Start;
				foundSize = f.Size;
				// Each fragment is clipped to the window [start, end), where an end of 0 means no
				// upper bound. A fragment lying wholly below start ends up with a size of zero or
				// less and can never fit. Example: fragment 0x10..0x20 with start 0x18 and
				// requireSize 4 clips to 0x18 with size 8, and it fits.
				if (start > foundStart)
				{
					foundSize -= start - foundStart;
					foundStart = start;
				}
				if (end != 0 && end < (foundStart + foundSize))
				{
					foundSize -= foundStart + foundSize - end;
				}
				if (foundSize >= requireSize)
				{
					succ = true;
					break;
				}
				else if (foundSize > exceedSize)
				{
					exceedSize = foundSize;
					exceedStart = foundStart;
				}
			}			

			if (!succ)
			{
				foundAddr = exceedStart;
				exceed = requireSize - exceedSize;
				return false;
			}

			exceed = 0;
			if (atBottom)
				foundAddr = foundStart + foundSize - requireSize;
			else
				foundAddr = foundStart;
			return true;
		}

		public void Use(int start, int size)
		{
			if (size == 0) return;
			// SortedList.Add throws on a key that is already present, so two uses starting at the
			// same address are not accepted.
			this.usedList.Add(start, new MemFrag(start, size));

			int end = start + size;
			this.MaxUsedAddr = System.Math.Max(end, this.MaxUsedAddr);
			MemFrag toUse = null;
			// Only the first overlapping free fragment is split; its parts before and after the
			// range go back into the list. Example: free 0..0x100 and Use(0x40, 0x10) leave
			// 0..0x40 and 0x50..0x100.
			foreach (KeyValuePair<int, MemFrag> frag in this.freeList)
			{
				MemFrag f = frag.Value;
				if (f.Contains(start, size))
				{
					toUse = f;
					break;
				}
			}
			if (toUse != null)
			{
				this.freeList.Remove(toUse.Start);
				if (toUse.Start < start)
				{
					MemFrag d = new MemFrag(toUse.Start, start - toUse.Start);
					this.freeList.Add(d.Start, d);
				}
				if ((toUse.Start + toUse.Size) > (start + size))
				{
					MemFrag d = new MemFrag(start + size, toUse.Start + toUse.Size - (start + size));
					this.freeList.Add(d.Start, d);
				}
			}
		}

		public bool IsFree(int start, int size)
		{
			foreach (KeyValuePair<int, MemFrag> frag in this.usedList)
			{
				if (frag.Value.Contains(start, size)) return false;
			}
			return true;
		}

		[DebuggerDisplay("MemFrag {Start}:{Size}")]
		private class MemFrag
		{
			public MemFrag(int start, int size) { this.Start = start; this.Size = size; }

			public int End { get { return this.Start + this.Size; } }
			public int Size { get; private set; }
			public int Start { get; private set; }

			/// <summary>
			/// Returns true when the two half-open ranges overlap and both are non-empty;
			/// 0x10..0x20 and 0x1F..0x23 overlap.
			/// </summary>
			public bool Contains(int start, int size)
			{
				if (this.Size == 0) return false;
				if (size == 0) return false;

				if (Start > start) return this.Start < (start + size);
				else return this.End > start;
			}

			public bool Contains(MemFrag other)
			{
				return this.Contains(other.Start, other.Size);
			}
		}
	}
}
