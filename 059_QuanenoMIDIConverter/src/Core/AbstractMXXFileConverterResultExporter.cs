/*
 * Base class for writing a conversion result as a main file and a listing file. The constructor
 * splits the result's used patches into instruments and percussion, each ordered by Id. Export
 * then runs the main file export followed by the listing export, and gives each its own slice of
 * the shared progress range. The remaining abstract members let subclasses write the MXX data as
 * text, as binary, or for SPI.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    abstract class AbstractMXXFileConverterResultExporter<T, V> where T : AbstractQMidiConfig where V : AbstractQuanenoMidiFile
    {
        protected AbstractMidiConvertFullResult<T, V> Result { get; }
        protected List<IdbFileV2Patch> Instruments { get; }= new List<IdbFileV2Patch>();
        protected List<IdbFileV2Patch> Percussions { get; } = new List<IdbFileV2Patch>();
        protected abstract void ExportMainFile(IOutputStreamProvider outputStreamProvider, T config, IProgressHandler handler);
        protected abstract void ExportListingFile(IOutputStreamProvider outputStreamProvider, T config, IProgressHandler handler);
        internal abstract void ExportMXXDataForSPI(Stream stream, AbstractMidiConvertFullResult<T, V> result, MXXFile<T> file , T config);
        protected AbstractMXXFileConverterResultExporter(AbstractMidiConvertFullResult<T, V> result)
        {
            this.Result = result;
            // This runs in the base constructor, so both lists are already filled before any
            // derived constructor body runs.
            SortUsePatchesById(result.UsedPatches);
        }
        internal void Export(IOutputStreamProvider outputStreamProvide, T config, IProgressHandler handler)
        {
            // Progress is divided so that the main file reports over 0 to 98 and the listing over
            // 98 to 100. The listing always follows the main file.
            this.ExportMainFile(outputStreamProvide, config, new RangeProgressHandler(handler, 0, 98));
            this.ExportListingFile(outputStreamProvide, config, new RangeProgressHandler(handler, 98, 100));
        }
        protected void SortUsePatchesById(IEnumerable<IdbFileV2Patch> usedPatches)
        {
            // Patches are appended to the existing lists without clearing them first. Each call
            // adds the patches in ascending Id order.
            foreach (IdbFileV2Patch usedPatch in usedPatches.OrderBy(x => x.Id).ToList())
            {
                if (usedPatch.IsPercussion) this.Percussions.Add(usedPatch);
                else this.Instruments.Add(usedPatch);
            }
        }
        protected abstract void ExportMXXFile(Stream listFile, IEnumerable<AbstractMidiEventConvertDataBase<T>> eventConvertList, T config, string name);
        protected abstract void ExportBinaryMXXFile(Stream stream, AbstractMidiConvertFullResult<T, V> result, MXXFile<T> file, T config, string name);
    }
}
