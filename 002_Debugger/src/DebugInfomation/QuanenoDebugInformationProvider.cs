/*
 * Combines two parsers, one for the binary debug-information file and one for the listing file,
 * held in a dictionary keyed by FileType. Address-to-line and line-to-address lookups go to the
 * debug-information parser. Symbol lookups and the mapping between file name and file index go to
 * the listing parser. Parsing succeeds at most once, and later calls to ParseDebugInformation
 * return true at once. For bodies without a listing file, disassembly is read from the device
 * instead.
 */
using System.Collections.Generic;
using Miviria.ValneBex.Device;
using Miviria.ValneBex.Device.Body;
using Miviria.ValneBex.Device.Body.FlashErase;
using Miviria.ValneBex.Device.FlashEraseService;

using SystemPath = System.IO.Path;

namespace Debugger.DebugInfomation
{
    public class QuanenoDebugInformationProvider : DebugInformationProviderBase
    {
        public QuanenoDebugInformationProvider(string targetBodyName)
        {
            _parsers.Add(FileType.D, new QuanenoDebugInfoFileParser());
            _parsers.Add(FileType.Ln, new QuanenoListingFileParser());

            // A body reported as having no listing file makes the listing optional during parsing
            // and routes disassembly to the device.
            _isListingFileValid = !DeviceInfoService.IsBodyWithoutList(targetBodyName);

            _alreadyParsed = false;
        }

        public override bool ParseDebugInformation(string elfFileName)
        {
            throw new System.NotSupportedException();
        }

        public override bool ParseDebugInformation(string listingFileName, string debugInfoFileName)
        {
            // A failed parse leaves the flag false, so the next call tries again.
            if (_alreadyParsed)
            {
                return true;
            }

            // All FLASH body can run without debug information file. 
            // Listing file can be null if current body cannot support listing file now. 
            if (string.IsNullOrEmpty(debugInfoFileName))
            {
                return false;
            }

            // The listing is parsed even when this step fails, because &= always evaluates its
            // right side. A failure in either part leaves the provider unparsed.
            _alreadyParsed = _parsers[FileType.D].ParseDebugInfoFile(debugInfoFileName);
            // The ternary binds looser than &&: the listing file is skipped only when listings are
            // not supported and no name is given. Otherwise it is parsed and its result is ANDed in.
            _alreadyParsed &= !_isListingFileValid && string.IsNullOrEmpty(listingFileName)
                ? true : _parsers[FileType.Ln].ParseListingFile(listingFileName);

            return _alreadyParsed;
        }

        public override bool GetDisassemblerInfo()
        {
            // Either source fills _disassemblerInfos, and only the success flag is returned to the
            // caller.
            return _isListingFileValid
                ? _parsers[FileType.Ln].GetDisassemblerInfo(out _disassemblerInfos)
                : GetDisassemblerInfoFromDevice();
        }

        /// <summary>
        /// Always uses the listing parser, so on a body without a listing it fails unless a listing
        /// was parsed anyway. The first symbol whose name matches, ignoring case, wins.
        /// </summary>
        public override bool GetSymbolInfo(string symbolName, out string value, out string type)
        {
            value = string.Empty;
            type = string.Empty;

            List<SymbolInfo> symbolInfos;
            if (!_parsers[FileType.Ln].GetSymbolInfo(out symbolInfos))
            {
                return false;
            }

            foreach (var symbolInfo in symbolInfos)
            {
                if (string.Compare(symbolInfo.SymbolName, symbolName, 
                    System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    value = symbolInfo.SymbolValue;
                    type = symbolInfo.SymbolType;
                    return true;
                }
            }

            return false;
        }

        public override bool GetSourceLineByPc(int pcValue, out int sourceLine, out int fileIndex, out bool needJump)
        {
            return _parsers[FileType.D].GetSourceLineByPc(pcValue, out sourceLine, out fileIndex, out needJump);
        }

        public override bool GetPcBySourceLine(int fileIndex, int sourceLine, out int[] pcValue)
        {
            if (!_parsers[FileType.D].GetPcBySourceLine(fileIndex, sourceLine, out pcValue))
            {
                return false;
            }

            return true;
        }

        public override bool GetFileNameByIndex(int fileIndex, out string fileName)
        {
            // On failure the out value is set to null, whatever the parser wrote.
            if (_parsers[FileType.Ln].GetFileNameByIndex(fileIndex, out fileName))
            {
                return true;
            }

            fileName = null;
            return false;
        }

        public override bool GetFileIndexByFileName(string fileName, out int fileIndex)
        {
            return _parsers[FileType.Ln].GetFileIndexByFileName(fileName, out fileIndex);
        }
        
        private bool GetDisassemblerInfoFromDevice()
        {
            _disassemblerInfos = new List<DisassemblerInfo>();
            uint[] disassemblerCodeArray = null;
            string[] disassemblerStringArray = null;
            // Asks the device for addresses 0 through ProgramRomSize - 2. Each entry is the code
            // word as four hex digits, five spaces, then the device's text; for example, code
            // 0x1A2 with text T gives "01A2     T".
            if (!DeviceService.GetDisassemblerInfo(0, Constant.ProgramRomSize - 2,
                out disassemblerCodeArray, out disassemblerStringArray))
            {
                return false;
            }

            for (int i = 0; i < disassemblerStringArray.Length; i++)
            {
                _disassemblerInfos.Add(
                    new DisassemblerInfo
                    {
                        OriginalString = string.Format("{0}     {1}", disassemblerCodeArray[i].ToString("X4"),
                                                       disassemblerStringArray[i])
                    });
            }

            return true;
        }

        private readonly Dictionary<FileType, IFileParser> _parsers = new Dictionary<FileType, IFileParser>();
        private readonly bool _isListingFileValid;
        private List<DisassemblerInfo> _disassemblerInfos;
    }
}
