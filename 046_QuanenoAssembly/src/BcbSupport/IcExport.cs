/*
 * Builds an IcFile from the chip profile looked up by MaskRomId and passes it to IcFileSerializer;
 * an unknown chip writes nothing. The header takes its sizes from the mask ROM. Each SFR's four
 * access rules become a mask and a row of access characters. Every instruction whose mnemonic
 * starts with a letter is converted. The directory overload only names the file and opens the
 * stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Quaneno.Assembly.Chips;
using Quaneno.Util;
using Quaneno.Core;

namespace Quaneno.Assembly.BcbSupport
{
	/// <summary>
	/// ic文件导出器
	/// </summary>
	public partial class IcExport
	{
		public void ExportIc(MaskRomId icbody, Stream out_stream)
		{
			var profile = MicronChipManager.GetChip(icbody);
			if (profile == null)
			{
				return;
			}
			var data = new IcFile();
			data.Header.iBit = profile.MaskRom.RamBusWidth;
			// The reserved range is copied only when it starts inside the ROM; otherwise both
			// header fields stay 0.
			if (profile.MaskRom.ReservedRomStartAddress < profile.MaskRom.RomSizeInWord)
			{
				data.Header.iStartRsvRomAddr = profile.MaskRom.ReservedRomStartAddress;
				data.Header.iEndRsvRomAddr = profile.MaskRom.ReservedRomEndAddress;
			}

			data.Header.struDateTime.FromDateTime(DateTime.Now);
			data.Header.iVersion = 0x15;
			// Highest word address, e.g. a ROM of 4096 words gives 4095.
			data.Header.iMaxPrgRomAddr = profile.MaskRom.RomSizeInWord - 1;
			data.Header.iMaxDataRomAddr = profile.MaskRom.RomSizeInWord - 1;
			data.Header.iDprWidthForMld4 = profile.MaskRom.RomSizeInWord;

			// Stored as count minus one. With no SFRs it is 0, which matches the single
			// placeholder entry written below, because readers size their arrays as this value
			// plus one.
			data.Header.iMaxSfr = Math.Max(0, profile.Sfrs.Sfr.Count - 1);
			data.Header.iMaxSfrMask = Math.Max(0, profile.Sfrs.Sfr.Count - 1);

			if (profile.Sfrs.Sfr.Count > 0)
			{
				data.SfrMask = new int[profile.Sfrs.Sfr.Count];
				data.SfrAccessRight = new char[profile.Sfrs.Sfr.Count * data.Header.iBit];
				for (var idx = 0; idx < profile.Sfrs.Sfr.Count; idx++)
				{
					var src = profile.Sfrs.Sfr[idx];
					// Only the first four of each row's iBit characters are filled and the rest
					// stay '\0'. The mask takes the first rule as its highest bit, e.g. rules
					// 0,2,4,6 give "-wra" and mask 0b0111 = 7.
					for (int i = 0; i < 4; i++)
					{
						char c;
						int padding;
						switch (src.AccessRules[i])
						{
							case '0':
								c = '-';
								padding = 0;
								break;
							case '2':
								c = 'w';
								padding = 1;
								break;
							case '4':
								c = 'r';
								padding = 1;
								break;
							case '6':
								c = 'a';
								padding = 1;
								break;
							default:
								c = '-';
								padding = 0;
								break;
						}
						data.SfrAccessRight[idx * data.Header.iBit + i] = c;
						data.SfrMask[idx] = (data.SfrMask[idx] << 1) | padding;
					}
				}
			}
			else
			{
				data.SfrMask = new int[1];
				data.SfrAccessRight = new char[data.Header.iBit];
				for(var i=0;i<data.SfrAccessRight.Length;++i)
				{
					data.SfrAccessRight[i] = '-';
				}
			}

			var iset = profile.InstructionSet.GetAll();
			List<Instruction> inst_list = new List<Instruction>();
			for (var i = 0; i < iset.Count; ++i)
			{
				var inst = iset[i] as IRiscInstruction;
				if (char.IsLetter(inst.Mnemonic[0]) == false)
				{
					continue;
				}
				inst_list.Add(ConvertInstruction(profile, inst));
			}
			data.ISA = inst_list.ToArray();
			data.Header.iInstCount = inst_list.Count;
			IcFileSerializer.Serialize(data, out_stream);
		}
		static readonly string[] gprInsts = new string[] { "movar", "movr", "clrr", "addar", "subar", "incr", "decr", "comr", "andar", "iorar", "xorar", "rrr", "rlr", "swapr", "incrsz", "decrsz", "adcar", "sbcar", "cmpar", "bsr", "bcr", "btrsc", "btrss" };
		public void ExportIc(MaskRomId icbody, string output_dir)
		{
			// Every "NY" in the name is removed, e.g. NY1234 becomes 1234.IC; an existing file is
			// overwritten.
			var file = icbody.ToString().Replace("NY", "") + ".IC";
			file = Path.Combine(output_dir, file);
			using (FileStream stream = new FileStream(file, FileMode.Create, FileAccess.Write))
			{
				ExportIc(icbody, stream);
			}
		}

		#region Convert InstructionSet
		/// <summary>
		/// Sets one flag for each enabled check; the some-unimplemented check maps to a warning
		/// flag and the others map to error flags.
		/// </summary>
		private OperandCheckFlag ConvertToCheckFlag(Operand operand)
		{
			var checkFlags = OperandCheckFlag.None;
			if (operand.CheckAllSfrUnimp)
			{
				checkFlags |= OperandCheckFlag.CHK_ERR_ON_ALL_UNIMP;
			}
			if (operand.CheckBitUnimp)
			{
				checkFlags |= OperandCheckFlag.CHK_ERR_ON_BIT_UNIMP;
			}
			if (operand.CheckCrossingPage)
			{
				checkFlags |= OperandCheckFlag.CHK_ERR_ON_CROSSING_PAGE;
			}
			if (operand.CheckReadOnly)
			{
				checkFlags |= OperandCheckFlag.CHK_ERR_ON_READ_ONLY;
			}
			if (operand.CheckSomeSfrUnimp)
			{
				checkFlags |= OperandCheckFlag.CHK_WRN_ON_SOME_UNIMP;
			}
			if (operand.CheckWriteOnly)
			{
				checkFlags |= OperandCheckFlag.CHK_ERR_ON_WRITE_ONLY;
			}

			return checkFlags;
		}

		private int ConvertToOperandMask(Operand operand)
		{
			// E.g. width 3 at offset 4 gives 0x70.
			return ((1 << operand.Width) - 1) << operand.Offset;
		}
		#endregion
	}
}
