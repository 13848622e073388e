/*
 * Gathers output settings through properties, after which GetOutputFile builds one composite
 * output with a file writer for each requested type flag. All writers share one ROM data formatter
 * made from the chip body and the checksum options. ELF goes to FileName.elf, FPGA to
 * FileName.fpga (plus .fpga2 for NY6), and RIFF binary to FileName.bin, together with the client,
 * the tool name and any external chunks.
 */
using System.Collections.Generic;

using Quaneno.Assembly.Linker.Core;
using Quaneno.Assembly.Linker.Core.Output;
using Quaneno.Assembly.Linker.Core.RomFormaters;
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.Factorys
{
    internal class OutputFileFactory
    {
        public OutputFileType OutFileType { get; set; }

        public string FileName { get; set; }

        public MaskRomId Icbody { get; set; }

        public string Client { get; set; }

        public string ToolName { get; set; }

        public bool ProgramChecksum { get; set; }

        public bool CodeChecksum { get; set; }

        public List<IExternalRiffSerializable> ExtChunks { get; set; }

        public IRomDataModifier Modifier { get; set; }

        public IOutputFile GetOutputFile()
        {
            // The as cast yields null when the body is not an IMicronMaskRom, and the ! operator
            // performs no check, so in that case an FPGA request throws NullReferenceException.
            var body = MaskRomManager.GetBody(Icbody) as IMicronMaskRom;
            var file = new MultipleOutput();
            var romFormater = RomDataFormaterFactory.Create(Icbody, ProgramChecksum, CodeChecksum, Modifier);

            if (OutFileType.HasFlag(OutputFileType.Elf))
            {
                file.Add(new FileOutput(FileName + ".elf", new ElfOutput(Icbody, romFormater)));
            }
            if (OutFileType.HasFlag(OutputFileType.Fpga))
            {
                if (body!.Family == ChipFamily.NY6)
                {
                    // For NY6, the generic FPGA format is written as .fpga2 and the NY6-specific
                    // format takes the .fpga name.
                    file.Add(new FileOutput(FileName + ".fpga2", new FpgaOutput(romFormater)));
                    file.Add(new FileOutput(FileName + ".fpga", new Ny6FpgaOutput(romFormater)));
                }
                else
                {
                    file.Add(new FileOutput(FileName + ".fpga", new FpgaOutput(romFormater)));
                }
            }
            if (OutFileType.HasFlag(OutputFileType.RiffBin))
            {
                file.Add(GetRiffBinFile(romFormater));
            }
            return file;

        }


        private IOutputFile GetRiffBinFile(IRomDataFormater romFormater)
        {
            // Null Client and ToolName are replaced with empty strings in the properties
            // themselves, so later calls see the empty values too.
            if (Client == null)
            {
                Client = "";
            }
            if (ToolName == null)
            {
                ToolName = "";
            }

            var body = MaskRomManager.GetBody(Icbody);
            var ret = new RiffBinfileOutput(FileName + ".bin", Client, ToolName, Icbody, romFormater)
                          {
                              CodeChecksum = CodeChecksum,
                              ProgChecksum = ProgramChecksum,
                          };

            //外部仕様のチャンク追加
            if (ExtChunks != null)
            {
                ret.ExternalChunk.AddRange(ExtChunks);
            }

            return ret;
        }

    }
}
