/*
 * Runs a matched pattern's modify-action Lisp text against the intermediate-code list. The
 * constructor takes the ROM size and the IC bank from the link context. Each Execute binds the
 * matched pattern, the symbol table and the logger, then builds a new interpreter and registers
 * symbols and list-editing functions. It evaluates the text, reads back "last-node", and finally
 * clears the bindings. As the interpreter's callback it resolves names through EvalSymbol and
 * reports errors through the current logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.Assembly.Linker.Core;

namespace Quaneno.Assembly.Linker.Opt
{
    class NY8ICodeLispCommand : ILispCallbackApi
    {
        public LinkedListNode<IntermediateCode> LastNode;
        LinkContext context;
        /// <summary>
        /// True when the ROM holds more than 2048 words; passed to the "new" function.
        /// </summary>
        bool hasFgoto;
        int icBank;
        string lispText;
        IOptimizeLogger log;
        NY8ICodePattern pattern;
        Dictionary<string, int> symbolTable;

        public NY8ICodeLispCommand(LinkContext context, string lispText)
        {
            this.context = context;
            this.lispText = lispText;
            this.hasFgoto = context.IcBody.RomSizeInWord > 2048;
            var ic = context.ny8XmlSource.LoadIc(context.IcBody.Id);
            this.icBank = ic.Bank;
        }

        /// <summary>
        /// log is assigned only during Execute, so this works only while a script is running.
        /// </summary>
        public void ErrorMessage(int line, string fmt, params object[] objs)
        {
            log.Print(OptLevel.Error, $"lisp error at line {line}, {fmt}", objs);
        }

        /// <summary>
        /// Resolution order: pattern variable, then symbol table, then named pattern element, then
        /// op name. An earlier source shadows a later one with the same name.
        /// </summary>
        public object EvalSymbol(int line, string name)
        {
            int tmpVal;

            if (pattern.TryGetVariable(name, out tmpVal))
            {
                return tmpVal;
            }

            if (symbolTable.TryGetValue(name, out tmpVal))
            {
                return tmpVal;
            }

            LinkedListNode<IntermediateCode> iCode;

            // A named element that was optional and skipped resolves to null without an error.
            if (pattern.TryGetICodeByName(name, out iCode))
            {
                return iCode;
            }

            IntermediateOp op;

            // An op name evaluates to the name string itself, not to the enum value.
            if (Enum.TryParse<IntermediateOp>(name, out op))
            {
                return name;
            }

            // An unknown name is logged and evaluates to null.
            ErrorMessage(line, "not found variable: '{0}'", name);
            return null;
        }

        public void Execute(NY8ICodePattern matchedPattern, Dictionary<string, int> symbolTable, IOptimizeLogger log)
        {
            this.pattern = matchedPattern;
            this.log = log;
            this.symbolTable = symbolTable;

            // lisp
            var li = new LispInterpreter(this);
            li.AddSymbol("lisp-api-level", 3);
            // These are the nodes from the latest IsMatch, so Execute must follow a successful
            // match.
            li.AddSymbol("first-node", pattern.FirstNode);
            li.AddSymbol("last-node", pattern.LastNode);
            li.AddSymbol("skipnz", "skipnz");
            li.AddSymbol("skipz", "skipz");
            li.AddSymbol("skipnc", "skipnc");
            li.AddSymbol("skipc", "skipc");
            li.AddFunction("new", new LispFuncNew(hasFgoto));
            li.AddFunction("copy", new LispFuncCopy());
            li.AddFunction("insert", new LispFuncInsert(log));
            li.AddFunction("delete", new LispFuncDelete(log));
            li.AddFunction("move-label", new LispFuncMoveLabel(log));
            li.AddFunction("dbg-print", new LispFuncDbgPrint(log));

            li.AddFunction("reg-bit-name-equal", new LispFuncRegBitNameEqual(this.context));

            li.AddSymbol("ic-bank", icBank);

            li.Eval(lispText);
            // The script can rebind "last-node"; whatever it holds afterwards is returned, or null
            // if it is not a node.
            LastNode = li.Eval("last-node") as LinkedListNode<IntermediateCode>;

            // Clearing these fields ensures that a later call outside Execute does not reuse a
            // finished match.
            this.pattern = null;
            this.symbolTable = null;
            this.log = null;
        }

        /// <summary>
        /// Clones the first argument's value into a new node that belongs to no list; returns null
        /// when that argument is not a node.
        /// </summary>
        class LispFuncCopy : LispFuncEvalAllArg
        {
            protected override object EvalWithArg(LispInterpreter me, int line, List<object> noNameArgList, SortedList<string, object> namedArgs)
            {
                var node = noNameArgList[0] as LinkedListNode<IntermediateCode>;
                if (node == null) return null;
                return new LinkedListNode<IntermediateCode>((IntermediateCode)node.Value.Clone());
            }
        }

        /// <summary>
        /// Deletes each node argument and returns the last one deleted, already unlinked, or null
        /// when no argument was a node.
        /// </summary>
        class LispFuncDelete : LispFuncEvalAllArg
        {
            IOptimizeLogger log;

            public LispFuncDelete(IOptimizeLogger log)
            {
                this.log = log;
            }

            protected override object EvalWithArg(LispInterpreter me, int line, List<object> noNameArgList, SortedList<string, object> namedArgs)
            {
                LinkedListNode<IntermediateCode> last = null;
                bool flag_move_label_to_next = false;

                if (namedArgs.ContainsKey(":move-label-to-next"))
                {
                    // Any non-null value turns the option on.
                    flag_move_label_to_next = namedArgs[":move-label-to-next"] != null;
                }

                int ai = 0;

                while (ai < noNameArgList.Count)
                {
                    var node = noNameArgList[ai++] as LinkedListNode<IntermediateCode>;
                    if (node == null) continue;

                    last = node;

                    if (flag_move_label_to_next)
                    {
                        log.Print(OptLevel.Detail, "delete {0}({1}) from list, move label to next node", node.Value.Serial, node.Value.Op);
                        // With the option, IntermediateCodeUtil.DeleteICode does the removal;
                        // otherwise the node is just unlinked.
                        IntermediateCodeUtil.DeleteICode(node);
                    }
                    else
                    {
                        log.Print(OptLevel.Detail, "delete {0}({1}) from list", node.Value.Serial, node.Value.Op);
                        node.List.Remove(node);
                    }

                    // Adds the deleted node's byte size to the logger's running total.
                    log.DeleteCount += node.Value.ByteSize;
                }

                return last;
            }
        }

        /// <summary>
        /// Moves labels, incoming references and debug ranges from :from to :to, then returns :to.
        /// </summary>
        class LispFuncMoveLabel : LispFuncEvalAllArg
        {
            IOptimizeLogger log;

            public LispFuncMoveLabel(IOptimizeLogger log)
            {
                this.log = log;
            }

            protected override object EvalWithArg(LispInterpreter me, int line, List<object> noNameArgList, SortedList<string, object> namedArgs)
            {
                LinkedListNode<IntermediateCode> srcnode = null;
                LinkedListNode<IntermediateCode> dstnode = null;

                if (namedArgs.ContainsKey(":from"))
                {
                    srcnode = namedArgs[":from"] as LinkedListNode<IntermediateCode>;
                }

                if (namedArgs.ContainsKey(":to"))
                {
                    dstnode = namedArgs[":to"] as LinkedListNode<IntermediateCode>;
                }

                // Both :from and :to must be nodes; otherwise the function changes nothing and
                // returns null.
                if (srcnode == null || dstnode == null) return null;

                // Extra positional arguments are reported through me.Error.
                if (noNameArgList.Count != 0)
                {
                    me.Error(line, "unknown argument");
                }

                log.Print(OptLevel.Detail, "move label from {0}({1}) to {2}({3})", srcnode.Value.Serial, srcnode.Value.Op, dstnode.Value.Serial, dstnode.Value.Op);

                dstnode.Value.SymbolList = IntermediateCodeUtil.MergeList(dstnode.Value.SymbolList, srcnode.Value.SymbolList);

                // 参照先変更
                foreach (var n in srcnode.Value.RefByList)
                {
                    IntermediateCodeUtil.SetRef(n, dstnode);
                }
                // After each referrer has been re-pointed to dstnode, the source's list of
                // referrers is emptied.
                srcnode.Value.RefByList.Clear();

                // ファイル情報を行移動
                if (dstnode.Value.DebugRangeStart == null && srcnode.Value.DebugRangeStart != null)
                {
                    // A debug range moves only when the destination has none, so the destination
                    // keeps its own range.
                    dstnode.Value.DebugRangeStart = srcnode.Value.DebugRangeStart;
                    srcnode.Value.DebugRangeStart = null;
                }
                if (dstnode.Value.DebugRangeEnd == null && srcnode.Value.DebugRangeEnd != null)
                {
                    dstnode.Value.DebugRangeEnd = srcnode.Value.DebugRangeEnd;
                    srcnode.Value.DebugRangeEnd = null;
                }

                return dstnode;
            }

        }

        /// <summary>
        /// Arguments are a register name, a bit offset and a name. The function returns 1 when that
        /// register's bit at the offset has exactly that name, and null when the register, the bit
        /// or the name does not match.
        /// </summary>
        class LispFuncRegBitNameEqual : LispFuncEvalAllArg
        {
            LinkContext context;

            public LispFuncRegBitNameEqual(LinkContext context)
            {
                this.context = context;
            }

            protected override object EvalWithArg(LispInterpreter me, int line, List<object> noNameArgList, SortedList<string, object> namedArgs)
            {
                string strReg = noNameArgList[0] as string;
                // The cast requires a boxed int and throws for any other type.
                int bitOffset = (int)noNameArgList[1];
                string strMatchName = noNameArgList[2] as string;

                var reg = context.ny8XmlSource.GetRegister(context.IcBody.Id, strReg);
                if (reg == null) return null;

                var bitRow = reg.Bit.FirstOrDefault(x => x.Offset == bitOffset);
                if (bitRow == null) return null;

                if (bitRow.Name == strMatchName) return 1;

                return null;
            }
        }
    }
}
