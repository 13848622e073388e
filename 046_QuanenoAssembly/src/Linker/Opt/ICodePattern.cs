/*
 * Parses one optimization rule from text and matches it against runs of intermediate code held in
 * a linked list. NY8ICodePatternParser reads the text with a small state machine: first header
 * keys (rule name and required import symbols), then a "* pattern" block in which each line
 * becomes one matcher, then a "* modify action" source block that becomes the Lisp modifier.
 * IsMatch tries the matchers in order against consecutive nodes. It records each matched node and
 * binds masked operand values in variableMap, which keeps its bindings until ResetVariable clears
 * it. After a match, Modify passes the recorded nodes and bindings to the modifier and returns the
 * node it reports as last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Quaneno.Assembly.Linker.Core;

namespace Quaneno.Assembly.Linker.Opt
{
    /// <summary>
    /// One rule: an ordered list of element matchers plus the Lisp modifier that rewrites a matched
    /// run.
    /// </summary>
    class NY8ICodePattern
    {
        /// <summary>
        /// The parser clears this when a listed import symbol is absent from symbolTable;
        /// FromString still returns such a pattern, so this flag, not a null return, shows that the
        /// rule cannot apply.
        /// </summary>
        public bool Enable = true;

        /// <summary>
        /// IsMatch sets this to the node where matching started, even when the first element was
        /// optional and skipped.
        /// </summary>
        public LinkedListNode<IntermediateCode> FirstNode;

        /// <summary>
        /// Names split on commas from the "import symbol = " line, without trimming, so "a, b"
        /// yields " b" with a leading space; stays null when the header has no such line.
        /// </summary>
        public string[] importSymbolList;

        /// <summary>
        /// The last node a matcher actually consumed; it equals FirstNode when no element consumed
        /// one.
        /// </summary>
        public LinkedListNode<IntermediateCode> LastNode;

        /// <summary>
        /// Built from the "* modify action" source block; stays null until the parser reaches
        /// "#+END_SRC".
        /// </summary>
        public NY8ICodeLispCommand modifier;

        public string Name; // 無くてもよいが、デバッグ表示時に便利

        /// <summary>
        /// Map of symbol name to value. It is used to check imports, to resolve "#name" constants,
        /// and by the modifier and EvalSymbol.
        /// </summary>
        public Dictionary<string, int> symbolTable;

        /// <summary>
        /// Returns null only when parsing fails; a pattern with a missing import is returned with
        /// Enable false.
        /// </summary>
        public static NY8ICodePattern FromString(TextReader reader, Dictionary<string, int> symbolTable, LinkContext context)
        {
            var pattern = new NY8ICodePattern();

            pattern.symbolTable = symbolTable;

            if (!NY8ICodePatternParser.ParsePattern(reader, pattern, context))
            {
                return null;
            }

            if (pattern.Enable)
            {
                return pattern;
            }

            // 途中で外部シンボル無しと出たら、再チェックをする
            foreach (var importSymbol in pattern.importSymbolList)
            {
                // The parser clears Enable only after it assigns importSymbolList, so on this path
                // the list is non-null.
                if (!symbolTable.ContainsKey(importSymbol))
                {
                    pattern.Enable = false;
                    break;
                }
            }

            return pattern;
        }

        public void AddBankselPattern(string name, bool isOptional)
        {
            Add(name, isOptional, new BankselPattern());
        }

        public void AddCallPattern(string name, bool isOptional, string funcName)
        {
            Add(name, isOptional, new CallPattern(funcName));
        }

        public void AddConstOperandPattern(string name, bool isOptional, IntermediateOp op, int operand)
        {
            Add(name, isOptional, new ConstOperandPattern(op, operand));
        }

        public void AddSimplePattern(string name, bool isOptional, IntermediateOp op)
        {
            Add(name, isOptional, new SimpleInstPattern(op));
        }

        public void AddVariablePattern(string name, bool isOptional, IntermediateOp op, string varName, int mask)
        {
            // Every variable matcher receives the same variableMap, so a name bound by one element
            // constrains each later element that uses that name.
            Add(name, isOptional, new VariablePattern(op, varName, mask, this.variableMap));
        }

        /// <summary>
        /// Walks PatternList and the node chain together; only a matching element advances the
        /// node. Example: elements [A, B optional, C] against nodes x, y. A matches x, B fails on y
        /// and is skipped, then C is tried on y. Variable bindings made before a failure are not
        /// undone.
        /// </summary>
        public bool IsMatch(LinkedListNode<IntermediateCode> iCode)
        {
            FirstNode = iCode;
            LastNode = iCode;

            // 比較
            foreach (var a in PatternList)
            {
                // Running out of nodes fails the match, even when every remaining element is
                // optional.
                if (iCode == null)
                {
                    return false;
                }

                if (!a.IsMatch(iCode))
                {
                    if (a.IsOptional)
                    {
                        // The skipped element consumes no node, so the same node goes to the next
                        // element. Clearing MatchedICode makes a lookup by name give null instead
                        // of a node left from an earlier attempt.
                        a.MatchedICode = null;

                        continue; // スキップ
                    }
                    else
                    {
                        return false;
                    }
                }

                // 一致結果を記録
                a.MatchedICode = iCode;
                LastNode = iCode;

                iCode = iCode.Next;
            }

            return true;
        }

        /// <summary>
        /// The modifier reads FirstNode, LastNode, the named nodes and the variables, so this is
        /// meaningful only right after IsMatch returned true.
        /// </summary>
        public LinkedListNode<IntermediateCode> Modify(IOptimizeLogger log)
        {
            this.modifier.Execute(this, this.symbolTable, log);
            return this.modifier.LastNode;
        }

        /// <summary>
        /// IsMatch never clears bindings, so without this a value bound in one attempt would
        /// constrain the next.
        /// </summary>
        public void ResetVariable()
        {
            variableMap.Clear();
        }

        /// <summary>
        /// Returns true with a null node for a named element that was optional and skipped.
        /// </summary>
        public bool TryGetICodeByName(string name, out LinkedListNode<IntermediateCode> iCode)
        {
            absPattern ap;
            if (patternNameMap.TryGetValue(name, out ap))
            {
                iCode = ap.MatchedICode;
                return true;
            }

            iCode = null;
            return false;
        }

        public bool TryGetVariable(string name, out int value)
        {
            return variableMap.TryGetValue(name, out value);
        }

        /// <summary>
        /// The order in which elements are added is the order in which they are matched.
        /// </summary>
        readonly List<absPattern> PatternList = new List<absPattern>();

        /// <summary>
        /// Maps element name to element; if two elements share a name, the later one replaces the
        /// earlier.
        /// </summary>
        readonly Dictionary<string, absPattern> patternNameMap = new Dictionary<string, absPattern>();

        readonly Dictionary<string, int> variableMap = new Dictionary<string, int>();

        private absPattern Add(string name, bool isOptional, absPattern pattern)
        {
            pattern.IsOptional = isOptional;
            PatternList.Add(pattern); // 配列に追加

            // Unnamed elements still take part in matching but cannot be looked up.
            if (name != null)
            {
                patternNameMap[name] = pattern;
            }

            return pattern;
        }

        /// <summary>
        /// MatchedICode holds the node from the most recent IsMatch call, or null if the element
        /// was skipped.
        /// </summary>
        abstract class absPattern
        {
            public bool IsOptional;
            public LinkedListNode<IntermediateCode> MatchedICode;

            public abstract bool IsMatch(LinkedListNode<IntermediateCode> iCode);
        }

        /// <summary>
        /// Accepts any of the three bank-select ops and ignores the operand.
        /// </summary>
        class BankselPattern : absPattern
        {
            public override bool IsMatch(LinkedListNode<IntermediateCode> iCode)
            {
                var op = iCode.Value.Op;
                if (op == IntermediateOp.NY8_BANKSEL || op == IntermediateOp.NY8_BANKISEL || op == IntermediateOp.NY8_CBANKSEL)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Matches only the two call ops whose referenced target node carries a symbol named
        /// exactly funcName; a call with no reference or no symbol list fails.
        /// </summary>
        class CallPattern : absPattern
        {
            string funcName;

            public CallPattern(string funcName)
            {
                this.funcName = funcName;
            }

            public override bool IsMatch(LinkedListNode<IntermediateCode> iCode)
            {
                var op = iCode.Value.Op;

                if (op == IntermediateOp.NY8_2WORD_FCALL || op == IntermediateOp.NY8_LCALL)
                {
                    var ref1 = iCode.Value.RefiCode;
                    if (ref1 == null) return false;
                    var symList = ref1.Value.SymbolList;
                    if (symList == null) return false;

                    foreach (var sym in symList)
                    {
                        if (sym.Name == this.funcName)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// RawData is masked but the expected operand is not, so an operand with bits outside the
        /// op's mask can never match.
        /// </summary>
        class ConstOperandPattern : absPattern
        {
            IntermediateOp op;
            int operand;
            int operandMask;

            public ConstOperandPattern(IntermediateOp op, int operand)
            {
                this.op = op;
                this.operand = operand;
                this.operandMask = NY8Disassembler.GetOperandMask(op);
            }

            public override bool IsMatch(LinkedListNode<IntermediateCode> iCode)
            {
                return iCode.Value.Op == op && (iCode.Value.RawData & operandMask) == operand;
            }
        }

        class SimpleInstPattern : absPattern
        {
            IntermediateOp op;

            public SimpleInstPattern(IntermediateOp op)
            {
                this.op = op;
            }

            public override bool IsMatch(LinkedListNode<IntermediateCode> iCode)
            {
                return iCode.Value.Op == op;
            }
        }

        /// <summary>
        /// The first element to see varName binds it, and later ones must agree. Example with mask
        /// 0x7F: RawData 0x0A5 binds 0x25, and a later RawData 0x125 also gives 0x25, so it
        /// matches.
        /// </summary>
        class VariablePattern : absPattern
        {
            Dictionary<string, int> variableMap;
            string varName;
            int mask;
            IntermediateOp op;

            public VariablePattern(IntermediateOp op, string varName, int mask, Dictionary<string, int> variableMap)
            {
                this.op = op;
                this.varName = varName;
                this.mask = mask;
                this.variableMap = variableMap;
            }

            public override bool IsMatch(LinkedListNode<IntermediateCode> iCode)
            {
                if (iCode.Value.Op != op)
                {
                    return false;
                }

                int newValue = iCode.Value.RawData & mask;
                int oldValue;

                if (variableMap.TryGetValue(varName, out oldValue))
                {
                    return (oldValue == newValue);
                }
                else
                {
                    variableMap[varName] = newValue;
                    return true;
                }
            }
        }
    }

    /// <summary>
    /// Fills an NY8ICodePattern from text, line by line, until the modify-action block closes.
    /// </summary>
    class NY8ICodePatternParser
    {
        enum ParseState
        {
            S0_Init,
            S1_WaitPattern,
            S2_InPattern,
            S3_EndPattern,
            S4_WaitLisp,
            S5_InLisp,
            S6_EndLisp,
            S7_End_NotFuncSym
        }

        LinkContext context;

        NY8ICodePattern pattern;
        TextReader reader;
        Regex rePattern = new Regex(@"^\s*(?<N>\w+):\s*(?<I>\w+)\s*(?<A>[%#\w]+)?\s*(?<F>\([^\)]+\))?");
        /// <summary>
        /// Captures the hex digits after "mask: 0x" inside the flag text.
        /// </summary>
        Regex maskRe = new Regex(@"mask:\s*0x([0-9a-fA-F]+)");

        NY8ICodePatternParser(TextReader reader, NY8ICodePattern pattern, LinkContext context)
        {
            this.reader = reader;
            this.pattern = pattern;
            this.context = context;
        }

        public static bool ParsePattern(TextReader reader, NY8ICodePattern pattern, LinkContext context)
        {
            var npp = new NY8ICodePatternParser(reader, pattern, context);
            return npp.Parse();
        }

        bool Parse()
        {
            var state = ParseState.S0_Init;
            string line;
            StringBuilder sb = null;

            while ((line = reader.ReadLine()) != null)
            {
                // Lines that are empty or start with ';' are skipped in every state, including
                // inside the Lisp block.
                if (line.Length == 0 || line.StartsWith(";"))
                {
                    continue;
                }

                switch (state)
                {
                case ParseState.S0_Init:
                    // Header keys are recognized only before "* pattern"; later lines starting
                    // with them are not headers.
                    if (line.StartsWith("pattern name = "))
                    {
                        pattern.Name = line.Remove(0, "pattern name = ".Length);
                    }
                    else if (line.StartsWith("import symbol = "))
                    {
                        pattern.importSymbolList = line.Remove(0, "import symbol = ".Length).Split(',');
                        foreach (var importSymbol in pattern.importSymbolList)
                        {
                            if (!pattern.symbolTable.ContainsKey(importSymbol))
                            {
                                pattern.Enable = false;
                                // S7 has no case, so the remaining lines are read and ignored. The
                                // break only leaves the foreach.
                                state = ParseState.S7_End_NotFuncSym;
                                context.OptimizeLogger.Print(OptLevel.Normal, "disable pattern {0}, because not found symbol {1}", pattern.Name, importSymbol);
                                break;
                            }
                        }
                    }
                    else if (line.StartsWith("* pattern"))
                    {
                        state = ParseState.S1_WaitPattern;
                    }
                    break;

                case ParseState.S1_WaitPattern:
                    if (line.StartsWith("#+BEGIN"))
                    {
                        state = ParseState.S2_InPattern;
                    }
                    break;

                case ParseState.S2_InPattern:
                    if (line.StartsWith("#+END"))
                    {
                        state = ParseState.S3_EndPattern;
                        break;
                    }

                    // A single malformed pattern line fails the whole parse.
                    if (!ParsePatternLine(line))
                    {
                        return false;
                    }
                    break;

                case ParseState.S3_EndPattern:
                    if (line.StartsWith("* modify action"))
                    {
                        state = ParseState.S4_WaitLisp;
                    }
                    break;

                case ParseState.S4_WaitLisp:
                    if (line.StartsWith("#+BEGIN_SRC"))
                    {
                        state = ParseState.S5_InLisp;
                        sb = new StringBuilder();
                    }
                    break;

                case ParseState.S5_InLisp:
                    if (line.StartsWith("#+END_SRC"))
                    {
                        state = ParseState.S6_EndLisp;
                    }
                    else
                    {
                        sb.AppendLine(line);
                    }
                    break;
                }

                // Stops reading right after "#+END_SRC" and leaves the rest of the reader
                // unconsumed.
                if (state == ParseState.S6_EndLisp)
                {
                    pattern.modifier = new NY8ICodeLispCommand(this.context, sb.ToString());
                    break; // OK;
                }
            }

            // Succeeds if the Lisp block closed or if the rule was disabled by a missing import;
            // end of input in any other state fails.
            return state == ParseState.S6_EndLisp || state == ParseState.S7_End_NotFuncSym;
        }

        // MOVLW 0 など
        bool ParseGeneralInstPattern(string name, bool isOptional, string inst, string arg, string flag)
        {
            IntermediateOp op;

            // The instruction must be the exact name of an IntermediateOp member, or the line
            // fails.
            if (!Enum.TryParse(inst, out op)) return false;

            if (arg != null && arg[0] == '#')
            {
                arg = arg.Remove(0, 1);
                int val;
                if (char.IsDigit(arg[0]))
                {
                    // A '#' argument that starts with a digit is a numeric literal; otherwise it
                    // is a symbol name.
                    val = Quaneno.Core.StringUtils.ParseInteger(arg, 1024);
                }
                else
                {
                    // The dictionary indexer throws KeyNotFoundException for an unknown symbol
                    // name.
                    val = this.pattern.symbolTable[arg];
                }

                pattern.AddConstOperandPattern(name, isOptional, op, val);
            }
            else if (arg != null && arg[0] == '%')
            {
                arg = arg.Remove(0, 1);

                // A '%' argument needs a "(mask: 0x..)" flag; without a parsable mask, the line
                // fails.
                if (flag == null) return false;
                var m = maskRe.Match(flag);
                if (!m.Success) return false;
                int mask;
                if (!Int32.TryParse(m.Groups[1].Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out mask)) return false;
                pattern.AddVariablePattern(name, isOptional, op, arg, mask);
            }
            else
            {
                // An argument that starts with neither '#' nor '%' is ignored, and only the op is
                // checked.
                pattern.AddSimplePattern(name, isOptional, op);
            }

            return true;
        }

        bool ParsePatternLine(string line)
        {
            var m = rePattern.Match(line);
            if (!m.Success)
            {
                return false;
            }

            string name = m.Groups["N"].Value;
            string typeName = m.Groups["I"].Value;
            string arg = null;
            if (m.Groups["A"].Success)
            {
                arg = m.Groups["A"].Value;
            }
            string flag = null;
            if (m.Groups["F"].Success)
            {
                flag = m.Groups["F"].Value;
            }

            bool isOptional = false;
            // "optional" may appear anywhere in the parentheses, so it can be combined with a
            // mask.
            if (flag != null && flag.Contains("optional"))
            {
                isOptional = true;
            }

            // banksel ignores any argument; call takes the argument as the function name, which is
            // null when none is given.
            if (typeName == "banksel")
            {
                pattern.AddBankselPattern(name, isOptional);
            }
            else if (typeName == "call")
            {
                pattern.AddCallPattern(name, isOptional, arg);
            }
            else if (!ParseGeneralInstPattern(name, isOptional, typeName, arg, flag))
            {
                return false;
            }
            return true;
        }
    }
}
