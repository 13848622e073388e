/*
 * Holds one assembler message (code, text, severity, file name and source location) together with
 * its macro call chain. It formats the message three ways: a prefixed line for the listing, a
 * one-line summary, and a multi-line report with one "at" line per location. LineNumber is the
 * record stored in that chain. AssemblingContext adds the raising location first and the start
 * locations of enclosing macro expansions after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.Messages
{
    internal class AsmMessage : IAsmMessage 
    {
        #region Constructor

        public AsmMessage(MessageCode code, string text)
        {
            Code = code;
            Message = text;
        }

        #endregion

        #region Implementation of IAsmMessage

        public MessageCode Code { get; set; }

        /// <summary>
        /// 0 when no location has been set; the same holds for LineNo.
        /// </summary>
        public int ColumnNo
        {
            get { return Location != null ? Location.Column : 0; }
        }

        public string FileName { get; set; }

        public int LineNo
        {
            get { return Location != null ? Location.Line : 0; }
        }

        /// <summary>
        /// Severities other than error and warning give an empty string.
        /// </summary>
        public string ListingMessage
        {
            get
            {
                if (Severity == AsmMsgSeverity.ERROR)
                {
                    return string.Format("[Error] {0}", Message);
                }
                if (Severity == AsmMsgSeverity.WARNING)
                {
                    return string.Format("[Warning] {0}", Message);
                }
                return "";
            }
        }

        public ISrcLoc Location { get; set; }

        /// <summary>
        /// A read-only view over the live list, so entries added later still appear.
        /// </summary>
        public IList<LineNumber> Locations { get { return _macroCallStack.AsReadOnly(); } }

        public string Message { get; private set; }

        public AsmMsgSeverity Severity { get; set; }

        public void AddMacroHistory(LineNumber lineNumber)
        {
            _macroCallStack.Add(lineNumber);
        }

        /// <summary>
        /// Any non-error severity is labelled a warning here, unlike ListingMessage. The
        /// upper-cased file name and start line come from the first chain entry only. The code is
        /// printed as its number, with an E or W prefix.
        /// </summary>
        public string GetOneLineMessage()
        {
            var sb = new StringBuilder();
            if (Severity == AsmMsgSeverity.ERROR)
            {
                sb.Append("[ Error ] ");
            }
            else
            {
                sb.Append("[ Warning ] ");
            }
            if (Locations.Count > 0)
            {
                sb.Append(Locations[0].File.ToUpper());
                sb.AppendFormat(" ({0}) ", Locations[0].StartLine);
            }
            if (Severity == AsmMsgSeverity.ERROR)
            {
                sb.AppendFormat("E{0:D}: ", Code);
            }
            else
            {
                sb.AppendFormat("W{0:D}: ", Code);
            }
            sb.Append(Message);
            return sb.ToString();
        }

        public void SetLocation(ISrcLoc srcLoc)
        {
            Location = srcLoc;
        }

        /// <summary>
        /// Without a chain, prints the message and, if Location is set, one "at" line with FileName
        /// and the start and end line and column. With a chain, prints one "at" line per entry and
        /// appends ": name" where the entry has a macro name.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            if (Severity == AsmMsgSeverity.ERROR)
            {
                sb.AppendFormat("[Error {0:D}] ", Code);
            }
            else if (Severity == AsmMsgSeverity.WARNING)
            {
                sb.AppendFormat("[Warning {0:D}] ", Code);
            }
            if (Locations.Count == 0)
            {
                sb.AppendLine(Message);
                if (Location != null)
                {
                    sb.AppendFormat("    at {0}:[{1},{2},{3},{4}]", FileName, LineNo, ColumnNo, Location.EndLine, Location.EndColumn);
                }
                sb.AppendLine();
                return sb.ToString();
            }
            sb.AppendLine(Message);
            foreach (var lineNumber in Locations)
            {
                var postMsg = "";
                if (!string.IsNullOrEmpty(lineNumber.MacroName))
                {
                    postMsg = string.Format(": {0}", lineNumber.MacroName);
                }
                sb.AppendFormat("    at {0}:[{1},{2},{3},{4}]{5}", lineNumber.File, lineNumber.StartLine, lineNumber.StartCol, lineNumber.EndLine, lineNumber.EndCol, postMsg);
                sb.AppendLine();
            }
            return sb.ToString();
        }

        #endregion
        readonly List<LineNumber> _macroCallStack = new List<LineNumber>();
    }

    /// <summary>
    /// Represents a line number.
    /// </summary>
    public class LineNumber : ITextLocation
    {
        /// <summary>
        /// Copies the start and end of srcLoc. MacroName starts empty and can be set later by
        /// AssemblingContext.
        /// </summary>
        internal LineNumber(string file, ISrcLoc srcLoc)
        {
            File = file;
            MacroName = string.Empty;
            StartLine = srcLoc.Line;
            StartCol = srcLoc.Column;
            EndLine = srcLoc.EndLine;
            EndCol = srcLoc.EndColumn;
        }

        /// <summary>
        /// MacroName stays null with this constructor; AsmMessage.ToString treats null the same as
        /// empty.
        /// </summary>
        internal LineNumber(string fileName, int line, int col, int endLine, int endCol)
        {
            File = fileName;
            StartLine = line;
            StartCol = col;
            EndLine = endLine;
            EndCol = endCol;
        }
       
        
        #region Implementation of ITextLocation

        public int StartLine { get; private set; }

        public int StartCol { get; private set; }

        public int EndLine { get; private set; }

        public int EndCol { get; private set; }

        public string File { get; private set; }

        #endregion

        #region Overrides of Object

        public override string ToString()
        {
            // Shows only the file name without directories, plus the start line, e.g.
            // "main.asm:12".
            return String.Format("{0}:{1}", System.IO.Path.GetFileName(File), StartLine);
        }

        #endregion

        public string MacroName { get; internal set; }
    }
}
