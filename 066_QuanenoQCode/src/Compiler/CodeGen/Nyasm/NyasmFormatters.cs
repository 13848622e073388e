/*
 * Holds the built-in formatters that the provider tries in turn; each pairs a type test in Accepts
 * with a Format that returns one line or one fragment of assembly text. Expression formatters
 * build fragments and wrap operators in parentheses. Code formatters build whole lines, and the
 * comment, command and data lines start with the current indent. Formatters that hold the provider
 * call back into it for child elements and join the returned strings with no separator. The indent
 * formatter holds the only changing state among these formatters, a level that group markers raise
 * and lower, so the output depends on the order in which codes are formatted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    /// <summary>
    /// Nyasm comment formatter.
    /// </summary>
    class NyasmDefaultCommentFormatter : INyasmFormatter
    {
        /// <summary>
        /// Used only to format the indent prefix, so comments follow the current group depth.
        /// </summary>
        private INyasmFormatterProvider provider;

        public NyasmDefaultCommentFormatter(INyasmFormatterProvider provider)
        {
            this.provider = provider;
        }

        public bool Accepts(INyasmElement element)
        {
            return element is NyasmComment
                || element is NyasmBeginBlockComment
                || element is NyasmEndBlockComment;
        }

        public string Format(INyasmElement element)
        {
            // A plain comment becomes the indent, then "; " and the content. At level 1 with
            // content "loop", that is one tab followed by "; loop".
            if (element is NyasmComment)
            {
                NyasmComment elem = element as NyasmComment;
                return String.Join(String.Empty, provider.Format(NyasmIndent.Instance)) + "; " + elem.Content;
            }
            else
            {
                // Begin and end block comments render the same way: the indent, "; " and a rule of
                // 40 equals signs.
                return String.Join(String.Empty, provider.Format(NyasmIndent.Instance))
                    + "; " +
                    String.Join(String.Empty, Enumerable.Repeat("=", 40)); ;
            }
        }
    }

    /// <summary>
    /// Nyasm number formatter.
    /// </summary>
    class NyasmDefaultNumberFormatter : INyasmFormatter
    {
        public bool Accepts(INyasmElement element)
        {
            return element is NyasmNumberExpression;
        }

        public string Format(INyasmElement element)
        {
            NyasmNumberExpression expr = element as NyasmNumberExpression;
            // Negative numbers skip the base and width handling and print in plain decimal, so -5
            // prints as "-5" even when Base is 16.
            if (expr.Number < 0)
            {
                return expr.Number.ToString();
            }
            if (expr.Base == 16)
            {
                // Hex uses uppercase digits and no padding, and Width is ignored here, so 10
                // prints as "0xA".
                return String.Format("0x{0:X}", expr.Number);
            }
            else if (expr.Base == 10)
            {
                // Formatting the expression object goes through its ToString override, which
                // prints Number in decimal.
                return String.Format("{0}", expr);
            }
            else if (expr.Base == 2)
            {
                // Binary is zero-padded on the left to Width inside b'...', so 5 with width 4
                // gives "b'0101'". PadLeft never shortens, so a value wider than Width keeps all
                // its digits.
                return "b'" + Convert.ToString(expr.Number, expr.Base).PadLeft(expr.Width, '0') + "'";
            }
            // Any other base, such as 8, throws. The number constructor defaults to base 16.
            throw new ArgumentException("unknown number base");
        }
    }

    /// <summary>
    /// Nyasm indentifier formatter.
    /// </summary>
    class NyasmDefaultIdentifierFormatter : INyasmFormatter
    {
        public bool Accepts(INyasmElement element)
        {
            return element is NyasmIdentifierExpression;
        }

        public string Format(INyasmElement element)
        {
            // Identifiers are uppercased with the invariant culture, so "count" and "COUNT" print
            // the same.
            return (element as NyasmIdentifierExpression).Identifier.ToUpperInvariant();
        }
    }

    /// <summary>
    /// Nyasm binary operation formatter.
    /// </summary>
    class NyasmDefaultBinaryOperationFormatter : INyasmFormatter
    {
        private INyasmFormatterProvider provider;

        public NyasmDefaultBinaryOperationFormatter(INyasmFormatterProvider provider)
        {
            this.provider = provider;
        }

        public bool Accepts(INyasmElement element)
        {
            return element is NyasmLeftShiftExpression
                || element is NyasmRightShiftExpression
                || element is NyasmGreaterEqualExpression;
        }

        public string Format(INyasmElement element)
        {
            if (element is NyasmLeftShiftExpression)
            {
                NyasmLeftShiftExpression expr = element as NyasmLeftShiftExpression;
                // Shifts are parenthesized so they keep their grouping when nested. A left shift
                // of numbers 1 by 3, with the default base, prints "(0x1 << 0x3)".
                return "(" + String.Join(String.Empty, provider.Format(expr.Expression1)) + " << " + String.Join(String.Empty, provider.Format(expr.Expression2)) + ")";
            }
            else if (element is NyasmRightShiftExpression)
            {
                NyasmRightShiftExpression expr = element as NyasmRightShiftExpression;
                return "(" + String.Join(String.Empty, provider.Format(expr.Expression1)) + " >> " + String.Join(String.Empty, provider.Format(expr.Expression2)) + ")";
            }
            else
            {
                NyasmGreaterEqualExpression expr = element as NyasmGreaterEqualExpression;
                // Greater-or-equal is the only binary form printed without surrounding
                // parentheses.
                return String.Join(String.Empty, provider.Format(expr.Expression1)) + " >= " + String.Join(String.Empty, provider.Format(expr.Expression2));
            }
        }
    }

    /// <summary>
    /// Nyasm multiary operation formatter.
    /// </summary>
    class NyasmDefaultMultiaryOperationFormatter : INyasmFormatter
    {
        private INyasmFormatterProvider provider;

        public NyasmDefaultMultiaryOperationFormatter(INyasmFormatterProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// An element is accepted when any of the following conditions are met:
        /// The element is a NyasmBitAndExpression
        /// The element is a NyasmBitOrExpression
        /// The element is a NyasmAddExpression
        /// The element is a NyasmSubExpression
        /// </summary>
        /// <param name="element">the element to examine</param>
        /// <returns>true if any conditions are met.</returns>
        public bool Accepts(INyasmElement element)
        {
            return element is NyasmBitAndExpression
        || element is NyasmBitOrExpression
        || element is NyasmAddExpression
        || element is NyasmSubExpression;
        }

        /// <summary>
        /// Format a <code>NyasmBitAndExpression</code>, <code>NyasmBitOrExpression</code>,
        /// <code>NyasmAddExpression</code>, or <code>NyasmSubExpression</code>.
        /// </summary>
        /// <param name="element">the element to format.</param>
        /// <returns>a string that represent the element in NYASM.</returns>
        /// <exception cref="ArgumentException">if the element does not match any of the supported types.</exception>
        public string Format(INyasmElement element)
        {
            if (element is NyasmBitAndExpression)
            {
                NyasmBitAndExpression expression = element as NyasmBitAndExpression;
                // Each operand is formatted through the provider and the results are joined with "
                // & ". Identifiers a, b and c give "(A & B & C)".
                return "(" + String.Join(" & ", expression.Expressions.Select<INyasmExpression, string>(o => String.Join(String.Empty, provider.Format(o)))) + ")";
            }
            else if (element is NyasmBitOrExpression)
            {
                NyasmBitOrExpression expression = element as NyasmBitOrExpression;
                return "(" + String.Join(" | ", expression.Expressions.Select<INyasmExpression, string>(o => String.Join(String.Empty, provider.Format(o)))) + ")";
            }
            else if (element is NyasmAddExpression)
            {
                NyasmAddExpression expression = element as NyasmAddExpression;
                // Add and subtract put their two operands in a two-element array so they share the
                // join logic of the variadic operators.
                return "(" + String.Join(" + ", new[] { expression.Expression1, expression.Expression2 }.Select<INyasmExpression, string>(o => String.Join(String.Empty, provider.Format(o)))) + ")";
            }
            else if (element is NyasmSubExpression)
            {
                NyasmSubExpression expression = element as NyasmSubExpression;
                return "(" + String.Join(" - ", new[] { expression.Expression1, expression.Expression2 }.Select<INyasmExpression, string>(o => String.Join(String.Empty, provider.Format(o)))) + ")";
            }
            throw new ArgumentException("should not reach here");
        }
    }

    /// <summary>
    /// Label formatter.
    /// </summary>
    class NyasmDefaultLabelFormatter : INyasmFormatter
    {
        public bool Accepts(INyasmElement element)
        {
            return element is NyasmLabel;
        }

        public string Format(INyasmElement element)
        {
            // Labels are uppercased and get a trailing colon but no indent prefix, unlike commands
            // and data.
            return (element as NyasmLabel).Name.ToUpperInvariant() + ":";
        }
    }

    /// <summary>
    /// Command formatter.
    /// </summary>
    class NyasmDefaultCommandFormatter : INyasmFormatter
    {
        private INyasmFormatterProvider provider;

        public NyasmDefaultCommandFormatter(INyasmFormatterProvider provider)
        {
            this.provider = provider;
        }

        public bool Accepts(INyasmElement element)
        {
            return element is NyasmCommand;
        }

        public string Format(INyasmElement element)
        {
            NyasmCommand cmd = element as NyasmCommand;
            // The tabs after the mnemonic depend on its length. Under 4 characters gets three
            // tabs, 4 to 7 gets two and 8 or more gets one, so "NOP" is followed by three tabs.
            String separator = "\t";
            if (cmd.Command.Length < 4)
            {
                separator = "\t\t\t";
            }
            else if (cmd.Command.Length >= 4 && cmd.Command.Length < 8)
            {
                separator = "\t\t";
            }

            String bs = string.Join(string.Empty, provider.Format(NyasmIndent.Instance));

            // A command without operands gets neither the separator nor any trailing tabs.
            if (cmd.Parameters.Expressions.Count() > 0)
            {
                // The whole parameter list is passed to the provider as one element, and the
                // strings it returns are concatenated.
                String parameters = string.Join(string.Empty, provider.Format(cmd.Parameters).ToArray());
                return bs + cmd.Command.ToUpperInvariant() + separator + parameters;
            }
            else
            {
                return bs + cmd.Command.ToUpperInvariant();

            }
        }
    }

    /// <summary>
    /// Nyasm data formatter.
    /// </summary>
    class NyasmDefaultDataFormatter : INyasmFormatter
    {
        private INyasmFormatterProvider provider;

        public NyasmDefaultDataFormatter(INyasmFormatterProvider provider)
        {
            this.provider = provider;
        }

        public bool Accepts(INyasmElement element)
        {
            return element is NyasmData;
        }

        public string Format(INyasmElement element)
        {
            NyasmData data = element as NyasmData;
            // Data lines always use the DW directive after the indent, followed by the formatted
            // data list.
            return string.Join(string.Empty, provider.Format(NyasmIndent.Instance)) + "DW\t" + String.Join(string.Empty, provider.Format(data.Datas));
        }
    }

    /// <summary>
    /// Nyasm definition formatter.
    /// </summary>
    class NyasmDefaultDefinitionFormatter : INyasmFormatter
    {
        private INyasmFormatterProvider provider;
        public NyasmDefaultDefinitionFormatter(INyasmFormatterProvider provider)
        {
            this.provider = provider;
        }

        public bool Accepts(INyasmElement element)
        {
            return element is INyasmDefinition;
        }

        public string Format(INyasmElement element)
        {
            INyasmDefinition def = element as INyasmDefinition;
            // A definition with a Value becomes an EQU line, so Name "size" with the number 16
            // gives "SIZE", a tab, "EQU", a tab and "0x10". Without a Value it becomes a #DEFINE
            // of the uppercased name. In both forms a non-empty Comment is appended after " ; ".
            if (def.Value != null)
            {
                String e = String.Join(String.Empty, provider.Format(def.Value).ToArray());
                return def.Name.ToUpperInvariant() + "\tEQU\t" + e + (String.IsNullOrEmpty(def.Comment) ? string.Empty : " ; " + def.Comment);
            }
            else
            {
                return "#DEFINE\t" + def.Name.ToUpperInvariant() + (String.IsNullOrEmpty(def.Comment) ? string.Empty : " ; " + def.Comment);
            }
        }
    }

    /// <summary>
    /// Nyasm expression collection.
    /// </summary>
    class NyasmDefaultExpressionCollectionFormatter : INyasmFormatter
    {
        private INyasmFormatterProvider provider;

        public NyasmDefaultExpressionCollectionFormatter(INyasmFormatterProvider provider)
        {
            this.provider = provider;
        }

        public bool Accepts(INyasmElement element)
        {
            return element is INyasmExpressionCollection;
        }

        public string Format(INyasmElement element)
        {
            // SelectMany flattens every string each operand produces, and the results are joined
            // with ", ". An empty collection gives an empty string, which the provider's Format
            // drops if the collection is formatted on its own.
            IEnumerable<String> exprs = (element as INyasmExpressionCollection).Expressions.SelectMany<INyasmExpression, string>(o => provider.Format(o));
            return String.Join(", ", exprs.ToArray());
        }
    }

    /// <summary>
    /// Nyasm addressing expression formatter.
    /// </summary>
    class NyasmDefaultAddressingExpressionFormatter : INyasmFormatter
    {
        private INyasmFormatterProvider provider;

        public NyasmDefaultAddressingExpressionFormatter(INyasmFormatterProvider provider)
        {
            this.provider = provider;
        }

        public bool Accepts(INyasmElement element)
        {
            return element is NyasmLowExpression
                || element is NyasmLow0Expression
                || element is NyasmLow1Expression
                || element is NyasmMidExpression
                || element is NyasmMid0Expression
                || element is NyasmMid1Expression
                || element is NyasmHighExpression
                || element is NyasmHigh0Expression
                || element is NyasmHigh1Expression;
        }

        public string Format(INyasmElement element)
        {
            // Each selector wraps its operand as "(KEYWORD operand)". A NyasmLowExpression around
            // the identifier "start" prints "(LOW START)".
            if (element is NyasmLowExpression)
            {
                return "(LOW " + String.Join(String.Empty, provider.Format((element as NyasmLowExpression).Expression)) + ")";
            }
            else if (element is NyasmLow0Expression)
            {
                return "(LOW0 " + String.Join(String.Empty, provider.Format((element as NyasmLow0Expression).Expression)) + ")";
            }
            else if (element is NyasmLow1Expression)
            {
                return "(LOW1 " + String.Join(String.Empty, provider.Format((element as NyasmLow1Expression).Expression)) + ")";
            }
            else if (element is NyasmMidExpression)
            {
                return "(MID " + String.Join(String.Empty, provider.Format((element as NyasmMidExpression).Expression)) + ")";
            }
            else if (element is NyasmMid0Expression)
            {
                return "(MID0 " + String.Join(String.Empty, provider.Format((element as NyasmMid0Expression).Expression)) + ")";
            }
            else if (element is NyasmMid1Expression)
            {
                return "(MID1 " + String.Join(String.Empty, provider.Format((element as NyasmMid1Expression).Expression)) + ")";
            }
            else if (element is NyasmHighExpression)
            {
                return "(HIGH " + String.Join(String.Empty, provider.Format((element as NyasmHighExpression).Expression)) + ")";
            }
            else if (element is NyasmHigh0Expression)
            {
                return "(HIGH0 " + String.Join(String.Empty, provider.Format((element as NyasmHigh0Expression).Expression)) + ")";
            }
            else if (element is NyasmHigh1Expression)
            {
                return "(HIGH1 " + String.Join(String.Empty, provider.Format((element as NyasmHigh1Expression).Expression)) + ")";
            }
            throw new ArgumentException("unknown addressing expression");
        }
    }

    /// <summary>
    /// Nyasm String expression formatter.
    /// </summary>
    class NyasmDefaultStringExpressionFormatter : INyasmFormatter
    {
        public bool Accepts(INyasmElement element)
        {
            return element is NyasmStringExpression;
        }

        public string Format(INyasmElement element)
        {
            // The content is placed between double quotes with no other change.
            return "\"" + (element as NyasmStringExpression).String + "\"";
        }
    }

    /// <summary>
    /// Nyasm raw line.
    /// </summary>
    class NyasmDefaultRawLineFormatter : INyasmFormatter
    {
        public bool Accepts(INyasmElement element)
        {
            return element is NyasmRawLine;
        }

        public string Format(INyasmElement element)
        {
            // Raw lines pass through unchanged, with no indent and no uppercasing.
            return (element as NyasmRawLine).Content;
        }
    }

    /// <summary>
    /// Acts both as the indent formatter and as the indent controller, so the level it prints is
    /// the same level that group markers change.
    /// </summary>
    class NyasmDefaultIndentFormatter : INyasmFormatter, INyasmIndentController
    {
        /// <summary>
        /// Starts at one tab, so even top-level commands, data and comments are indented; the level
        /// never drops below 1.
        /// </summary>
        private int indentLevel = 1;

        public void Clear()
        {
            // Resets to the starting level of one tab.
            indentLevel = 1;
        }

        public void DecreaseLevel()
        {
            indentLevel--;
            // Clamps at 1, so an unmatched group end leaves one tab instead of zero or a negative
            // count.
            indentLevel = indentLevel < 1 ? 1 : indentLevel;
        }

        public void IncreaseLevel()
        {
            indentLevel++;
        }

        public bool Accepts(INyasmElement element)
        {
            return element is NyasmIndent;
        }

        public string Format(INyasmElement element)
        {
            // Produces one tab per level, so level 3 gives three tabs.
            return string.Join<char>("", Enumerable.Repeat('\t', indentLevel));
        }
    }

    /// <summary>
    /// Nyasm group formatter.
    /// </summary>
    class NyasmGroupFormatter : INyasmFormatter
    {
        private INyasmFormatterProvider provider;

        public NyasmGroupFormatter(INyasmFormatterProvider provider)
        {
            this.provider = provider;
        }

        public bool Accepts(INyasmElement element)
        {
            return element is NyasmBeginGroupCode || element is NyasmEndGroupCode;
        }

        public string Format(INyasmElement element)
        {
            // Looks up the controller among the provider's formatters by type; with the default
            // provider this is the indent formatter.
            INyasmIndentController ctrl = provider.Formatters.OfType<INyasmIndentController>().FirstOrDefault();
            if (ctrl == null)
            {
                // With no controller registered, group markers have no effect and produce no text.
                return string.Empty;
            }
            if (element is NyasmBeginGroupCode)
            {
                // The level changes as a side effect of formatting, so a group's begin and end
                // markers must be formatted in the same order as the codes they surround. The
                // empty result means the provider emits no line for the marker.
                ctrl.IncreaseLevel();
            }
            else
            {
                ctrl.DecreaseLevel();
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Nyasm macro formatter.
    /// </summary>
    class NyasmMacroFormatter : INyasmFormatter
    {
        public bool Accepts(INyasmElement element)
        {
            return element is NyasmBeginMacro || element is NyasmEndMacro;
        }

        public string Format(INyasmElement element)
        {
            if (element is NyasmBeginMacro)
            {
                NyasmBeginMacro beginMacro = element as NyasmBeginMacro;
                // The macro header is the name as given, not uppercased, then " MACRO" and the
                // parameter names joined with ", " when there are any. Name m with parameters a
                // and b gives "m MACRO a, b".
                return beginMacro.Name + " MACRO" + ((beginMacro.ParameterNames.Any() == false) ? string.Empty : " " + String.Join(", ", beginMacro.ParameterNames));
            }
            else if (element is NyasmEndMacro)
            {
                return "ENDM";
            }
            throw new ArgumentException("should not reach here");
        }
    }

    /// <summary>
    /// Nyasm conditional assembly formatter.
    /// </summary>
    class NyasmIfFormatter : INyasmFormatter
    {
        private INyasmFormatterProvider provider;

        public NyasmIfFormatter(INyasmFormatterProvider provider)
        {
            this.provider = provider;
        }

        public bool Accepts(INyasmElement element)
        {
            return element is NyasmIf;
        }

        public string Format(INyasmElement element)
        {
            NyasmIf expr = element as NyasmIf;
            // The condition follows IF with no added parentheses, so only shift and multiary
            // conditions arrive wrapped in their own.
            return "IF " + String.Join(String.Empty, provider.Format(expr.Expression));
        }
    }

    /// <summary>
    /// Nyasm simple directive formatter.
    /// </summary>
    class NyasmSimpleDirectiveFormatter : INyasmFormatter
    {
        public bool Accepts(INyasmElement element)
        {
            return element is NyasmElse || element is NyasmEndIf;
        }

        public string Format(INyasmElement element)
        {
            // Any other accepted element, that is NyasmEndIf, becomes ENDIF.
            if (element is NyasmElse)
            {
                return "ELSE";
            }
            return "ENDIF";
        }
    }

    /// <summary>
    /// Nyasm include binary formatter.
    /// </summary>
    class NyasmIncludataFormatter : INyasmFormatter
    {
        public bool Accepts(INyasmElement element)
        {
            return element is NyasmIncludata;
        }

        public string Format(INyasmElement element)
        {
            // The file name is quoted exactly as given, after a tab.
            return "#INCLUDATA\t\"" + (element as NyasmIncludata).FileName + "\"";
        }
    }

    /// <summary>
    /// Nyasm include formatter.
    /// </summary>
    class NyasmIncludeFormatter : INyasmFormatter
    {
        public bool Accepts(INyasmElement element)
        {
            return element is NyasmInclude;
        }

        public string Format(INyasmElement element)
        {
            // Same form as the binary include, with the #INCLUDE directive.
            return "#INCLUDE\t\"" + (element as NyasmInclude).FileName + "\"";
        }
    }

    /// <summary>
    /// Nyasm `NyasmRecordLocation` formatter.
    /// </summary>
    class NyasmDefaultLineRecordFormatter : INyasmFormatter
    {
        public bool Accepts(INyasmElement element)
        {
            return element is NyasmRecordLocation;
        }

        public string Format(INyasmElement element)
        {
            Quaneno.Core.ITextLocation p = ((element as NyasmRecordLocation).Location);
            // Emits a marker comment holding the location's text form, with no indent.
            return "; qcode: " + p.ToString();
        }
    }

    /// <summary>
    /// Nyasm `NyasmLineSeparator` formatter.
    /// </summary>
    class NyasmDefaultLineSeparatorFormatter : INyasmFormatter
    {
        public bool Accepts(INyasmElement element)
        {
            return element is NyasmLineSeparator;
        }

        public string Format(INyasmElement element)
        {
            // The line's text is a newline character, so the provider does not drop it as empty.
            return "\n";
        }
    }

    /// <summary>
    /// Nyasm comment decorator formatter.
    /// </summary>
    class NyasmCommentDecoratorFormatter : INyasmFormatter
    {
        private INyasmFormatterProvider provider;

        public NyasmCommentDecoratorFormatter(INyasmFormatterProvider provider)
        {
            this.provider = provider;
        }

        public bool Accepts(INyasmElement element)
        {
            return element is NyasmCommentedDecorator;
        }

        public string Format(INyasmElement element)
        {
            NyasmCommentedDecorator dec = element as NyasmCommentedDecorator;
            // Formats the target through the provider, then appends a tab, ";" and the comment. If
            // the target yields several strings, as a code collection does, they are concatenated
            // before the comment.
            return String.Join(string.Empty, provider.Format(dec.Target)) + "\t;" + dec.Comment;
        }
    }
}
