/*
 * Rewrites a Delay call whose single argument is a plain register so that it goes through a
 * temporary. Before the call it inserts assignments that multiply the register by 4096 and divide
 * by 1000, then passes the temporary to Delay. For example, Delay(R1) becomes "R_DelayRegisterTemp
 * = R1*4096, R_DelayRegisterTemp=R_DelayRegisterTemp/1000, Delay(R_DelayRegisterTemp)". With R1 =
 * 250, the temporary holds 1024000 and then 1024.
 */
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System;

namespace Quaneno.QCode.Syntax.Transform.details
{
    /// <summary>
    /// 要針對早期 Delay 指令參數不為常數相容的方式處理
    /// </summary>
    internal class StepDelayReg4096Transform : SyntaxTransformRule
    {
        private const string TEMP_VAR = "R_DelayRegisterTemp";
        private ISymbolBitWidthService symbolWidth;
        private VariableContainer variableContainer;

        public StepDelayReg4096Transform(ISymbolBitWidthService symbolWidth, VariableContainer variableContainer)
        {
            this.variableContainer = variableContainer;
            this.symbolWidth = symbolWidth;
        }

        public override void EnterCmd_func_call([NotNull] global::Quaneno.QCode.Syntax.Parser.QCodeParser.Cmd_func_callContext context)
        {
            string command = context.ID().GetText();
            if (command.Equals("Delay", StringComparison.OrdinalIgnoreCase))
            {
                var args = context.cmd_arg();
                if (args != null && args.Length == 1)
                {
                    var arg0 = args[0].cmd_arg_register();
                    if (arg0 != null)
                    {
                        // Only a single-ID register is converted; multi-ID register arguments and
                        // constants are left unchanged.
                        if (arg0.ID().Length == 1)
                        {
                            string newCode = string.Format("{0} = {1}*4096, {0}={0}/1000, ", TEMP_VAR, arg0.GetText());
                            Rewriter.InsertBefore(context.Start, newCode);
                            Rewriter.Replace(arg0.Start, arg0.Stop, TEMP_VAR);

                            //指定至少32位元
                            variableContainer.AddVariable(32, TEMP_VAR, 0);
                        }
                    }
                }
            }
        }
    }
}
