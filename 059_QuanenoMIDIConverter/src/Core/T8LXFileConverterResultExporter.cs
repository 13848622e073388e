/*
 * Writes TELTENIX tone conversion results as T8LX files, either as text through ConvertTextWriter
 * or as binary. In both cases every tone event writes itself to the given writer with the config.
 * The binary path then wraps the collected bytes in a T8lxFile container.
 */
using Quaneno.Audio;
using Quaneno.Audio.Idb3;
using Quaneno.Core;
using System.IO;
using Quaneno.Audio.Core;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Util;
using Quaneno.Tools;

namespace Quaneno.MIDIConverter.Core
{
    internal class T8LXFileConverterResultExporter : AbstractTXXFileConverterResultExporter<TELTENIXMidiInfoProvider, TELTENIXToneConfig>
    {
        protected override FileType FileType { get; } = FileType.T8LX;

        public T8LXFileConverterResultExporter(AbstractToneConvertFullResult<TELTENIXMidiInfoProvider> result) : base(result)
        {
        }

        protected override void ExportTXXFile(System.IO.Stream stream, IEnumerable<AbstractToneConvertDataBase> eventConvertList, TELTENIXToneConfig config)
        {
            // The writer wraps a StreamWriter on the target stream.
            using (var writer = new ConvertTextWriter(new StreamWriter(stream)))
            {
                foreach (var eventConvert in eventConvertList)
                {
                    eventConvert.ConvertToChip(writer, config);
                }
            }
        }

        protected override void ExportBinaryMXXFile(System.IO.Stream stream, IEnumerable<AbstractToneConvertDataBase> eventConvertList, TELTENIXToneConfig config)
        {
            using (var writer = new RawDataWriter())
            {
                foreach (var eventConvert in eventConvertList)
                {
                    eventConvert.ConvertToChip(writer, config);
                }
                // The container is serialised into a memory buffer and then copied to the target
                // stream as one block.
                using (var memory = new MemoryStream())
                {
                    var t8LxFile = new T8lxFile(writer.DataListInByte);
                    AudioManager.Write(t8LxFile, memory);
                    var fileBytes = memory.ToArray();
                    stream.Write(fileBytes, 0, fileBytes.Length);
                }
            }
        }
    }
}
