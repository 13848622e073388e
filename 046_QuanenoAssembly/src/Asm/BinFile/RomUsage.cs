/*
 * Tracks the highest program and data addresses seen and prints a ROM usage report made of
 * bracketed sections of key=value lines. SetProgramPc and SetDataPc only ever raise their stored
 * maxima. Print then writes the ROM, PROM, out-of-bound and DROM sections for the chip's mask ROM,
 * or nothing when there is none.
 */
using Quaneno.Core;
using System.IO;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly.Asm.BinFile
{
	internal class RomUsage
	{
		private AsmConfigImp config;
		private int LastDataPc
		{
			get;
			set;
		}

		private int LastProgramPc
		{
			get;
			set;
		}

		public void Print(AsmConfigImp config, Stream stream)
		{
			this.config = config;
			var rom = config.GetMaskRom();
			if (rom == null)
				return;
			// Data usage is never reported below program usage. For example, program pc 0x200 and
			// data pc 0x100 report data as 0x200.
			if (LastDataPc < LastProgramPc)
				LastDataPc = LastProgramPc;

			// The writer is flushed but not disposed, so the caller's stream stays open.
			var writer = new StreamWriter(stream);
			PrintRom(writer, rom);
			PrintPRom(writer, rom);
			PrintOutBound(writer, rom);
			PrintDRom(writer, rom);
			writer.Flush();
		}

		public void SetDataPc(int pc)
		{
			if (pc > LastDataPc)
				LastDataPc = pc;
		}

		public void SetProgramPc(int pc)
		{
			if (pc > LastProgramPc)
				LastProgramPc = pc;
		}

		private void PrintDRom(StreamWriter w, IMicronMaskRom mask)
		{
			// support only PIC16. 
			int data = LastDataPc / 2;
			// Addresses are halved into words, and 2 more are added when a checksum is configured.
			// For example, data pc 0x100 gives 0x80 + 2 = 0x82 words, and free space is the ROM
			// size minus 0x82, floored at 0.
			if (config.ProgramChecksum)
				data += 2;
			w.WriteLine("[DROM]");
			w.WriteLine("Total=0x{0:X8}", data);
			w.WriteLine("Data=0x{0:X8}", data);
			int free = mask.ProgramRomSizeInWord - data;
			if (free < 0)
				free = 0;
			w.WriteLine("Free=0x{0:X8}", free);
		}

		private void PrintOutBound(StreamWriter w, IMicronMaskRom mask)
		{
			int ins = LastProgramPc / 2;
			int dat = LastDataPc / 2;
			if (config.ProgramChecksum)
			{
				ins += 2;
				dat += 2;
			}
			// Overflow is the number of words past the ROM size, floored at 0. With 0x1000 words
			// of ROM, no checksum and program pc 0x2004, this is 0x1002 - 0x1000 = 2.
			int free = ins - mask.ProgramRomSizeInWord;
			if (free < 0)
				free = 0;
			int free2 = dat - mask.ProgramRomSizeInWord;
			if (free2 < 0)
				free2 = 0;
			w.WriteLine("[OUT_BOUND]");
			w.WriteLine("Instruction=0x{0:X}", free);
			w.WriteLine("Data=0x{0:X}", free2);
		}

		private void PrintPRom(StreamWriter w, IMicronMaskRom mask)
		{
			// support only PIC16. 
			int pdata = LastProgramPc / 2;
			if (config.ProgramChecksum)
				pdata += 2;
			int pfree = mask.ProgramRomSizeInWord - pdata;
			if (pfree < 0)
				pfree = 0;

			w.WriteLine("[PROM]");
			w.WriteLine("Total=0x{0:X8}", pdata);
			w.WriteLine("Instruction=0x{0:X8}", pdata);
			w.WriteLine("Free=0x{0:X8}", pfree);
		}

		private void PrintRom(StreamWriter w, IMicronMaskRom mask)
		{
			w.WriteLine("[ROM]");
			// Both maxima report the same program ROM size in words.
			w.WriteLine("MaxData=0x{0:X8}", mask.ProgramRomSizeInWord);
			w.WriteLine("MaxInstruction=0x{0:X8}", mask.ProgramRomSizeInWord);
		}
	}
}
