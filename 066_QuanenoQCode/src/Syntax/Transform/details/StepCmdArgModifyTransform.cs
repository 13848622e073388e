/*
 * Rewrites single arguments of command calls. For each argument position it asks the injected
 * setting whether that argument should change, and replaces the argument's token range with the
 * text the setting returns.
 */
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System.Linq;
namespace Quaneno.QCode.Syntax.Transform.details
{
    /// <summary>
    /// 修正部份指令的參數寫法。
    /// </summary>
    internal class StepCmdArgModifyTransform : SyntaxTransformRule
    {
        private IModifyCmdArgSetting setting;

        public StepCmdArgModifyTransform(IModifyCmdArgSetting setting)
        {
            this.setting = setting;
        }

        public override void EnterCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context)
        {
            string command = context.ID().GetText();
            var args = context.cmd_arg();
            for (int i = 0; i < args.Length; i++)
            {
                // The setting is given the command name, the argument's index and the text of
                // every argument, so its decision can depend on neighbouring arguments.
                if (setting.CheckModify(command, i, args.Select(arg => arg.GetText()), out string newArg))
                {
                    Rewriter.Replace(args[i].Start, args[i].Stop, newArg);
                }
            }
        }

        public override void ExitCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context)
        {
            base.ExitCmd_func_call(context);
        }
    }
}
