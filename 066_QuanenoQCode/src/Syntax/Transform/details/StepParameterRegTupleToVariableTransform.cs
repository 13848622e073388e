/*
 * Replaces register-tuple arguments, written as several IDs in one register argument, with 32-bit
 * temporaries. For each call it walks the arguments. Input tuples get code inserted before the
 * call that packs the registers into a temporary by shifting and adding. Output tuples, listed in
 * outputArgList, get code inserted after the call that unpacks the temporary back into each
 * register. Bit widths come from ISymbolBitWidthService, each temporary is registered in the
 * VariableContainer, and the builders and temp counter are per-call state reset on entry.
 */
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System;
using System.Diagnostics;
using System.Text;

namespace Quaneno.QCode.Syntax.Transform.details
{
    /// <summary>
    /// 將指令參數中，使用【群(位元組合)】的方式表示的暫存器變換為暫存變數。
    /// 以下參數為輸出參數，於指令執行後再寫回各暫存器：
    /// cmp_read 參數0，qfid_groupid 參數0，qfid_tagid 參數1，qfid_taginput 參數2，
    /// readchannel 參數0 ，readradj 參數0，readrollingcode 參數0，readtempo 參數0
    /// rfc_level 參數0，spi_getaddr 參數1，spi_rdd 參數1，spi_rdid 參數0，spi_rdsr 參數0，tmr_read 參數0
    /// </summary>
    internal class StepParameterRegTupleToVariableTransform : SyntaxTransformRule
    {
        private const string TEMP_VAR = "R_RegTupleTemp";
        /// <summary>
        /// Keys are lowercase command names with a zero-based argument index. The table is sorted
        /// in the constructor so IsArgIsOutput can binary-search it.
        /// </summary>
        private readonly CmdArgIndex[] outputArgList = {
                new CmdArgIndex("cmp_read" , 0),
                new CmdArgIndex("qfid_groupid" , 0),
                new CmdArgIndex("qfid_tagid" , 1),
                new CmdArgIndex("qfid_taginput" , 2),
                new CmdArgIndex("readchannel" , 0),
                new CmdArgIndex("readradj" , 0),
                new CmdArgIndex("readrollingcode" , 0),
                new CmdArgIndex("readtempo" , 0),
                new CmdArgIndex("rfc_level" , 0),
                new CmdArgIndex("spi_getaddr" , 1),
                new CmdArgIndex("spi_rdd" , 1),
                new CmdArgIndex("spi_rdid" , 0),
                new CmdArgIndex("spi_rdsr" , 0),
                new CmdArgIndex("tmr_read" , 0)
            };

        /// <summary>
        /// Packing code for the current call, or null when no input tuple was seen. It ends with ",
        /// " so it can be placed straight before the call.
        /// </summary>
        private StringBuilder preLoadCmd;

        /// <summary>
        /// Unpacking code for the current call, or null. Each part starts with ", " so it can
        /// follow the call directly.
        /// </summary>
        private StringBuilder postStoreCmd;

        private ISymbolBitWidthService symbolWidth;

        /// <summary>
        /// Counts temporaries within one call and is reset per call. Calls therefore reuse the same
        /// names, but two tuples in one call get distinct ones.
        /// </summary>
        private int tempVarIndex = 0;

        private VariableContainer variableContainer;

        public StepParameterRegTupleToVariableTransform(ISymbolBitWidthService symbolWidth, VariableContainer variableContainer)
        {
            this.variableContainer = variableContainer;
            this.symbolWidth = symbolWidth;
            Array.Sort(outputArgList);
        }

        public override void EnterCmd_func_call([NotNull] Quaneno.QCode.Syntax.Parser.QCodeParser.Cmd_func_callContext context)
        {
            preLoadCmd = null;
            postStoreCmd = null;
            tempVarIndex = 0;
            int argIndex = 0;
            var args = context.cmd_arg();
            for (argIndex = 0; argIndex < args.Length; argIndex++)
            {
                CheckAndReplaceArg(context, args[argIndex], argIndex);
            }

            if (preLoadCmd != null)
            {
                Rewriter.InsertBefore(context.Start, preLoadCmd.ToString());
                preLoadCmd = null;
            }
            if (postStoreCmd != null)
            {
                Rewriter.InsertAfter(context.Stop, postStoreCmd.ToString());
                postStoreCmd = null;
            }
        }

        /// <summary>
        /// Index 0 yields R_RegTupleTemp and later indexes append the number, so index 1 gives
        /// R_RegTupleTemp1.
        /// </summary>
        private static string GetTempRegisterName(int index)
        {
            if (index == 0) return String.Format("{0}", TEMP_VAR, index);
            return String.Format("{0}{1}", TEMP_VAR, index);
        }

