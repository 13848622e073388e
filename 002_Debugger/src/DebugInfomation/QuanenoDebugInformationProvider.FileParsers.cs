/*
 * Builds a debug information provider from two inputs, a debug info file and a listing file, using
 * parsers chosen from the chip id. Parsing runs once. After that, symbol lookups, file name and
 * index lookups, and the disassembler check go to the listing parser. Conversions between
 * addresses and source lines go to the debug info parser. If the parser a query needs is null or
 * has not parsed yet, the query returns false and fills its outputs with empty strings, null or
 * -1.
 */
using System.Collections.Generic;
namespace Debugger.DebugInfomation
{
	public class QuanenoDebugInformationProvider : DebugInformationProviderBase
	{
		/// <summary>
		/// Handles the mapping between addresses and source lines. It is null for unrecognised
		/// chips.
		/// </summary>
		private readonly IDebugInfoFileParser _debugInfoFileParser;

		/// <summary>
		/// Handles symbols and the file name and index table. It is null for unrecognised chips.
		/// </summary>
		private readonly IListingFileParser _listingFileParser;

		public override bool ParseDebugInformation(string elfFileName)
		{
			throw new System.NotSupportedException();
		}

		public override bool ParseDebugInformation(string listingFileName, string debugInfoFileName)
		{
			// Once parsing succeeds, later calls return true without parsing again, even when
			// given different file names.
			if (_alreadyParsed)
			{
				return true;
			}
			if (string.IsNullOrEmpty(listingFileName) || string.IsNullOrEmpty(debugInfoFileName))
			{
				return false;
			}
			if (_debugInfoFileParser == null || _listingFileParser == null)
			{
				return false;
			}
			// The debug info file is parsed first. If the listing file then fails, _alreadyParsed
			// stays false, so the next call parses both files again.
			if (!_debugInfoFileParser.ParseDebugInfoFile(debugInfoFileName))
			{
				return false;
			}
			if (!_listingFileParser.ParseListingFile(listingFileName))
			{
				return false;
			}
			_alreadyParsed = true;
			return true;
		}

		public QuanenoDebugInformationProvider(string chipId)
		{
			// chipId must not be null. Matching ignores case and looks for substrings, so "NY8A"
			// becomes "ny8a" and matches "ny8".
			chipId = chipId.ToLower();
			if (chipId.Contains("ny4") || chipId.Contains("ny5") || chipId.Contains("valratra") || chipId.Contains("ny8") || chipId.Contains("ny9t") || chipId.Contains("ny9u"))
			{
				_debugInfoFileParser = new QuanenoDebugInfoFileParser();
				_listingFileParser = new QuanenoListingFileParser();
			}
			else
			{
				// With null parsers, ParseDebugInformation returns false and every query fails.
				_debugInfoFileParser = null;
				_listingFileParser = null;
			}
			_alreadyParsed = false;
		}

		/// <summary>
		/// Only reports whether the listing file has been parsed. It fetches no data.
		/// </summary>
		public override bool GetDisassemblerInfo()
		{
			if (_listingFileParser == null || !_listingFileParser.AlreadyParsed)
			{
				return false;
			}
			return true;
		}

		public override bool GetSymbolInfo(string symbolName, out string value, out string type)
		{
			value = string.Empty;
			type = string.Empty;
			if (_listingFileParser == null || !_listingFileParser.AlreadyParsed)
			{
				return false;
			}
			List<SymbolInfo> symbolInfos;
			if (!_listingFileParser.GetSymbolInfo(out symbolInfos))
			{
				return false;
			}
			foreach (SymbolInfo current in symbolInfos)
			{
				// The first symbol that matches wins, ignoring case. For example, "main" finds
				// "MAIN".
				if (string.Compare(current.SymbolName, symbolName, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					value = current.SymbolValue;
					type = current.SymbolType;
					return true;
				}
			}
			// When no symbol matches, value and type remain empty strings.
			return false;
		}

		public override bool GetSourceLineByPc(int pcValue, out int sourceLine, out int fileIndex, out bool needJump)
		{
			if (_debugInfoFileParser == null || !_debugInfoFileParser.AlreadyParsed)
			{
				sourceLine = -1;
				fileIndex = -1;
				needJump = false;
				return false;
			}
			return _debugInfoFileParser.GetSourceLineByPc(pcValue, out sourceLine, out fileIndex, out needJump);
		}

		public override bool GetPcBySourceLine(int fileIndex, int sourceLine, out int[] pcValue)
		{
			if (_debugInfoFileParser == null || !_debugInfoFileParser.AlreadyParsed)
			{
				pcValue = null;
				return false;
			}
			return _debugInfoFileParser.GetPcBySourceLine(fileIndex, sourceLine, out pcValue);
		}

		public override bool GetFileNameByIndex(int fileIndex, out string fileName)
		{
			if (_listingFileParser == null || !_listingFileParser.AlreadyParsed)
			{
				fileName = null;
				return false;
			}
			return _listingFileParser.GetFileNameByIndex(fileIndex, out fileName);
		}

		public override bool GetFileIndexByFileName(string fileName, out int fileIndex)
		{
			if (_listingFileParser == null || !_listingFileParser.AlreadyParsed)
			{
				fileIndex = -1;
				return false;
			}
			return _listingFileParser.GetFileIndexByFileName(fileName, out fileIndex);
		}
	}
}
