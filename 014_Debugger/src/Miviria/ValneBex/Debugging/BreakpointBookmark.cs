using System;
using Miviria.TextEditor.Document;
using Miviria.ValneBex.Bookmarks;
using Quaneno.USBClassLibrary;

namespace Miviria.ValneBex.Debugging
{
    /// <summary>
    /// A breakpoint: on a source line, or, with a parameter, a conditional breakpoint of the ICE.
    /// Conditional breakpoints are listed under the file name ConditionalBreakpointFileName and
    /// have no line; their condition text is written from the parameter.
    /// </summary>
    public class BreakpointBookmark : SDBookmark
    {
        public const string ConditionalBreakpointFileName = "Conditional Breakpoint";

        private static readonly string[] CompareOperators = { "", "==", "!=", "<", "<=", ">", ">=" };
        private static readonly int[] RadixBase = { 16, 10, 2 };
        private static readonly string[] RadixSymbol = { "h", "", "b" };

        public BreakpointBookmark(string fileName, IDocument document, int lineNumber, int columnNumber, bool isEnabled)
            : base(fileName, document, lineNumber, columnNumber, isEnabled)
        {
            Condition = string.Empty;
        }

        /// <summary>
        /// A conditional breakpoint; its condition is written in hexadecimal.
        /// </summary>
        public BreakpointBookmark(ConditionalBreakPointParameter parameter, bool isEnabled)
            : base(ConditionalBreakpointFileName, null, 0, 0, isEnabled)
        {
            Parameter = parameter;
            ModifiedDisplayRadix(0);
        }

        /// <summary>
        /// The condition shown in the breakpoints pad; empty for a breakpoint on a line.
        /// </summary>
        public string Condition { get; set; }

        public ConditionalBreakPointParameter Parameter { get; set; }

        /// <summary>
        /// Writes the condition again with its numbers in the radix: 0 hexadecimal, 1 decimal,
        /// 2 binary. A breakpoint without parameter keeps its condition.
        /// </summary>
        public void ModifiedDisplayRadix(int radix)
        {
            if (Parameter == null)
            {
                return;
            }
            if (radix < 0 || radix >= RadixBase.Length)
            {
                radix = 0;
            }
            string target;
            if (!string.IsNullOrEmpty(Parameter.DisplayString))
            {
                target = Parameter.DisplayString;
            }
            else if (Parameter.Type == ConditionalBreakPointType.ProgramMemoryBreak)
            {
                // The address of an execution breakpoint is kept one above the address shown.
                target = "Address " + FormatNumber(Parameter.Address - 1, radix);
            }
            else
            {
                target = string.Format("Page {0} Address {1}", Parameter.Page, FormatNumber(Parameter.Address, radix));
            }

            string condition;
            switch (Parameter.Type)
            {
                case ConditionalBreakPointType.ProgramMemoryBreak:
                    condition = "Execute " + target;
                    break;
                case ConditionalBreakPointType.DataMemoryRwBreak:
                    condition = (Parameter.AccessType == ConditionalBreakPointAccessType.Read ? "Read " : "Write ") + target;
                    break;
                case ConditionalBreakPointType.DataMemoryCmpBreak:
                    int compare = (int)Parameter.CompareType;
                    string op = compare > 0 && compare < CompareOperators.Length ? CompareOperators[compare] : "?";
                    condition = string.Format("{0} {1} {2}", target, op, FormatNumber(Parameter.CompareData, radix));
                    break;
                default:
                    condition = target;
                    break;
            }
            Condition = string.Format("{0}, Pass Count {1}", condition, Parameter.PassCount + 1);
        }

        private static string FormatNumber(int value, int radix)
        {
            return Convert.ToString(value, RadixBase[radix]).ToUpper() + RadixSymbol[radix];
        }
    }
}
