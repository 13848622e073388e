/*
 * Renames the old TX command to IR_TX, ignoring case, and folds a two-register form into one
 * paired argument. When IR_TX or TX has exactly two register arguments, the whole call is
 * replaced, so TX(R1, R2) becomes IR_TX(R1:R2). Otherwise a TX call keeps its arguments and only
 * its name token is replaced.
 */
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System;

namespace Quaneno.QCode.Syntax.Transform.details
{
    /// <summary>
    /// 將舊式的 TX 指令改為 IR_TX；
    /// 若 IR_TX/TX 的兩個參數都是暫存器，則改寫成 IR_TX(參數1:參數2)。
    /// </summary>
    internal class StepIrTxOldStyleTransform : SyntaxTransformRule
    {
        public override void EnterCmd_func_call([NotNull] global::Quaneno.QCode.Syntax.Parser.QCodeParser.Cmd_func_callContext context)
        {
            string funcName = context.ID().GetText();

            if (funcName.Equals("IR_TX", StringComparison.OrdinalIgnoreCase) ||
                funcName.Equals("TX", StringComparison.OrdinalIgnoreCase))
            {
                var args = context.cmd_arg();
                if (args != null && args.Length == 2)
                {
                    var arg0 = args[0].cmd_arg_register();
                    var arg1 = args[1].cmd_arg_register();
                    if (arg0 != null && arg1 != null)
                    {
                        string newCode = string.Format("IR_TX({0}:{1})", arg0.GetText(), arg1.GetText());
                        Rewriter.Replace(context.Start, context.Stop, newCode);
                        return; //這段已經處理完畢了，不用往下執行了。
                    }
                }
            }

            // Reached only when the two-register rewrite did not happen, so a call that was
            // already rewritten is not touched again.
            if (funcName.Equals("TX", StringComparison.OrdinalIgnoreCase))
            {
                //轉換成新指令，但參數部份不動
                Rewriter.Replace(context.ID().Symbol, "IR_TX");
            }
        }
    }
}
