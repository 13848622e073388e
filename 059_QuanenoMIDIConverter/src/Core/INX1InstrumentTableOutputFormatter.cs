/*
 * Describes a disposable writer that emits an NX1 instrument table as source text. The text is
 * made of include lines, a header that takes the timbre table and timbre index array addresses
 * plus a version, defines, declarations, line comments, and timbre table, timbre index, head, tail
 * and envelope arrays. Most array printers return a long.
 */
using Quaneno.Audio.Encode;
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Core
{
    interface INX1InstrumentTableOutputFormatter : IDisposable
    {
        void PrintIncludeFile(string fileName);
        void PrintHeader(long timbreTableArrayAddress, long timbreIndexArrayAddres, byte version);
        void PrintNewLine(bool isArray = false);
        void PrintDefine(string define);
        /// <summary>
        /// TimbreName and TimbreIndex return a string instead of printing it, and the percussion
        /// flag picks the name for percussion or melodic entries.
        /// </summary>
        string TimbreName(int index, bool isPercussion);
        string TimbreIndex(int index, bool isPercussion);
        void PrintLineCommment(params string[] comments);
        void PrintTimbreArrayName(string name);
        void PrintDeclareVariable(string type, string variableName, bool isExtern, bool isConst, bool isArray);
        long PrintTimbreIndexArray(string name, byte[] array);
        void SubPatchInfoTable(NX1PatchTable subPatch, NxVariableName variableName, bool isPercussion);
        /// <summary>
        /// Instruments are keyed by an int, and percussion is passed apart from them as a single
        /// sub-patch table or instrument.
        /// </summary>
        long PrintTimbreTableArray(Dictionary<int, NX1PatchTable> instDictionary, NX1PatchTable percussionSubPatch);
        /// <summary>
        /// This overload builds the index array from instrument objects; the overload above prints
        /// a named raw byte array.
        /// </summary>
        long PrintTimbreIndexArray(Dictionary<int, NX1Instrument> instDictionary, NX1Instrument percussionInstrument);
        long PrintHeadArray(EncodingResult result, string label, string fileName, IOutputStreamProvider outputStream);
        long PrintTailArray(EncodingResult result, string label, string fileName, IOutputStreamProvider outputStream);
        long PrintEnvArray(OutputStream provider, string label, string fileName, IOutputStreamProvider outputStream);
    }
}
