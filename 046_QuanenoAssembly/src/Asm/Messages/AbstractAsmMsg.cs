/*
 * Base for assembler errors and warnings: it fixes the code, text and string arguments at
 * construction and collects location and macro call history afterwards. The text comes from
 * MessageStrings at construction, so it is in the thread culture of that moment. The copy
 * constructor reuses another message's text and arguments. Subclasses supply only the severity and
 * the listing text.
 */
using System.Collections.Generic;
using System.Text;

namespace Quaneno.Assembly.Asm.Messages
{
    internal abstract class AbstractAsmMsg : IAsmMessageImpl
    {
        private readonly List<LineNumber> _macroCallStack = new List<LineNumber>();
        private ISrcLoc _srcLoc;

        protected AbstractAsmMsg(MessageCode code, params object[] messageParams)
        {
            Code = code;
            Message = MessageStrings.GetString(code, messageParams);
            // A null parameter array gives no arguments. Each element is converted to text, and a
            // null element becomes an empty string.
            Args = messageParams == null ? new string[0] : System.Array.ConvertAll(messageParams, p => System.Convert.ToString(p));
        }

        protected AbstractAsmMsg(IAsmMessage other)
        {
            Code = other.Code;
            Message = other.Message;
            var impl = other as IAsmMessageImpl;
            Args = impl != null ? impl.Args : new string[0];
        }

        public MessageCode Code { get; private set; }
        public string[] Args { get; private set; }
        public string FileName { get; private set; }

        public int LineNo
        {
            get { return _srcLoc != null ? _srcLoc.Line : 0; }
        }

        public int ColumnNo
        {
            get { return _srcLoc != null ? _srcLoc.Column : 0; }
        }

        public string Message { get; private set; }
        /// <summary>
        /// A read-only view of the history list, so entries added later through AddMacroHistory
        /// show up in it.
        /// </summary>
        public IList<LineNumber> Locations
        {
            get { return _macroCallStack.AsReadOnly(); }
        }

        public abstract AsmMsgSeverity Severity { get; }

        public void SetLocation(ISrcLoc srcLoc)
        {
            _srcLoc = srcLoc;
        }

        public void SetFileName(string filename)
        {
            FileName = filename;
        }

        void IAsmMessageImpl.AddMacroHistory(LineNumber lineNumber)
        {
            _macroCallStack.Add(lineNumber);
        }

        /// <summary>
        /// Needs at least one macro history entry: it reads Locations[0], which throws when the
        /// list is empty. The code is written as its decimal value after E or W.
        /// </summary>
        public string GetOneLineMessage()
        {
            var sb = new StringBuilder();
            if (Severity == AsmMsgSeverity.ERROR) { sb.Append("[ Error ] "); } else { sb.Append("[ Warning ] "); }
            sb.Append(Locations[0].File.ToUpper());
            sb.AppendFormat(" ({0}) ", Locations[0].StartLine);
            if (Severity == AsmMsgSeverity.ERROR) { sb.AppendFormat("E{0:D}: ", Code); } else { sb.AppendFormat("W{0:D}: ", Code); }
            sb.Append(Message);
            return sb.ToString();
        }

        public abstract string ListingMessage { get; }
        
        public override string ToString()
        {
            // Without macro history, the single location comes from SetLocation with the name from
            // SetFileName. With history, one line is written per entry and the SetLocation value
            // is not used.
            if (Locations.Count == 0)
            {
                var sb0 = new StringBuilder();
                sb0.AppendLine(Message);
                if (_srcLoc != null)
                {
                    sb0.AppendFormat("    at {0}:[{1},{2},{3},{4}]", FileName, LineNo, ColumnNo, _srcLoc.EndLine, _srcLoc.EndColumn);
                }
                sb0.AppendLine();
                return sb0.ToString();
            }
            else
            {
                var sb = new StringBuilder();
                sb.AppendLine(Message);
                foreach (var sline in Locations)
                {
                    var s = "";
                    if (!string.IsNullOrEmpty(sline.MacroName))
                    {
                        s = string.Format(": {0}", sline.MacroName);
                    }
                    sb.AppendFormat("    at {0}:[{1},{2},{3},{4}]{5}", sline.File, sline.StartLine, sline.StartCol, sline.EndLine, sline.EndCol, s);
                    sb.AppendLine();
                }
                return sb.ToString();                
            }
        }
    }
}
