/*
 * Places segments and absolute sections into named memories and records where each one lands.
 * Memories, segments, absolute sections, the name order and the ROM width are registered first.
 * LayoutRAM must then run before LayoutROM, because it creates the out-of-space records that
 * LayoutROM and every allocation add to. Each pass reserves absolute sections at their fixed
 * addresses first. Relocatable segments follow, sorted by their index in the loaded name order and
 * then by size, largest first. Shortfalls are summed for RAM and ROM and reported once at the end
 * of LayoutROM.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Assembly.Chips;
using Quaneno.Assembly.Linker.Core.Segments;

namespace Quaneno.Assembly.Linker.Core.Mem
{
	internal class MemoryAllocator
	{
		private readonly LinkContext context;
		private readonly List<ISection> absoluteSectionList = new List<ISection>();
		private readonly Dictionary<string, IMemory> memoryNameMap = new Dictionary<string, IMemory>();
		private readonly List<SegmentAndMemoryName> segList = new List<SegmentAndMemoryName>();
		/// <summary>
		/// Maps a segment name to its index in the loaded order; names not listed sort as -1, ahead
		/// of all listed ones, and a name listed twice keeps its last index.
		/// </summary>
		private readonly Dictionary<string, int> segmentNamingSequenceMap = new Dictionary<string, int>();
		private OutOfSpaceInfo outOfRam;
		private OutOfSpaceInfo outOfRom;
		private bool romIsWordMode;

		public MemoryAllocator(LinkContext context)
		{
			this.context = context;
		}

		public void AddAbsSections(IEnumerable<ISection> sections)
		{
			absoluteSectionList.AddRange(sections);
		}

		public void AddMem(IMemory mem)
		{
			memoryNameMap.Add(mem.Name, mem);
		}

		public void AddSegment(string memName, ISegmentImp seg)
		{
			segList.Add(new SegmentAndMemoryName(memName, seg));
		}

		public void LayoutRAM()
		{
			outOfRam = new OutOfSpaceInfo();
			outOfRom = new OutOfSpaceInfo();

			foreach (ISection section in absoluteSectionList)
				if ((section.OffsetOfRom&0xF0000000L) != 0L)
					// RAMに配置された絶対地址 Section
					LayoutAbsSection(section);

			var ramSegList =
				from segment in segList
				where MemoryNameIsRAM(segment.MemoryName)
				orderby GetSegmentSequence(segment.Segment.Name), segment.Segment.GetSize() descending
				select segment;
			foreach (SegmentAndMemoryName segMem in ramSegList.ToList())
				LayoutSegment(segMem.MemoryName, segMem.Segment);
		}

		public void LayoutROM()
		{
			foreach (ISection section in absoluteSectionList)
				if ((section.OffsetOfRom&0xF0000000L) == 0L)
					// ROMに配置された絶対地址 Section
					LayoutAbsSection(section);

			List<SegmentAndMemoryName> romSegList = segList.ToList();
			// When the first registered segment targets a memory whose name starts with ".debug",
			// every segment is laid out in registration order, with no RAM filter. Otherwise RAM
			// segments are skipped and the rest are sorted as in LayoutRAM.
			if (romSegList.Count > 0 && !romSegList[0].MemoryName.StartsWith(".debug"))
				romSegList = (from segment in romSegList
				              where !MemoryNameIsRAM(segment.MemoryName)
				              orderby GetSegmentSequence(segment.Segment.Name), segment.Segment.GetSize() descending
				              select segment).ToList();
			foreach (SegmentAndMemoryName segMem in romSegList)
				LayoutSegment(segMem.MemoryName, segMem.Segment);

			// Totals are in bytes; a two-byte ROM reports them in words, so 6 bytes over prints as
			// "exceed 3".
			int unit = context.RomWidth == RomWidth.TwoByte ? 2 : 1;
			if (outOfRam.ExceedSizeInByte > 0)
				context.Error.AddError(MessageCode.E13009, "RAM", "exceed " + (outOfRam.ExceedSizeInByte/unit));
			if (outOfRom.ExceedSizeInByte > 0)
				context.Error.AddError(MessageCode.E13009, "ROM", "exceed " + (outOfRom.ExceedSizeInByte/unit));
		}

		public void LoadSegmentSequence(List<string> segmentNameList)
		{
			for (int i = 0; i < segmentNameList.Count; i++)
			{
				string name = segmentNameList[i];
				segmentNamingSequenceMap[name] = i;
			}
		}

		public void ReduceBanksel()
		{
			foreach (SegmentAndMemoryName segMem in segList)
			{
				Segment s = segMem.Segment as Segment;
				if (s != null) s.ReduceBanksel();
			}
			foreach (ICanOptimizeSection s in absoluteSectionList.OfType<ICanOptimizeSection>()) s.ReduceBanksel();
		}

		public void SetRomWidth(RomWidth romWidth)
		{
			// This only switches word mode on; a later call with another width does not switch it
			// off.
			if (romWidth == RomWidth.TwoByte) romIsWordMode = true;
		}

		private void AllocSegment(ISegmentImp segment, IMemory mem)
		{
			MemoryAllocateResult result = default(MemoryAllocateResult);
			bool allocated = false;
			int segSize = segment.GetSize();
			// A segment named share_bank is searched only within the chip definition's bank -1
			// RAM, using twice each bound plus 0x40000000. For example, Start 0x10 and End 0x1F
			// give 0x40000020 up to 0x40000040.
			if (segment.Name == "share_bank" && context.ny8XmlSource != null)
			{
				NY8RegisterXmlIc icdef = context.ny8XmlSource.LoadIc(context.IcBody.Id);
				if (icdef != null)
				{
					NY8RegisterXmlRam ram = icdef.Ram.FirstOrDefault((r) => r.Bank == -1);
					if (ram != null)
					{
						bool shareBottom = NY8RegisterDefinition.IsShareBankInBottom(icdef);
						int ramStart = ram.Start*2 + 0x40000000;
						int ramEnd = (ram.End + 1)*2 + 0x40000000;
						result = FindFreeAny(mem, ramStart, ramEnd, segment.GetSize(), shareBottom);
						allocated = true;
					}
				}
			}

			if (!allocated)
				result = FindFree1(mem, segment);

			if (!result.Success)
			{
				OutOfSpaceInfo info = outOfRom;
				if (MemoryNameIsRAM(mem.Name)) info = outOfRam;
				info.Add(mem.Name, result.ExceedSize);

				// On failure the result's start is the largest gap found, so the part that fits is
				// still marked as used there; a segment with no room at all marks nothing.
				if (result.ExceedSize < segSize)
					// exceed しているが、phisical RAM は指定域は占有することにする。
					mem.Usage.Use(result.Start, segSize - result.ExceedSize);
			}
			else
				mem.Usage.Use(result.Start, segSize);

			int offset = result.Success ? result.Start : -1;
			mem.AddSegment(offset, segment);
			// The load and run offsets are set only where the segment names this memory for them,
			// so a failed segment gets -1 in either one.
			if (segment.GetLoadMemoryName() == mem.Name)
				segment.SetOffsetOfLoadRom(offset);
			if (segment.GetRunMemoryName() == mem.Name)
				segment.SetOffsetOfRunRom(offset);
		}

		private MemoryAllocateResult FindFree1(IMemory mem, ISegmentImp seg)
		{
			MemoryAllocateResult ret;
			// For a paged memory, a placement inside one page is tried first. If that fails, the
			// plain search from address 0 runs and its result replaces the paged one.
			if (mem.PageSize > 0)
			{
				MemoryAllocateResult r = FindFreeNoCrossPage(mem, seg);
				ret = r;
				if (r.Success) return ret;
			}
			ret = FindFree2(mem, seg, 0);
			return ret;
		}

		private MemoryAllocateResult FindFree2(IMemory mem, ISegmentImp seg, int start)
		{
			start = System.Math.Max(start, seg.ConfigSeg.Start);

			int align = seg.GetAlignment();
			if (align != 0)
				return FindFreeAlign(mem, start, seg.GetSize(), align);
			return FindFreeAny(mem, start, 0, seg.GetSize(), false);
		}

		private MemoryAllocateResult FindFreeAlign(IMemory mem, int start, int size, int align)
		{
			int startAddr = start;
			int alignBit = 0;
			int al = align;
			while (al > 0)
			{
				al >>= 1;
				alignBit++;
			}
			if (romIsWordMode)
				alignBit = System.Math.Max(6, alignBit); // word mode では最低 64(32word) address align しないと破綻する。
			else
				alignBit = System.Math.Max(5, alignBit); // page代ページ切り替え考慮する。(PAGESEL=32, LCALL/BRET=2048)
			// Example: align 64 takes seven shifts, so the mask is 0x3F; from start 0x105 the
			// first candidate, 0x100, is below start, so 0x140 is tried. A smaller align still
			// steps by 32 in word mode and by 16 otherwise.
			int mask = 0;
			for (int i = 1; i < alignBit; i++)
				mask = (mask<<1)|1;

			int addr = startAddr-(mask+1);
			do
			{
				addr = (addr + (mask+1)) & ~mask;
				if ((align & mask) > 0) addr |= align;
				if (addr < startAddr)
				{
					addr += mask+1;
					if ((align & mask) > 0) addr |= align;
				}
				int exceed;
				// When the gap found starts past the candidate, the loop realigns from that gap
				// and searches again. It stops once a gap begins exactly on an aligned candidate.
				if (!mem.Usage.TryFindFree(addr, 0, size, false, out startAddr, out exceed))
					return MemoryAllocateResult.Exceed(startAddr, exceed);
			} while (startAddr != addr && startAddr != -1);

			return MemoryAllocateResult.Found(startAddr);
		}

		private MemoryAllocateResult FindFreeAny(IMemory mem, int start, int end, int size, bool atBottom)
		{
			int found;
			int exceed;
			if (!mem.Usage.TryFindFree(start, end, size, atBottom, out found, out exceed))
				return MemoryAllocateResult.Exceed(found, exceed);
			return MemoryAllocateResult.Found(found);
		}

		private MemoryAllocateResult FindFreeNoCrossPage(IMemory mem, ISegmentImp seg)
		{
			int segSize = seg.GetSize();
			int pageSize = mem.PageSize;
			int pageMask = ~(pageSize - 1);
			var result = FindFree2(mem, seg, 0);
			if (!result.Success) return result;
			if (segSize > mem.PageSize)
				return MemoryAllocateResult.ExceedPage(result.Start, segSize - mem.PageSize);

			int end = result.Start + segSize;
			// A placement moves to the start of the next page while it spans two pages or ends in
			// a page's last four bytes. With page 0x100 and a 0x20 segment, both 0xF0 (ending at
			// 0x110) and 0xDE (ending at 0xFE, which is above 0xFC) move to 0x100.
			while ((result.Start & pageMask) != (end & pageMask) || (end % pageSize) > pageSize - 4)
			{
				int addr = (result.Start + pageSize) & pageMask;
				result = FindFree2(mem, seg, addr);
				if (!result.Success) return result;
				end = result.Start + segSize;
			}
			return result;
		}

		private int GetSegmentSequence(string name)
		{
			int seq;
			return segmentNamingSequenceMap.TryGetValue(name, out seq) ? seq : -1;
		}

		private void LayoutAbsSection(ISection section)
		{
			// 絶対地址スペースに配置されたセクション
			int offsetOfRom = section.OffsetOfRom;
			int size = section.GetSize();
			IMemory mem;
			if (!TryGetMemoryByAbsAddress(offsetOfRom, size, out mem))
			{
				// mem is null only when no memory contains the address and none ends below it.
				// Otherwise the shortfall is measured from the end of the memory found below it.
				if (mem == null)
				{
					context.Error.AddError(MessageCode.E13009, "absolute address", "");
					return;
				}

				int exceed = offsetOfRom + size - (mem.Usage.StartAddr + mem.Usage.TotalSize);
				string memType = MemoryNameIsRAM(mem.Name) ? "RAM" : "ROM";
				if (context.RomWidth == RomWidth.TwoByte) exceed /= 2;
				context.Error.AddError(MessageCode.E13009, memType, "exceed " + exceed);
				return;
			}

			if (mem.Usage.StartAddr > offsetOfRom)
			{
				context.Error.AddError(MessageCode.E13017, string.Format("0x{0:x}~0x{1:x}", offsetOfRom, offsetOfRom + size), mem.Name, string.Format("0x{0:x}~0x{1:x}", mem.Usage.StartAddr, mem.Usage.EndAddr));
				return;
			}
			if ((mem.Usage.TotalSize != 0) && ((mem.Usage.StartAddr + mem.Usage.TotalSize) < (offsetOfRom + size)))
			{
				context.Error.AddError(MessageCode.E13017, string.Format("0x{0:x}~0x{1:x}", offsetOfRom, offsetOfRom + size), mem.Name, string.Format("0x{0:x}~0x{1:x}", mem.Usage.StartAddr, mem.Usage.EndAddr));
				return;
			}

			if (!mem.Usage.IsFree(offsetOfRom, size))
			{
				context.Error.AddError(MessageCode.E13012, string.Format("0x{0:x}~0x{1:x}", offsetOfRom, offsetOfRom + size));
				return;
			}
			mem.Usage.Use(section.OffsetOfRom, section.GetSize());
			mem.AddSegment(section.OffsetOfRom, new AbsoluteSegment(section.OffsetOfRom, section));
		}

		private void LayoutSegment(string memName, ISegmentImp seg)
		{
			IMemory mem;
			if (!memoryNameMap.TryGetValue(memName, out mem))
			{
				context.Error.AddError(MessageCode.E13008, memName);
				// With no such memory, the matching load or run offset becomes -1 and the segment
				// is added nowhere.
				if (seg.GetLoadMemoryName() == memName) seg.SetOffsetOfLoadRom(-1);
				if (seg.GetRunMemoryName() == memName) seg.SetOffsetOfRunRom(-1);
			}
			else AllocSegment(seg, mem);
		}

		private bool MemoryNameIsRAM(string name)
		{
			// Only these two exact names count as RAM; every other memory is ROM for ordering and
			// for the out-of-space totals.
			return name == "mem" || name == "RAM";
		}

		private bool TryGetMemoryByAbsAddress(int offsetOfRom, int size, out IMemory mem)
		{
			IMemory low = null;
			// The first memory in dictionary order that contains the start address wins; the size
			// is not checked here. Otherwise the last memory met that ends below the address is
			// returned.
			foreach (KeyValuePair<string, IMemory> pair in memoryNameMap)
			{
				IMemory m = pair.Value;
				if (m.Usage.Contains(offsetOfRom))
				{
					mem = m;
					return true;
				}
				if ((m.Usage.StartAddr + m.Usage.TotalSize) < offsetOfRom)
					low = m;
			}
			mem = low;
			return false;
		}
	}
}
