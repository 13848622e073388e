/*
 * Builds the output files for a link from the configured output kinds, all sharing one ROM data
 * formatter. GetOutputFile creates the formatter once and then adds an ELF, FPGA or RIFF binary
 * writer for each flag set in OutFileType. It collects them in a MultipleOutput so the caller
 * writes everything through one object.
 */
using System.Collections.Generic;

using Quaneno.Assembly.Linker.Core;
using Quaneno.Assembly.Linker.Core.Output;
using Quaneno.Assembly.Linker.Core.RomFormaters;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker
{
	internal class OutputFileFactory
	{
		public OutputFileFactory(LinkContext context, RomDataModifierCollection modifier)
		{
			this.context = context;
			config       = context.Config;
			this.modifier = modifier;
		}

		public IOutputFile GetOutputFile(List<IExternalRiffSerializable> extChunks)
		{
			// The cast yields null for a body that is not a micron mask rom, and the Fpga branch
			// then writes the generic FPGA image for it.
			var icbody = MaskRomManager.GetBody(config.Icbody) as IMicronMaskRom;

			// If no supported flag is set, the returned MultipleOutput stays empty.
			var result = new MultipleOutput();

			// Creating the formatter can also register a ROM remapping step on the shared modifier
			// collection, so every GetOutputFile call adds that step again.
			var formater = RomDataFormaterFactory.Create(config.Icbody, config.ProgramChecksum, config.CodeChecksum, modifier);

			if (config.OutFileType.HasFlag(OutputFileType.Elf))
			{
				result.Add(new FileOutput(config.OutFilePath + ".elf", new ElfOutput(formater)));
			}

			if (config.OutFileType.HasFlag(OutputFileType.Fpga))
			{
				// NY6 gets two FPGA images: the generic one under '.fpga2' and the NY6-specific
				// one under '.fpga'.
				if (icbody != null && icbody.Family == ChipFamily.NY6)
				{
					result.Add(new FileOutput(config.OutFilePath + ".fpga2", new FpgaOutput(formater)));
					result.Add(new FileOutput(config.OutFilePath + ".fpga", new Ny6FpgaOutput(formater)));
				}
				else
				{
					result.Add(new FileOutput(config.OutFilePath + ".fpga", new FpgaOutput(formater)));
				}
			}

			if (config.OutFileType.HasFlag(OutputFileType.RiffBin))
			{
				result.Add(GetRiffBinFile(formater, extChunks));
			}

			return result;
		}

		private IOutputFile GetRiffBinFile(IRomDataFormater romFormater, List<IExternalRiffSerializable> extChunks)
		{
			var outputFile = new RiffBinfileOutput(config.OutFilePath + ".bin", context, romFormater);

			// External chunks, such as those read from a config block, are optional, and null adds
			// none.
			if (extChunks != null)
			{
				outputFile.ExternalChunk.AddRange(extChunks);
			}

			return outputFile;
		}

		private readonly LinkerConfig config;

		private readonly LinkContext context;

		private readonly RomDataModifierCollection modifier;
	}
}
