/*
 * Writes each converted tone file in a result to its own output stream. For each entry of the
 * result's file list, Export opens a stream named after the entry with its extension swapped for
 * the subclass's file type extension by Path.ChangeExtension. It writes the binary form when the
 * config asks for encryption and the text form otherwise. Each stream is disposed before the next
 * one is opened.
 */
using System.IO;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.MIDIConverter.Core
{
    internal abstract class AbstractTXXFileConverterResultExporter<T, K> where T : AbstractQuanenoToneFile where K : AbstractToneConfig
    {
        protected abstract FileType FileType { get; }
        protected abstract void ExportTXXFile(Stream listFile, System.Collections.Generic.IEnumerable<AbstractToneConvertDataBase> eventConvertList, K config);
        protected abstract void ExportBinaryMXXFile(Stream listFile, System.Collections.Generic.IEnumerable<AbstractToneConvertDataBase> eventConvertList, K config);

        protected AbstractToneConvertFullResult<T> Result { get; }

        protected AbstractTXXFileConverterResultExporter(AbstractToneConvertFullResult<T> result)
        {
            Result = result;
        }

        internal void Export(IOutputStreamProvider outputStreamProvide, K config)
        {
            foreach (var files in Result.FileList)
            {
                using (var txxStream = outputStreamProvide.Open(Path.ChangeExtension(files.Key.Name, EnumEx.GetFileTypeExtension(FileType))))
                {
                    if (config.IsEncrypt)
                        ExportBinaryMXXFile(txxStream, files.Value.ConvertEventData, config);
                    else
                        ExportTXXFile(txxStream, files.Value.ConvertEventData, config);
                }
            }
        }
    }
}
