/*
 * Adds explicit time units to the single numeric argument of Delay and SDelay commands. Delay gets
 * "s" and SDelay gets "ms", inserted right after the number token. A flag set while inside a
 * conditional expression function makes EnterCmd_func_call skip any command call found there. Both
 * names are matched without regard to case.
 */
using System;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using Antlr4.Runtime;


namespace Quaneno.QCode.Syntax.Transform.details
{
    class RefactoryStepDelayAddUnitTransform : SyntaxTransformRule
    {
        private enum Status
        {
            NormalCmd,
            InCondition,
        }

        /// <summary>
        /// Set on entering a condition expression and cleared on leaving it. Command calls are
        /// rewritten only while it is NormalCmd.
        /// </summary>
        private Status currentStatus = Status.NormalCmd;

        public override void EnterCmd_cond_expr_func([NotNull] QCodeParser.Cmd_cond_expr_funcContext context)
        {
            currentStatus = Status.InCondition;
        }

        public override void ExitCmd_cond_expr_func([NotNull] QCodeParser.Cmd_cond_expr_funcContext context)
        {
            currentStatus = Status.NormalCmd;
        }

        public override void EnterCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context)
        {
            // Calls inside a condition expression are left unchanged.
            if (currentStatus != Status.NormalCmd)
            {
                return;
            }

            string cmdName = context.ID().GetText();
            if (cmdName.Equals("Delay", StringComparison.OrdinalIgnoreCase))
            {
                var args = context.cmd_arg();
                // Only calls with exactly one argument are rewritten. Calls with no argument or
                // several arguments stay as they are.
                if (args != null && args.Length == 1)
                {
                    var number = args[0].signed_number();
                    // Only signed numbers without a minus sign get the suffix. For example, Delay
                    // 2 becomes 2s, while a negative number goes on to the float check below.
                    if (number != null && number.SUB() == null)
                    {
                        Rewriter.InsertAfter(number.NUMBER().Symbol, "s");
                    }
                    else
                    {
                        var tokenNumber = args[0].cmd_arg_token();
                        // If the argument is not a plain number, a float token gets the suffix
                        // instead. Any other argument is left alone.
                        if (tokenNumber != null && tokenNumber.FLOAT() != null)
                        {
                            Rewriter.InsertAfter(tokenNumber.FLOAT().Symbol, "s");
                        }
                    }
                }
            }
            else if (cmdName.Equals("SDelay", StringComparison.OrdinalIgnoreCase))
            {
                var args = context.cmd_arg();
                if (args != null && args.Length == 1)
                {
                    var number = args[0].signed_number();
                    if (number != null && number.SUB() == null)
                    {
                        // The same rules as for Delay, except that SDelay gets "ms". For example,
                        // 500 becomes 500ms.
                        Rewriter.InsertAfter(number.NUMBER().Symbol, "ms");
                    }
                    else
                    {
                        var tokenNumber = args[0].cmd_arg_token();
                        if (tokenNumber != null && tokenNumber.FLOAT() != null)
                        {
                            Rewriter.InsertAfter(tokenNumber.FLOAT().Symbol, "ms");
                        }
                    }

                }
            }
        }
    }
}
