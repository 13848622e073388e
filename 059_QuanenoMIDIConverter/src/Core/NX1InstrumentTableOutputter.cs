/*
 * Writes the table of used patches to a single output file and returns that file's name in the
 * list. The config chooses the target: SPI flash gives a .hex file, and any other config gives a
 * file with the dia file type's extension. Both branches build a new NX1InstrumentTable, open the
 * file through the provider, and let the table export itself into it. The name is added only after
 * the stream is closed, so an exception during export leaves the list empty.
 */
using Quaneno.Core;
using Quaneno.Util;
using System.IO;
using System.Collections.Generic;
namespace Quaneno.MIDIConverter.Core
{
    internal class NX1InstrumentTableOutputter : AbstractInstrumentTableOutputter<NX1QMidiConfig>
    {
        internal NX1InstrumentTableOutputter(IPatchCollection usedPatches, IConvertedMidiInfo convertedMidiInfo, NX1QMidiConfig config)
            : base(usedPatches, convertedMidiInfo, config)
        {
        }

        internal override void Export(IOutputStreamProvider outputStreamProvider, out List<string> exportFileNames, IProgressHandler handler)
        {
            exportFileNames = new List<string>();
            if (Config.IsSPIFlash)
            {
                // Path.Combine with one argument returns it unchanged, so the name is
                // TimberArray.hex with no folder.
                var hexPath = Path.Combine("TimberArray." + "hex");
                var instTable = GetInstrumentTable(UsedPatches, Config);
                using (var outStream = outputStreamProvider.Open(hexPath))
                {
                    instTable.Export(outputStreamProvider, outStream, handler);
                }
                exportFileNames.Add(hexPath);
                return;
            }
            else
            {
                var diaPath = Path.Combine(@"TimberArray." + Util.EnumEx.GetFileTypeExtension(FileType.dia));
                var instTable = GetInstrumentTable(UsedPatches, Config);
                using (var outStream = outputStreamProvider.Open(diaPath))
                {
                    instTable.Export(outputStreamProvider, outStream, handler);
                }
                exportFileNames.Add(diaPath);
                return;
            }
        }

        protected override AbstractInstrumentTable<NX1QMidiConfig> GetInstrumentTable(IPatchCollection patches, NX1QMidiConfig config)
        {
            return new NX1InstrumentTable(patches, config);
        }
    }

}
