using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Writes the NX1 timbre tables as C source and the sample data as assembly .incbin blocks. The
    /// writer wraps the stream it is given, and Dispose closes that stream.
    /// </summary>
    internal class NX1InstrumentTableOutputFormatter : INX1InstrumentTableOutputFormatter, IDisposable
    {
        #region Properties

        protected StreamWriter Stream { get; private set; }

        #endregion

        #region Constructor

        internal NX1InstrumentTableOutputFormatter(Stream outStream, AbstractQMidiConfig config)
        {
            Stream = new StreamWriter(outStream);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Output variable declarations.
        /// </summary>
        /// <param name="type">Type name.</param>
        /// <param name="variableName">Variable Name.</param>
        /// <param name="isExtern">Whether to extern or not.</param>
        /// <param name="isConst">Whether is constant or not.</param>
        /// <param name="isArray">Whether is array or not.</param>
        public void PrintDeclareVariable(string type, string variableName, bool isExtern, bool isConst, bool isArray)
        {
            string extern1 = isExtern ? "extern " : string.Empty;
            string const1 = isConst ? "const " : string.Empty;
            string arraySuffix = isArray ? "[]" : string.Empty;

            // For example, ("UINT8", "Tbl", true, true, true) gives "extern const UINT8 Tbl[];".
            string output = extern1 + const1 + type + " " + variableName + arraySuffix + ";";
            Stream.WriteLine(output);
        }

        /// <summary>
        /// Output new line.
        /// </summary>
        /// <param name="isArray">Whether is array or not.</param>
        public void PrintNewLine(bool isArray = false)
        {
            // When isArray is true, this closes an array initializer with "};". Otherwise it
            // writes a blank line.
            Stream.WriteLine(isArray ? "};" : string.Empty);
        }

        /// <summary>
        /// Output preprocessor.
        /// </summary>
        /// <param name="define">Defined constant.</param>
        public void PrintDefine(string define)
        {
            Stream.WriteLine("#" + define);
        }
        
        /// <summary>
        /// Output comment.
        /// </summary>
        /// <param name="comments">Comments.</param>
        public void PrintLineCommment(params string[] comments)
        {
            // The parts are joined with nothing between them, and no space is added after "//".
            Stream.WriteLine("//" + string.Join("", comments));
        }

        /// <summary>
        /// Output a defined table section.
        /// </summary>
        /// <param name="timbreTableArrayAddress">Address of the Timbre Table.</param>
        /// <param name="timbreIndexArrayAddres">Address of the Timbre index.</param> 
        /// <param name="version">The Midi Exclusive version.</param>
        public void PrintHeader(long timbreTableArrayAddress, long timbreIndexArrayAddres, byte version)
        {
        }

        /// <summary>
        /// Output an INCLUDE directive.
        /// </summary>
        /// <param name="fileName">Name of the file to include.</param>
        public void PrintIncludeFile(string fileName)
        {
            this.Stream.WriteLine("#include \"" + fileName + "\"");
        }

        /// <summary>
        /// Output an instrument table section.
        /// </summary>
        /// <param name="tableName">Table name to output.</param>
        public void PrintInstrumentTable(string tableName)
        {

        }

        /// <summary>
        /// Outputs a drum frequency table section.
        /// </summary>
        /// <param name="drumFreqValue">The value of the drum frequency.</param>
        public void PrintFreqDrumTable(int drumFreqValue)
        {

        }

        /// <summary>
        /// Output a frequency table section.
        /// </summary>
        /// <param name="freqTable">The FreqTable.</param>
        public void PrintFreqTable(AbstractFreqTableBase freqTable)
        {
        }

        /// <summary>
        /// Output an instrument subpatch information parameter information section.
        /// </summary>
        /// <param name="pitchRange">The pitch range.</param>
        /// <param name="hasNext">Whether another subpatch exists or not.</param>
        /// <param name="isPercussion">Whether to output a percussion or a non-percussion.</param>
        /// <param name="patchBase">The data of the <see cref="SubPatchDataBase"/>.</param>
        public void PrintSubPatchInfoTable(PitchRange pitchRange, bool hasNext, bool isPercussion, SubPatchDataBase patchBase)
        {

        }

        /// <summary>
        /// Output an instrument address section.
        /// </summary>
        /// <param name="headTableName">Table name of head data.</param>
        /// <param name="tailTableName">Table name of tail data.</param>
        /// <param name="envTableName">Table name of envelope table data.</param>
        /// <param name="freqTable">The FreqTable.</param>
        /// <param name="drumIndex">The Drum index.</param>
        public void PrintDwSubPatchTableAddress(string headTableName, string tailTableName, string envTableName, AbstractFreqTableBase freqTable, int drumIndex)
        {


        }
        
        /// <summary>
        /// Output labels.
        /// </summary>
        /// <param name="labelName">Label name.</param>
        /// <param name="typeName">Type name.</param>
        public void PrintLabel(string labelName, string typeName = "")
        {

        }

        /// <summary>
        /// Get the name of the timbre data table.
        /// </summary>
        /// <param name="index">Index of the table.</param>
        /// <param name="isPercussion">Whether the subpatch is percussive or not.</param>
        public string TimbreName(int index, bool isPercussion)
        {
            // Every percussion index maps to the same Bank128 Patch0 name. Melodic names are built
            // from the index.
            return isPercussion ? "Timbre_Bank128_Patch0" : string.Format("Timbre_Bank0_Patch{0}", index);
        }

        /// <summary>
        /// Get the name of the instrument index table.
        /// </summary>
        /// <param name="index">Index of the table.</param>
        /// <param name="isPercussion">Whether the subpatch is percussive or not.</param>
        /// <returns></returns>
        public string TimbreIndex(int index, bool isPercussion)
        {
            return isPercussion ? "TimbreIdx_Bank128_Patch0" : string.Format("TimbreIdx_Bank0_Patch{0}", index);
        }

        /// <summary>
        /// Output the array name.
        /// </summary>
        /// <param name="name">Table name to output.</param>
        public void PrintTimbreArrayName(string name)
        {
            Stream.WriteLine("const TimbreParameter " + name + "[]=");
            Stream.WriteLine("{");
        }

        /// <summary>
        /// Output arrays.
        /// </summary>
        /// <param name="name">Table name to output.</param>
        /// <param name="array">Parameters to output.</param>
        public long PrintTimbreIndexArray(string name, byte[] array)
        {
            Stream.WriteLine("const UINT8 " + name + "[]=");
            Stream.WriteLine("{");


            // Writes eight values per line, each right-aligned to width 3, with a tab at the start
            // of each line. For example, 10 bytes give one line of 8 and one line of 2.
            for (int i = 0; i < array.Length; i++)
            {
                if (i % 8 == 0) Stream.Write("\t");
                Stream.Write(string.Format("{0,3},", array[i]));
                if ((i % 8 == 7) || (i == array.Length - 1)) Stream.WriteLine();
            }
            this.PrintNewLine(true);

            return 0;
        }

        /// <summary>
        /// Output an instrument subpatch information parameter data section.
        /// </summary>
        /// <param name="subPatch">The subpatch.</param>
        /// <param name="variableName">Variable name.</param>
        /// <param name="isPercussion">Whether to output a percussion or a non-percussion.</param>
        public void SubPatchInfoTable(NX1PatchTable subPatch, NxVariableName variableName, bool isPercussion)
        {
            var table = new NX1SubPatchTable(subPatch.PatchBase, isPercussion);
            
            TimberParameter p = table.TimberParameter;
            // "0" is written as a null pointer when the subpatch has no PCM or uLaw data.
            string pcmFileName = "0", ulawFileName = "0";
            if (table.HasPcmData) pcmFileName = variableName.PcmFileName;

            if (table.HasuLawData) ulawFileName = variableName.UlawFileName;

            int basePitch = subPatch.PatchBase.BasePitch;
            // A percussion subpatch plays only its base pitch, so its minimum and maximum equal
            // the base.
            int minPitch = isPercussion ? basePitch : subPatch.PatchBase.MinPitch;
            int maxPitch = isPercussion ? basePitch : subPatch.PatchBase.MaxPitch;

            this.Stream.WriteLine(string.Format("\t//Sample Rate:{0},\tBase Pitch:{1}({2}),\tFactor:{3},\tConstant:{4},\tLoop Start:{5},\tLoop End:{6},",
                                                p.SourceSR,
                                                Services.GetPitchText(basePitch),
                                                basePitch,
                                                p.Factor,
                                                p.Constant,
                                                p.LoopStart,
                                                p.LoopEnd));

            this.Stream.WriteLine(string.Format("\t//Min Pitch:{0}({1}),\tMax Pitch:{2}({3}),\tEnv Count:{4},\tType:{5},\tMode:{6},\tWave:{7}",
                                                Services.GetPitchText(minPitch),
                                                minPitch,
                                                Services.GetPitchText(maxPitch),
                                                maxPitch,
                                                p.EnvNum,
                                                table.Nx1Codec,
                                                subPatch.PatchBase.UsedWaveMode,
                                                subPatch.PatchBase.SourceFileInfo.Name));


            this.Stream.Write("\t{");
            // Constant is written with nine decimal places.
            this.Stream.Write(string.Format("{0},\t{1,8},\t{2,9},\t{3:0.000000000},\t{4,8},\t{5,8},",
                                            p.SourceSR,
                                            p.SourcePitch,
                                            p.Factor,
                                            p.Constant,
                                            p.LoopStart,
                                            p.LoopEnd)
                           + string.Format("\t{0,4},\t{1,4},\t{2},",
                                           p.NoteMin,
                                           p.NoteMax,
                                           p.EnvNum));

            this.Stream.Write(string.Format("\t{0},\t{1},\t(INT16 *){2},\t(INT8 *){3}",
                                            table.NxVariableName.EnvFileName,
                                            p.SourceType,
                                            pcmFileName,
                                            ulawFileName));

            this.Stream.WriteLine("\t},");
        }

        /// <summary>
        /// Output an instrument subpatch tables.
        /// </summary>
        /// <param name="instDictionary">The table of instruments.</param>
        /// <param name="percussionSubPatch">The NX1PatchTable of the percussion.</param>
        public long PrintTimbreTableArray(Dictionary<int, NX1PatchTable> instDictionary, NX1PatchTable percussionSubPatch)
        {
            // The table has 128 melodic entries, indexed by program number, plus one percussion
            // entry, so 129 in all. A missing key or an empty label gives 0.
            this.Stream.WriteLine("TimbreParameter *const TimbreTable[]=");
            this.Stream.WriteLine("{");

            // Non-percussive part
            for (int i = 0; i < 128; i++)
            {
                // The default stays "0" unless a matching key has a non-empty label.
                var label = "0";
                foreach (var inst in instDictionary)
                {
                    if (inst.Key == i)
                    {
                        if (string.IsNullOrEmpty(inst.Value.Label))
                        {
                            break;
                        }
                        else
                        {
                            label = inst.Value.Label;
                            break;
                        }
                    }
                }
                this.Stream.WriteLine("\t(TimbreParameter *) " + label + ",");
            }

            // Percussion part
            this.Stream.WriteLine(
                percussionSubPatch != null
                    ? "\t(TimbreParameter *) " + percussionSubPatch.Label + ","
                    : "\t(TimbreParameter *) 0,");

            this.PrintNewLine(true);

            return 0;
        }

        /// <summary>
        /// Output the instrument index table array.
        /// </summary>
        /// <param name="instDictionary">The table of instruments.</param>
        /// <param name="percussionInstrument">The percussion instrument.</param>
        public long PrintTimbreIndexArray(Dictionary<int, NX1Instrument> instDictionary, NX1Instrument percussionInstrument)
        {
            // This uses the same 129-entry layout and 0 default as TimbreTable.
            this.Stream.WriteLine("UINT8 *const TimbreIdxTable[]=");
            this.Stream.WriteLine("{");

            // Non-percussive part
            for (int i = 0; i < 128; i++)
            {
                var label = "0";
                foreach (var inst in instDictionary)
                {
                    if (inst.Key == i)
                    {
                        if (string.IsNullOrEmpty(inst.Value.Label))
                        {
                            break;
                        }
                        else
                        {
                            label = inst.Value.Label;
                            break;
                        }
                    }
                }
                this.Stream.WriteLine("\t(UINT8 *) " + label + ",");
            }

            // Percussion part
            this.Stream.WriteLine(
                percussionInstrument != null
                    ? "\t(UINT8 *) " + percussionInstrument.Label + ","
                    : "\t(UINT8 *) 0,");

            this.PrintNewLine(true);

            return 0;
        }

        public long PrintHeadArray(EncodingResult result, string label, string fileName, IOutputStreamProvider outputStream)
        {
            return PrintDataArray(result, label, fileName, outputStream);
        }

        public long PrintTailArray(EncodingResult result, string label, string fileName, IOutputStreamProvider outputStream)
        {
            return PrintDataArray(result, label, fileName, outputStream);
        }

        public virtual long PrintEnvArray(OutputStream provider, string label, string fileName, IOutputStreamProvider outputStream)
        {
            using (var stream = outputStream.Open(fileName))
            {
                // Only the first file in the provider is written. With no files, an empty block
                // with size 0 is emitted.
                var buffer = provider.FileList.Select(file => file.Value).FirstOrDefault()?.ToArray() ?? new byte[] { };
                stream.Write(buffer, 0, buffer.Length);

                Stream.WriteLine("\t.global\t" + label);
                Stream.WriteLine("\t.section\t.rodata");
                Stream.WriteLine("\t.align\t2");
                Stream.WriteLine("\t.type\t" + label + ", @object");
                // .size is the number of bytes just written to the binary file.
                Stream.WriteLine($"\t.size\t{label}, {buffer.Length}");
                Stream.WriteLine(label + ":");
                // Backslashes are changed to forward slashes so the assembler can read the path.
                Stream.WriteLine("\t.incbin \"" + fileName.Replace("\\", "/") + "\"");
            }

            return 0;
        }

        private long PrintDataArray(EncodingResult result, string label, string fileName, IOutputStreamProvider outputStream)
        {
            using (var stream = outputStream.Open(fileName))
            {
                // Writes the encoded data selected by result.Info to a binary file, then emits an
                // .incbin block that points to it.
                var buffer = result.EncodeInfo[result.Info].GetData();
                stream.Write(buffer, 0, buffer.Length);

                Stream.WriteLine("\t.global\t" + label);
                Stream.WriteLine("\t.section\t.rodata");
                Stream.WriteLine("\t.align\t2");
                Stream.WriteLine("\t.type\t" + label + ", @object");
                Stream.WriteLine($"\t.size\t{label}, {buffer.Length}");
                Stream.WriteLine(label + ":");
                Stream.WriteLine("\t.incbin \"" + fileName.Replace("\\", "/") + "\"");
            }

            return 0;
        }

        /// <summary>
        /// Flushes and closes the output writer.
        /// </summary>
        public void Dispose()
        {
            // The null checks let Dispose run more than once without failing.
            this.Stream?.Flush();
            this.Stream?.Close();
            this.Stream = null;
        }

        #endregion
    }
}
