/*
 * Writes NX1 instrument-table data as raw binary into one stream. The text-oriented interface
 * members do nothing or return empty strings, so only the binary writes reach the stream. Each
 * data-writing method returns the stream offset where its block starts, and callers keep these
 * offsets as addresses that later tables point to. PrintHeader seeks back to offset 0 and writes
 * 16 bytes there, so any data must be written after those bytes.
 */
using Quaneno.MIDIConverter.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Encode;
using System.IO;
using Quaneno.Util;
using Quaneno.Core;
namespace Quaneno.MIDIConverter.Core
{
    internal class NX1InstrumentTableRawDataOutputFormatter : INX1InstrumentTableOutputFormatter, IDisposable
    {
        /// <summary>
        /// Wraps the stream passed to the constructor; Dispose closes this writer, which also
        /// closes that stream.
        /// </summary>
        protected BinaryWriter Stream { get; private set; }

        internal NX1InstrumentTableRawDataOutputFormatter(System.IO.Stream outStream, AbstractQMidiConfig config)
        {
            this.Stream = new BinaryWriter(outStream);
        }

        #region IQInstrumentTableOutputFormmater Members

        public void PrintIncludeFile(string fileName)
        {
        }

        public void PrintHeader(long timbreTableArrayAddress, long timbreIndexArrayAddres, byte version)
        {
            // Header layout is table array address (4 bytes, little-endian), index array address
            // (4), 7 reserved bytes, and the version byte at offset 15. Casting each long to uint
            // keeps only its low 32 bits, and the writer ends at offset 16.
            this.Stream.BaseStream.Position = 0;
            this.Stream.Write((uint)timbreTableArrayAddress);
            this.Stream.Write((uint)timbreIndexArrayAddres);
            this.Stream.Write(new byte[7]/*保留7個byte*/);
            this.Stream.Write(version);
        }

        public void PrintNewLine(bool isArray = false)
        {
        }

        public void PrintDefine(string define)
        {
        }

        public string TimbreName(int index, bool isPercussion)
        {
            return string.Empty;
        }

        public string TimbreIndex(int index, bool isPercussion)
        {
            return string.Empty;
        }

        public void PrintLineCommment(params string[] comments)
        {
        }

        public void PrintTimbreArrayName(string name)
        {
        }

        public void PrintDeclareVariable(string type, string variableName, bool isExtern, bool isConst, bool isArray)
        {
        }

        /// <summary>
        /// Captures the offset before writing, so the returned address points at the array's first
        /// byte.
        /// </summary>
        public long PrintTimbreIndexArray(string name, byte[] array)
        {
            long address = this.Stream.BaseStream.Position;
            this.Stream.Write(array,0,array.Length);
            return address;
        }

        /// <summary>
        /// 印出sub patch資訊table
        /// </summary>
        /// <param name="subPatch"></param>
        /// <param name="isPercussion"></param>
        public void SubPatchInfoTable(NX1PatchTable subPatch, NxVariableName variableName, bool isPercussion)
        {
            // The parameter block takes the PCM, ulaw and envelope addresses from the sub patch,
            // so they must be set before this call.
            var timbreParameterBytes = Struct.ToByteArray(new NX1SubPatchTable(subPatch.PatchBase, isPercussion) {
                PcmAddress = subPatch.PcmAddress, UlawAddress = subPatch.UlawAddress, EnvAddress = subPatch.EnvAddress
            }.TimberParameter);
            // PrintTimbreTableArray later writes this offset into the slot for this patch.
            subPatch.Address = this.PrintTimbreIndexArray(string.Empty, timbreParameterBytes);
        }

        public long PrintTimbreTableArray(Dictionary<int, NX1PatchTable> instDictionary, NX1PatchTable percussionSubPatch)
        {
            long address = this.Stream.BaseStream.Position;
            // Writes 128 slots, one for each program 0 to 127, then a percussion slot, 516 bytes
            // in all. A missing key yields 0 from FirstOrDefault, which is written as
            // uint.MaxValue; for example, keys {0, 5} fill slots 0 and 5 and leave the other 126
            // at 0xFFFFFFFF.
            for (int i = 0; i < 128; i++)
            {
                uint value = (uint)instDictionary.Where(item => item.Key == i).Select(item => item.Value.Address).FirstOrDefault();
                this.Stream.Write(value == 0 ? uint.MaxValue : value);
            }

            if (percussionSubPatch == null)
            {
                this.Stream.Write(uint.MaxValue);
            }
            else
            {
                this.Stream.Write((uint)percussionSubPatch.Address);
            }
            return address;

        }

        /// <summary>
        /// Uses the same 129-slot layout as PrintTimbreTableArray, filled from instrument
        /// addresses.
        /// </summary>
        public long PrintTimbreIndexArray(System.Collections.Generic.Dictionary<int, NX1Instrument> instDictionary, NX1Instrument percussionInstrument)
        {
            Stream stream = this.Stream.BaseStream;
            {
                var address = stream.Position;
                for (int i = 0; i < 128; i++)
                {
                    uint value = (uint)instDictionary.Where(item => item.Key == i).Select(item => item.Value.Address).FirstOrDefault();
                    this.Stream.Write(value == 0 ? uint.MaxValue : value);
                }

                if (percussionInstrument == null)
                {
                    this.Stream.Write(uint.MaxValue);
                }
                else
                {
                    this.Stream.Write((uint)percussionInstrument.Address);
                }
                return address;
            }
        }

        public long PrintHeadArray(EncodingResult result, string label, string fileName, IOutputStreamProvider outputStream)
        {
            return PrintDataArray(result, label, fileName, outputStream);
        }

        public long PrintTailArray(EncodingResult result, string label, string fileName, IOutputStreamProvider outputStream)
        {
            return PrintDataArray(result, label, fileName, outputStream);
        }

        public long PrintEnvArray(OutputStream provider, string label, string fileName, IOutputStreamProvider outputStream)
        {
            long address = this.Stream.BaseStream.Position;
            // Only the first stream in the provider's file list is copied. If the list is empty,
            // nothing is written and the returned offset is unchanged.
            MemoryStream envStream = provider.FileList.Select(file => file.Value).FirstOrDefault() ?? new MemoryStream();
            this.Stream.Write(envStream.ToArray());
            return address;
        }

        private long PrintDataArray(EncodingResult result, string label, string fileName, IOutputStreamProvider outputStream)
        {
            long address = this.Stream.BaseStream.Position;
            this.Stream.Write(result.EncodeInfo[result.Info].GetData());
            return address;
        }
        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            // Flushes so buffered bytes reach the stream; setting the writer to null makes a
            // second Dispose do nothing.
            this.Stream?.Flush();
            this.Stream?.Close();
            this.Stream = null;
        }
        #endregion
    }
}
