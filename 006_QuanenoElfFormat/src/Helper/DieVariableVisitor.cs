/*
 * Builds a list of variables from a debug-info tree walked by DebugInfoWalker. Each die is handled
 * here before base.VisitDie, and state carries from one die to the next. A compile_unit or
 * subprogram sets currentRomRange, the live range given to later non-external variables. base_type
 * dies fill basetypeMap, keyed by die offset, and previousVariable lets entries named like
 * "buf[1]" add their address to the variable added before them. A type or range therefore reaches
 * only variables visited after it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.ElfFormat.DwarfFormat;
using Quaneno.ElfFormat.DwarfFormat.Dies;
using Quaneno.ElfFormat.Sections;
using Quaneno.ElfFormat.Visitors;
using System.Diagnostics;

namespace Quaneno.ElfFormat.Helper
{
	internal class DieVariableVisitor : DebugInfoWalker
	{
		public List<CDebugInfoVariable> VarList = new List<CDebugInfoVariable>();
		/// <summary>
		/// Keys are Die.Offset values, which count from the unit start including the header; a
		/// variable's type attribute value is used directly as the key.
		/// </summary>
		private readonly Dictionary<int, BaseTypeDeclar> basetypeMap = new Dictionary<int, BaseTypeDeclar>();
		private readonly DebugRanges debugRanges;
		private readonly CDebugInfoPcRange[] emptyRomRanges = new CDebugInfoPcRange[0];

		/// <summary>
		/// N1 takes the first word of the name and N2 an optional bracketed number after it:
		/// "buf[3]" gives N1 "buf" and N2 "3".
		/// </summary>
		private readonly Regex variableRe =
			new Regex(@"(?<N1>\w+)(\[(?<N2>\d+)\])?");

		private CDebugInfoPcRange[] currentRomRange;
		private CDebugInfoVariable previousVariable;

		public DieVariableVisitor(DebugRanges debugRanges)
		{
			this.debugRanges = debugRanges;
		}

		public override object VisitDie(Die die)
		{
			switch (die.Tag)
			{
				case DwarfTag.subprogram:
					VisitDieSubprogram(die);
					break;
				case DwarfTag.variable:
					VisitDieVariable(die);
					break;
				case DwarfTag.compile_unit:
					VisitCU(die);
					break;
				case DwarfTag.base_type:
					VisitBaseType(die);
					break;
			}
			return base.VisitDie(die);
		}

		private bool AddLinkedCloneVar(ref VarDieProperty prop)
		{
			// Every variable whose name equals the linkage name is checked, and if several match,
			// the last one is the one copied.
			CDebugInfoVariable target = null;
			foreach (CDebugInfoVariable item in VarList)
				if (item.Name == prop.linkageName)
				{
					target = item.ShallowCopy();
					target.Name = prop.name;
					if (prop.isExtern)
						target.LiveRanges = emptyRomRanges;
					else
						target.LiveRanges = currentRomRange;
					// A zero encoding keeps the encoding of the copied variable.
					if (prop.encoding != 0)
					{
						target.Encoding = (CVariableEncoding)prop.encoding;
					}
				}
			if (target != null)
			{
				VarList.Add(target);
				return true;
			}
			return false;
		}

		private void AddNewVar(ref VarDieProperty prop)
		{
			var item = new CDebugInfoVariable();
			item.AddressList = new List<uint>();
			item.External = prop.isExtern;
			item.Name = prop.name;
			item.NoLocation = !prop.has_location;
			item.Encoding = (CVariableEncoding)prop.encoding;
			// The referenced base type's encoding is used only when the die's own encoding maps to
			// Unknown.
			if (item.Encoding == CVariableEncoding.Unknown && prop.base_type != null)
			{
				item.Encoding = (CVariableEncoding)prop.base_type.encoding;
			}

			if (prop.isExtern)
				item.LiveRanges = emptyRomRanges;
			else
				item.LiveRanges = currentRomRange;
			if (prop.has_location)
			{
				item.AddressList.Add(prop.addr);
				// Each further unit of byte_size adds an address 2 higher: addr 0x100 with
				// byte_size 3 gives 0x100, 0x102 and 0x104.
				for (uint i = 1; i < prop.byte_size; ++i)
					item.AddressList.Add(prop.addr + i * 2);
				if (prop.base_type != null)
				{
					item.IsArray = prop.base_type.IsArray;
					item.ElementSize = prop.base_type.ByteSize;
				}
			}
			previousVariable = item;
			VarList.Add(item);
		}

		private void MergeAddressToPreviousVar(ref VarDieProperty prop)
		{
			// The address is dropped if the name differs from the variable last added by
			// AddNewVar.
			if (previousVariable.Name == prop.name)
			{
				previousVariable.AddressList.Add(prop.addr);
			}
		}

		private void VisitBaseType(Die die)
		{
			var baseType = new BaseTypeDeclar();
			foreach (IDieAttr item in die.Items)
			{
				StringDieAttr strItem;
				if (item.Name == DwarfAttrName.name && (strItem = item as StringDieAttr) != null)
				{
					baseType.Name = strItem.Value;
					continue;
				}
				DataDieAttr dataItem;
				if (item.Name == DwarfAttrName.byte_size && (dataItem = item as DataDieAttr) != null)
				{
					baseType.ByteSize = dataItem.Data;
					continue;
				}
				if (item.Name == DwarfAttrName.encoding && (dataItem = item as DataDieAttr) != null)
				{
					baseType.encoding = (byte)dataItem.Data;
				}
			}
			if (baseType.Name.EndsWith("[]", StringComparison.OrdinalIgnoreCase))
				baseType.IsArray = true;
			basetypeMap[die.Offset] = baseType;
		}

		private void VisitCU(Die die)
		{
			foreach (IDieAttr item in die.Items)
			{
				if (item.Name == DwarfAttrName.ranges)
				{
					DataDieAttr dataItem;
					if ((dataItem = item as DataDieAttr) != null)
					{
						List<CDebugInfoPcRange> list = new List<CDebugInfoPcRange>();
						RangeList rangeList = debugRanges.GetListByOffset(dataItem.Data);
						for (int i = 0; i < rangeList.Count; ++i)
						{
							// Ranges whose start address is above 0x10000000 are left out of the
							// live range.
							if (0x10000000 < rangeList[i].StartAddr)
								continue;

							var pcRange = new CDebugInfoPcRange
							{
								LowPC = (uint)rangeList[i].StartAddr,
								HighPC = (uint)rangeList[i].EndAddr
							};
							list.Add(pcRange);
						}
						// currentRomRange changes only when a ranges attribute is present as data.
						currentRomRange = list.ToArray();
					}
				}
			}
		}

		private void VisitDieSubprogram(Die die)
		{
			uint lowPc = 0;
			uint highPc = 0;

			foreach (IDieAttr item in die.Items)
			{
				DataDieAttr dataItem;
				if (item.Name == DwarfAttrName.low_pc && (dataItem = item as DataDieAttr) != null)
				{
					lowPc = (uint)dataItem.Data;
					continue;
				}
				if (item.Name == DwarfAttrName.high_pc && (dataItem = item as DataDieAttr) != null)
				{
					highPc = (uint)dataItem.Data;
				}
			}
			// A missing low_pc or high_pc leaves 0 in the range.
			currentRomRange = new CDebugInfoPcRange[1];
			currentRomRange[0] = new CDebugInfoPcRange { LowPC = lowPc, HighPC = highPc };
			// Cleared at each subprogram, so previousVariable only ever refers to a variable added
			// since then.
			previousVariable = null;
		}


		private void VisitDieVariable(Die die)
		{
			var prop = new VarDieProperty(false);

			VisitDieVariableLoadDie(die, ref prop);

			// A byte_size of 0 with a linkage name first tries to copy an existing variable of
			// that name. When none matches, the normal path below runs.
			if (prop.byte_size == 0 && prop.linkageName != null)
			{
				if (AddLinkedCloneVar(ref prop))
					return;
			}

			// reg_index is nonzero only for a bracketed number other than 0: "buf" and "buf[0]"
			// create a variable, while "buf[2]" adds its address to the previous one.
			if (prop.reg_index == 0)
			{
				AddNewVar(ref prop);
			}
			else
			{
				MergeAddressToPreviousVar(ref prop);
			}
		}

		private void VisitDieVariableLoadAttr(IDieAttr dieAttr, ref VarDieProperty prop)
		{
			DataDieAttr dataDieAttr;
			StringDieAttr strDieAttr;
			if (dieAttr.Name == DwarfAttrName.location && (dataDieAttr = dieAttr as DataDieAttr) != null)
			{
				prop.addr = (uint)dataDieAttr.Data;
				// uint.MaxValue marks no location: addr keeps that value, but has_location stays
				// false.
				if (prop.addr == uint.MaxValue)
					return;
				prop.has_location = true;
				return;
			}

			if (dieAttr.Name == DwarfAttrName.name && (strDieAttr = dieAttr as StringDieAttr) != null)
			{
				prop.name = strDieAttr.Value;
				return;
			}

			if (dieAttr.Name == DwarfAttrName.external && (dataDieAttr = dieAttr as DataDieAttr) != null)
			{
				prop.isExtern = dataDieAttr.Data != 0;
				return;
			}

			if (dieAttr.Name == DwarfAttrName.byte_size && (dataDieAttr = dieAttr as DataDieAttr) != null)
			{
				// Truncated to a byte, so a byte_size of 256 becomes 0.
				prop.byte_size = (byte)dataDieAttr.Data;
				return;
			}

			if (dieAttr.Name == DwarfAttrName.type && (dataDieAttr = dieAttr as DataDieAttr) != null)
			{
				int key = dataDieAttr.Data;
				// An unknown offset leaves base_type null.
				basetypeMap.TryGetValue(key, out prop.base_type);
				return;
			}

			if (dieAttr.Name == DwarfAttrName.linkage_name && (strDieAttr = dieAttr as StringDieAttr) != null)
			{
				prop.linkageName = strDieAttr.Value;
				return;
			}

			if (dieAttr.Name == DwarfAttrName.encoding && (dataDieAttr = dieAttr as DataDieAttr) != null)
			{
				prop.encoding = (byte)dataDieAttr.Data;
				return;
			}
			// Also reached when a known name carries another value class, such as a location
			// stored as a block.
			Trace.TraceWarning(typeof(DieVariableVisitor).FullName + " unknown property");
		}

		private void VisitDieVariableLoadDie(Die die, ref VarDieProperty prop)
		{
			foreach (IDieAttr item in die.Items)
			{
				VisitDieVariableLoadAttr(item, ref prop);
			}
			Match match = variableRe.Match(prop.name);
			if (!match.Success)
				return;
			if (match.Groups["N2"].Success)
			{
				// The bare name replaces the bracketed one, so the merge compares against the
				// plain name.
				prop.reg_index = int.Parse(match.Groups["N2"].Value);
				prop.name = match.Groups["N1"].Value;
			}
		}

		private struct VarDieProperty
		{
			public uint addr;
			public BaseTypeDeclar base_type;
			public byte byte_size;
			public byte encoding;
			public bool has_location;
			public bool isExtern;
			public string linkageName;
			public string name;
			public int reg_index;

			/// <summary>
			/// byte_size 1 gives a single address by default, and name starts empty so the regex
			/// has input when no name attribute is present.
			/// </summary>
			public VarDieProperty(bool p)
			{
				addr = 0;
				name = "";
				linkageName = "";
				reg_index = 0;
				has_location = false;
				isExtern = false;
				base_type = null;
				this.byte_size = 1;
				this.encoding = 0;
			}
		}

		private class BaseTypeDeclar
		{
			public int ByteSize;
			public byte encoding;
			public bool IsArray;
			public string Name;
		}
	}
}
