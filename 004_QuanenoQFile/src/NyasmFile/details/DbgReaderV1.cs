/*
 * Parses the V1 debug layout, whose header gives absolute positions for a file table, a symbol
 * table, a string pool and two per-address arrays of file indices and line numbers. Read validates
 * the header and then loads the file table before anything else, because symbols and line entries
 * resolve their file indices against result.FileList. Each section is reached by its own seek, so
 * the reads depend only on those offsets, not on where the sections sit in the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using Quaneno.Core;

using Array = System.Array;

namespace Quaneno.QFile.NyasmFile.details
{
    internal class DbgReaderV1
    {
        public static NyasmDbgReadResult Read(BinaryReader reader, DebugHeaderV1 header, IVerboseOutput verbose)
        {
            var result = new NyasmDbgReadResult();

            // The version is set before validation so that a rejected header still reports format
            // 1.
            result.FileFormatVersion = 1;

            if (!ValidateHeader(header, result))
            {
                return result;
            }

            // The file table must come first; both LoadSymbolTable and TryLoadLineNumTable drop
            // entries whose index is outside FileList.
            LoadFileTable(reader, header, result);
            LoadSymbolTable(reader, header, result);
            int[] fileArray;
            LoadFileArray(reader, header, out fileArray);
            int[] lineArray;
            LoadLineArray(reader, header, out lineArray);
            TryLoadLineNumTable(fileArray, lineArray, result, verbose);

            return result;
        }

        /// <summary>
        /// On failure the header out value is null and false is returned.
        /// </summary>
        public static bool TryLoadHeader(BinaryReader reader, out DebugHeaderV1 header, IVerboseOutput verbose)
        {
            header = null;
            var loadedHeader = new DebugHeaderV1();
            if (loadedHeader.LoadBinary(reader, verbose))
            {
                header = loadedHeader;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The offset is relative to the string pool. Bytes are read up to a zero terminator and
        /// decoded as UTF-8. A missing terminator runs into the end of the stream, where ReadByte
        /// throws. The stream position is left after the string, not where it started.
        /// </summary>
        private static string GetStringFromOffset(BinaryReader reader, DebugHeaderV1 header, int offset)
        {
            reader.BaseStream.Seek(offset + header.PositionOfStringPool, SeekOrigin.Begin);

            byte temp;
            var byteList = new List<byte>();
            while ((temp = reader.ReadByte()) != 0)
            {
                byteList.Add(temp);
            }
            return Encoding.UTF8.GetString(byteList.ToArray());
        }

        private static void LoadFileArray(BinaryReader reader, DebugHeaderV1 header, out int[] fileArray)
        {
            reader.BaseStream.Seek(header.PositionOfFileIdxArray, SeekOrigin.Begin);
            // Holds one entry per address, indexed by address, with header.iPrgRomSize entries.
            // The same count sizes the line array, so the two arrays run in parallel.
            fileArray = new int[header.iPrgRomSize];

            for (int i = 0; i < header.iPrgRomSize; i++)
            {
                fileArray[i] = reader.ReadInt32();
            }
        }

        private static void LoadFileTable(BinaryReader reader, DebugHeaderV1 header, NyasmDbgReadResult result)
        {
            var fileNameTable = new string[header.iFileCount + header.iDataFileCount];

            reader.BaseStream.Seek(header.PositionOfFileTable, SeekOrigin.Begin);
            var itemList = new List<DebugItemV1>();
            for (int i = 0; i < header.iFileCount + header.iDataFileCount; i++)
            {
                var item = new DebugItemV1();
                item.LoadBinary(reader);
                itemList.Add(item);
            }

            // Every item is read in the loop above before any name is looked up, because
            // GetStringFromOffset seeks into the string pool and would break sequential reading of
            // the table.
            for (int i = 0; i < header.iFileCount + header.iDataFileCount; i++)
            {
                string fileName = GetStringFromOffset(reader, header, itemList[i].iStringOffset);
                // A name that is not an absolute path or URI, such as a bare relative name, makes
                // the Uri constructor throw UriFormatException. LocalPath gives the local
                // file-system form of the name.
                var fileUri = new Uri(fileName);
                var fileType = NyasmDbgSourceFileType.FT_PROGRAM;
                // Only type 7 marks a resource file; every other type is treated as program
                // source.
                if (itemList[i].iType == 7)
                {
                    fileType = NyasmDbgSourceFileType.FT_RESOURCE;
                }
                result.FileList.Add(new NyasmDbgSourceFile(fileUri.LocalPath, fileType));
                fileNameTable[i] = fileName;
            }
        }

        private static void LoadLineArray(BinaryReader reader, DebugHeaderV1 header, out int[] lineArray)
        {
            reader.BaseStream.Seek(header.PositionOfLineNumArray, SeekOrigin.Begin);
            lineArray = new int[header.iPrgRomSize];

            for (int i = 0; i < header.iPrgRomSize; i++)
            {
                lineArray[i] = reader.ReadInt32();
            }
        }

        private static void LoadSymbolTable(BinaryReader reader, DebugHeaderV1 header, NyasmDbgReadResult result)
        {
            reader.BaseStream.Seek(header.PositionOfSymbolTable, SeekOrigin.Begin);
            var itemList = new List<DebugItemV1>();
            for (int i = 0; i < header.iSymbolCount; i++)
            {
                var item = new DebugItemV1();
                item.LoadBinary(reader);
                itemList.Add(item);
            }
            foreach (var item in itemList)
            {
                // Items of type 0 and items whose file index falls outside the loaded file list
                // are skipped.
                if (item.iType != 0 && item.iFileIdx >= 0 && item.iFileIdx < result.FileList.Count)
                {
                    string name = GetStringFromOffset(reader, header, item.iStringOffset);
                    string declFile = result.FileList[item.iFileIdx].FileName;
                    int declLine = item.iLineNum + 1;
                    // Names containing a semicolon are not added; every remaining symbol is
                    // recorded as a label whose value is its iPC.
                    if (name.IndexOf(';') < 0)
                    {
                        result.SymbolList.Add(new NyasmDbgSymbol(name, item.iPC, declFile, declLine, NyasmDbgSymbolType.ST_LABEL));
                    }

                }
            }
        }

        private static bool SetResultToFormatInvalid(NyasmDbgReadResult result, string message)
        {
            result.Error = NyasmDbgErrorCode.FormatInvalid;
            result.AdditionalErrorMessage = message;
            return false;
        }

        private static bool TryLoadLineNumTable(int[] fileArray, int[] lineArray, NyasmDbgReadResult result, IVerboseOutput verbose)
        {
            for (int i = 0; i < lineArray.Length; i++)
            {
                int line = lineArray[i];
                if (line >= 0)
                {
                    line++; // line is 0-origin on file, but 1-origin on editor, so add 1.
                    int fileIdx = fileArray[i];
                    if (fileIdx >= 0 && fileIdx < result.FileList.Count)
                    {
                        verbose.Verbose("lns-cmd", "address=0x{0:x} file={1} line={2}", new object[] { i, fileIdx, line });
                        string fileName = result.FileList[fileIdx].FileName;
                        result.LineList.Add(new NyasmDbgLineNumItem(i, fileName, line, NyasmLineNumberTag.NoTag));
                    }
                }
            }
            // Always returns true; entries that cannot be resolved are simply skipped.
            return true;
        }

        /// <summary>
        /// When header.Validate fails, the result is marked FormatInvalid and false is returned,
        /// which makes Read return before any table is loaded.
        /// </summary>
        private static bool ValidateHeader(DebugHeaderV1 header, NyasmDbgReadResult result)
        {
            if (header.Validate())
            {
                return true;
            }
            return SetResultToFormatInvalid(result, "invalid V1 header.");
        }
    }
}
