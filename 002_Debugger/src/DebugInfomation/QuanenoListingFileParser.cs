/*
 * Parses a text listing file in one forward pass over a UTF-8 StreamReader, through three
 * consecutive sections: disassembly lines, a symbol table, then a source file table that maps hex
 * file indices to paths. Each section parser continues from the line after the one that ended the
 * previous section, so the call order in ParseListingFile is required. Results go into three lists
 * that are cleared at the start of each parse. The getters answer only after all three sections
 * produced at least one entry. Address and line lookups are not supported here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Debugger.DebugInfomation
{
    public class QuanenoListingFileParser : ListingFileParserBase
    {
        public override bool ParseListingFile(string fileName)
        {
            _alreadyParsed = false;

            // A failed parse can leave partial data in these lists, but AlreadyParsed stays false,
            // so none of it is served.
            _disassemblerInfos.Clear();
            _symbolInfos.Clear();
            _fileMappingInfos.Clear();

            try
            {
                using (var sr = new StreamReader(fileName, Encoding.UTF8))
                {
                    if (!ParsingDisassemblerInfo(sr))
                    {
                        return false;
                    }

                    if (!ParsingSymbolInfo(sr))
                    {
                        return false;
                    }

                    if (!ParseFileMappingInfo(sr))
                    {
                        return false;
                    }
                }
            }
            catch
            {
                // Any exception, such as a missing file or a file index that is not valid hex,
                // counts as a parse failure.
                return false;
            }

            _alreadyParsed = true;
            return true;
        }

        public override bool GetDisassemblerInfo(out List<DisassemblerInfo> disassemblerInfos)
        {
            if (_alreadyParsed)
            {
                // A new list is returned, so adding or removing entries does not affect the stored
                // list.
                disassemblerInfos = new List<DisassemblerInfo>(_disassemblerInfos);
                return true;
            }

            disassemblerInfos = null;
            return false;
        }

        public override bool GetSymbolInfo(out List<SymbolInfo> symbolInfos)
        {
            if (_alreadyParsed)
            {
                symbolInfos = new List<SymbolInfo>(_symbolInfos);
                return true;
            }

            symbolInfos = null;
            return false;
        }

        public override bool GetSourceLineByPc(int pcValue, out int sourceLine, out int fileIndex, out bool needJump)
        {
            throw new NotSupportedException();
        }

        public override bool GetPcBySourceLine(int fileIndex, int sourceLine, out int pcValue)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Linear search in which the first mapping with this index wins. The name is null when
        /// none matches or before parsing.
        /// </summary>
        public override bool GetFileNameByIndex(int fileIndex, out string fileName)
        {
            if (_alreadyParsed)
            {
                foreach (var fileMappingInfo in _fileMappingInfos)
                {
                    if (fileMappingInfo.FileIndex == fileIndex)
                    {
                        fileName = fileMappingInfo.FilePath;
                        return true;
                    }
                }
            }

            fileName = null;
            return false;
        }

        /// <summary>
        /// Compares the whole path, ignoring case, unlike the ELF parser's substring match. A name
        /// that is only the file part of a stored path does not match.
        /// </summary>
        public override bool GetFileIndexByFileName(string fileName, out int fileIndex)
        {
            if (_alreadyParsed)
            {
                foreach (var fileMappingInfo in _fileMappingInfos)
                {
                    if (String.Compare(fileMappingInfo.FilePath, fileName,
                                       StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        fileIndex = fileMappingInfo.FileIndex;
                        return true;
                    }
                }
            }

            fileIndex = -1;
            return false;
        }

        public override bool AlreadyParsed
        {
            get { return _alreadyParsed; }
        }

        /// <summary>
        /// Skips lines until the column header that starts with four spaces and ADDR, and also
        /// discards the line right after it. It then records each non-empty line as raw disassembly
        /// text until a line starting with SYMBOL TABLE, which is consumed. NYASM page headers and
        /// repeated ADDR header lines inside the area are dropped. Returns false when nothing was
        /// captured, including when the header never appears and the whole file is read.
        /// </summary>
        protected bool ParsingDisassemblerInfo(StreamReader sr)
        {
            string tmpStr = sr.ReadLine();
            bool disassemblerInfoArea = false;

            while (tmpStr != null)
            {
                if (disassemblerInfoArea)
                {
                    if (!string.IsNullOrEmpty(tmpStr) &&
                        !tmpStr.StartsWith("NYASM") &&
                        !tmpStr.StartsWith("    ADDR"))
                    {
                        if (tmpStr.StartsWith("SYMBOL TABLE"))
                        {
                            break;
                        }

                        var disassemblyInfo = new DisassemblerInfo {OriginalString = tmpStr};
                        _disassemblerInfos.Add(disassemblyInfo);
                    }
                }
                else
                {
                    if (tmpStr.StartsWith("    ADDR"))
                    {
                        sr.ReadLine();
                        disassemblerInfoArea = true;
                    }
                }

                tmpStr = sr.ReadLine();
            }

            if (_disassemblerInfos.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads symbol lines until one starting with SOURCE FILE TABLE, which is consumed. The
        /// name is the text before the first space, which is empty if the line begins with a space.
        /// Type and value come from the second and third non-empty fields.
        /// </summary>
        protected bool ParsingSymbolInfo(StreamReader sr)
        {
            string tmpStr = sr.ReadLine();

            //symbol name     type      value    class       line# size  scope  nest share    file
            //, _iar_ticks_per_iteration NDATA     0x906506e4
            //, _iar_external_tick_frequency_hertz NCONST D:0x0000000000989680
            //, _iar_frclk_frequency_hertz NDATA          0x00000000004c4b40
            //, _iar_ticks_per_iteration NCONST D:0x00000055
            //, QUANENOCR0       NCONST     0x47  STANDARD        216    1(1)      G       NYARM  VEC_DBG.c
            //, CANMBBUF         EXT                      STANDARD   154    1(1)
            //, gUARTHANDLERBuf  SIC    10 D:0x00000000  STANDARD   163   10(1)      L       NYARM  VEC_DBG.c
            //, __hbss2$$Base    LOCADDR  D  0x10080000  STANDARD    90    0(4)
            //, ProgOrMain_At87  static   D  0x00002a78  STANDARD    297   60(2) (pc)  L       NYARM  VEC_DBG.c     (callleaf-1)
            while (tmpStr != null)
            {
                // process next line
                if (!string.IsNullOrEmpty(tmpStr))
                {
                    // end of symbol area
                    if (tmpStr.StartsWith("SOURCE FILE TABLE"))
                    {
                        break;
                    }

                    var strArray = tmpStr.Split(new[]{' '});

                    // skip empty line
                    if (0 != strArray.Length)
                    {
                        var symbolInfo = new SymbolInfo {SymbolName = strArray[0]};

                        var tmpSplitedString = new string[3];
                        int j = 0;
                        foreach (var t in strArray)
                        {
                            if (!string.IsNullOrEmpty(t))
                            {
                                tmpSplitedString[j] = t;
                                j++;
                            }

                            if (j > 2)
                            {
                                break;
                            }
                        }

                        if (3 == tmpSplitedString.Length)
                        {
                            symbolInfo.SymbolType = tmpSplitedString[1];
                            try
                            {
                                // Hex text becomes 0x plus at least four upper-case digits, so
                                // 2a78 gives 0x2A78 and 47 gives 0x0047. Text that is not hex,
                                // such as D:0x00000055, is kept as written. A line with fewer than
                                // three fields leaves the value slot null, which converts to 0 and
                                // shows as 0x0000.
                                var pcValue = Convert.ToInt32(tmpSplitedString[2], 16);
                                symbolInfo.SymbolValue = string.Format("0x{0}", pcValue.ToString("X4"));
                            }
                            catch
                            {
                                symbolInfo.SymbolValue = tmpSplitedString[2];
                            }
                        }


                        _symbolInfos.Add(symbolInfo);
                    }
                }

                tmpStr = sr.ReadLine();
            }

            if (_symbolInfos.Count == 0)
            {
                return false;
            }

            return true;
        }

        protected bool ParseFileMappingInfo(StreamReader sr)
        {
            string tmpStr = sr.ReadLine();

            //01 C:\Program Files\VALNEBEX\test\EvaluateBoard_513\Main.c
            while (tmpStr != null)
            {
                // process next line
                if (!string.IsNullOrEmpty(tmpStr))
                {
                    // end of file mapping information area
                    if (tmpStr.StartsWith("PROCESSOR"))
                    {
                        break;
                    }

                    int spaceIndex = tmpStr.IndexOf(" ", StringComparison.OrdinalIgnoreCase);
                    if (spaceIndex >= 0)
                    {
                        var fileMappingInfo = new FileMappingInfo
                                                  {
                                                      FileIndex = Convert.ToInt32(tmpStr.Substring(0, spaceIndex), 16),
                                                      FilePath =
                                                          tmpStr.Substring(spaceIndex + 1, tmpStr.Length - spaceIndex - 1)
                                                  };
                        _fileMappingInfos.Add(fileMappingInfo);
                    }
                }

                tmpStr = sr.ReadLine();
            }

            if (_fileMappingInfos.Count == 0)
            {
                return false;
            }

            return true;
        }

        private bool _alreadyParsed;
        /// <summary>
        /// These lists are refilled by each ParseListingFile call and read only through copies or
        /// searches.
        /// </summary>
        private readonly List<DisassemblerInfo> _disassemblerInfos = new List<DisassemblerInfo>();
        private readonly List<SymbolInfo> _symbolInfos = new List<SymbolInfo>();
        private readonly List<FileMappingInfo> _fileMappingInfos = new List<FileMappingInfo>();
    }
}
