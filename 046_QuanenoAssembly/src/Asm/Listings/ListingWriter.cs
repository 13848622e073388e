/*
 * Writes the assembly listing: a header at construction, then one formatted line per source line
 * with address, opcode text, location, a macro tag and the nesting level. Macro definition and
 * expansion calls set the tag ('M' while defining, 'm' while expanding) and the level string. For
 * macro rollback, BeginMacro redirects output into a memory buffer. AcceptMacro then copies that
 * buffer onto the saved writer, while RollBackMacro drops it. Every write flushes.
 */
using System.IO;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Core;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly.Asm.Listings
{
    internal class ListingWriter : IListingWriter, IMacroRollBackable 
    {
        private readonly ISourceTextService _src_service;
        private int _macroLevel;
        private string _macroLevelStr = "";
        private char _macroTag = ' ';
        private StreamWriter _output;
        private StreamWriter _writerBackup;
        private readonly AsmConfigImp _config;
        public ListingWriter(StreamWriter writer, ISourceTextService service, AsmConfigImp config)
        {
            _output = writer;
            _src_service = service;
            _config = config;
            WriteHead();
        }

        #region Implementation of IListingWriter

        /// <summary>
        /// The saved writer is flushed, and the buffer is flushed and rewound, so the buffered
        /// bytes land after everything already written. Closing the temporary writer also closes
        /// its memory stream. A prior BeginMacro is required; without one, _writerBackup is null.
        /// </summary>
        public void AcceptMacro()
        {
            _output.Flush();
            _output.BaseStream.Seek(0, SeekOrigin.Begin);
            _writerBackup.Flush();
            _output.BaseStream.CopyTo(_writerBackup.BaseStream);
            _output.Close();
            _output = _writerBackup;
            _writerBackup = null;
        }

        /// <summary>
        /// Only one writer is saved, so a second BeginMacro before accept or rollback replaces it.
        /// </summary>
        public void BeginMacro()
        {
            _writerBackup = _output;
            _output = new StreamWriter(new MemoryStream());
        }

        public void EnterMacroDefine()
        {
            _macroTag = 'M';
        }

        public void EnterMacroExpand()
        {
            _macroTag = 'm';
            _macroLevel++;
            _macroLevelStr = string.Format("{0}", _macroLevel);
        }

        /// <summary>
        /// Returns to the expansion tag and level if still inside an expansion, or to a blank tag
        /// outside one.
        /// </summary>
        public void LeaveMacroDefine()
        {
            if (_macroLevel == 0)
            {
                _macroLevelStr = "";
                _macroTag = ' ';
            }
            else
            {
                _macroLevelStr = string.Format("{0}", _macroLevel);
                _macroTag = 'm';
            }
        }

        public void LeaveMacroExpand()
        {
            _macroLevel--;
            // The level is clamped at 0, so extra LeaveMacroExpand calls leave it at 0.
            if (_macroLevel < 0) { _macroLevel = 0; }
            if (_macroLevel == 0)
            {
                _macroLevelStr = "";
                _macroTag = ' ';
            }
            else
            {
                _macroLevelStr = string.Format("{0}", _macroLevel);
            }
        }

        public void RollBackMacro()
        {
            _output.Close();
            _output = _writerBackup;
            _writerBackup = null;
        }

        public void Seperator()
        {
            _output.WriteLine("------------------------");
        }

        public void Write(ISrcLoc srcLoc)
        {
            var line = _src_service.GetText(srcLoc);
            // Lines without an address are indented 35 spaces, the width of the 9-character
            // address, a space and the 25-character opcode column. The level string is padded to
            // two characters.
            _output.WriteLine("                                   {0} {1}{2,-2} {3}", srcLoc, _macroTag, _macroLevelStr, line);
            _output.Flush();
        }

        public void Write(ISrcLoc srcLoc, string message)
        {
            _output.WriteLine("                                   {0} {1}{2,-2} {3}", srcLoc, _macroTag, _macroLevelStr, message);
            _output.Flush();
        }

        public void Write(IAddress address, ISrcLoc srcLoc, IListingData opcodes)
        {
            var line = _src_service.GetText(srcLoc);
            // The address is right-aligned in 9 characters and the first opcode line left-aligned
            // in 25. Further opcode lines follow with an empty address and no source text.
            _output.WriteLine("{0,9} {1,-25}{2} {3}{4,-2} {5}", address.GetText(), opcodes.GetText(0), srcLoc, _macroTag, _macroLevelStr, line);
            if (opcodes.LineCount > 1)
            {

                for (var i = 1; i < opcodes.LineCount; i++)
                {
                    _output.WriteLine("{0,9} {1,-25}", "", opcodes.GetText(i));
                }
            }
            _output.Flush();
        }

        public void WriteLatter(string s)
        {
        }

        public void WriteMessage(string message)
        {
            _output.WriteLine(message);
            _output.Flush();
        }

        /// <summary>
        /// The column heading matches the field widths used by the Write overloads.
        /// </summary>
        private void WriteHead()
        {
            _output.WriteLine();
            _output.WriteLine("                    " + _config.NYASM_Company);
            _output.WriteLine();
            if (_config.NYASM_Version.ReleaseType == ProductReleaseType.Beta)
            {
                _output.WriteLine(_config.QuanenoShortProductName + " Beta");
            }
            else
            {
                _output.WriteLine(_config.QuanenoShortProductName);
            }
            _output.WriteLine();
            _output.WriteLine("    ADDR  OPCODE/VALUE              LINE   TAG  SOURCE                   STATEMENT    ");
            _output.WriteLine();
        }

        #endregion
    }
}