        private void CheckAndReplaceArg(Quaneno.QCode.Syntax.Parser.QCodeParser.Cmd_func_callContext context, Quaneno.QCode.Syntax.Parser.QCodeParser.Cmd_argContext argContext, int argIndex)
        {
            var register = argContext.cmd_arg_register();
            if (register != null)
            {
                var idList = register.ID();
                // A single-ID register needs no packing and is left as it is.
                if (idList.Length > 1)
                {
                    //QCode指令名稱
                    string commandName = context.ID().GetText();

                    if (IsArgIsOutput(commandName, argIndex))
                    {
                        PostStoreRegTuple(register);
                    }
                    else
                    {
                        PreLoadRegTuple(register);
                    }
                }
            }
        }

        private bool IsArgIsOutput(string cmdName, int argIndex)
        {
            // The name is lowercased to match the table, so lookups ignore case.
            CmdArgIndex searchObj = new CmdArgIndex(cmdName.ToLower(), argIndex);
            int index = Array.BinarySearch(outputArgList, searchObj);
            return index >= 0;
        }

        /// <summary>
        /// Unpacks from the last register backwards. The last register takes the temporary; then
        /// the temporary is shifted right by the width of the register just stored, and the next
        /// earlier register takes it. For registers A, B, C with B and C 8 bits wide, this gives ",
        /// C = T, T = T&gt;&gt;8, B = T, T = T&gt;&gt;8, A = T".
        /// </summary>
        private void PostStoreRegTuple(Quaneno.QCode.Syntax.Parser.QCodeParser.Cmd_arg_registerContext context)
        {
            var registers = context.ID();

            if (postStoreCmd == null) postStoreCmd = new StringBuilder();
            string tempRegister = GetTempRegisterName(tempVarIndex++);
            variableContainer.AddVariable(32, tempRegister, 0);

            postStoreCmd.AppendFormat(", {0} = {1}", registers[registers.Length - 1].GetText(), tempRegister);
            for (int i = registers.Length - 2; i >= 0; i--)
            {
                string sym = registers[i].GetText();
                postStoreCmd.AppendFormat(", {0} = {0}>>{1}", tempRegister, symbolWidth.BitWidthOfSymbol(registers[i + 1].GetText()));
                postStoreCmd.AppendFormat(", {0} = {1}", sym, tempRegister);
            }
            Rewriter.Replace(context.Start, context.Stop, tempRegister);
        }

        /// <summary>
        /// Packs from the first register forwards. The temporary starts as the first register; then
        /// for each later register it is shifted left by that register's width and the register is
        /// added. For A, B, C with B and C 8 bits wide, this gives "T = A, T = T&lt;&lt;8, T = T+B,
        /// T = T&lt;&lt;8, T = T+C, ".
        /// </summary>
        private void PreLoadRegTuple(Quaneno.QCode.Syntax.Parser.QCodeParser.Cmd_arg_registerContext context)
        {
            var registers = context.ID();
            if (preLoadCmd == null) preLoadCmd = new StringBuilder();
            string tempRegister = GetTempRegisterName(tempVarIndex++);
            variableContainer.AddVariable(32, tempRegister, 0);

            preLoadCmd.AppendFormat("{0} = {1}", tempRegister, registers[0].GetText());
            for (int i = 1; i < registers.Length; i++)
            {
                string sym = registers[i].GetText();
                preLoadCmd.AppendFormat(", {0} = {0}<<{1}", tempRegister, symbolWidth.BitWidthOfSymbol(sym));
                preLoadCmd.AppendFormat(", {0} = {0}+{1}", tempRegister, sym);
            }
            preLoadCmd.Append(", ");
            Rewriter.Replace(context.Start, context.Stop, tempRegister);
        }

        [DebuggerDisplay("CmdArgIndex {Command}:{ArgIndex}")]
        private struct CmdArgIndex : IComparable<CmdArgIndex>
        {
            public int ArgIndex;
            public string Command;

            public CmdArgIndex(string command, int argIndex)
            {
                this.Command = command;
                this.ArgIndex = argIndex;
            }

            /// <summary>
            /// Orders by command name, then by argument index, matching how outputArgList is sorted
            /// and searched.
            /// </summary>
            public int CompareTo(CmdArgIndex other)
            {
                int ret = Command.CompareTo(other.Command);
                if (ret == 0)
                {
                    return ArgIndex.CompareTo(other.ArgIndex);
                }
                return ret;
            }
        }
    }
}
