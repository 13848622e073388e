/*
 * Marks whole conditional commands for removal when their condition depends on something the
 * setting flags. That is either a comparison whose left or right side is a flagged system
 * variable, or a function call whose name is flagged. Any other condition reports "keep". The
 * decision feeds the span tracking in StepCommandRemoveBase, which makes the actual edit.
 */
using Antlr4.Runtime.Misc;

namespace Quaneno.QCode.Syntax.Transform.details
{
    using IToken = Antlr4.Runtime.IToken;

    /// <summary>
    /// 移除 Cmd_conditional 中，條件式有使用到不再生效的指令
    /// </summary>
    internal class StepCmdRemove1Transform : StepCommandRemoveBase
    {
        public StepCmdRemove1Transform(IRemoveCmdSetting setting)
            : base(setting)
        {
        }

        public override void EnterCmd_conditional([NotNull] Parser.QCodeParser.Cmd_conditionalContext context)
        {
            var condExpr = context.cond_expr();
            bool needRemove = false;
            if (condExpr is Parser.QCodeParser.Cmd_cond_expr_cmpContext)
            {
                var cmpExpr = condExpr as Parser.QCodeParser.Cmd_cond_expr_cmpContext;
                var lhs = cmpExpr.var_lhs().GetText();
                var rhs = cmpExpr.var_rhs().GetText();
                needRemove = setting.SysVarNeedRemove(lhs) || setting.SysVarNeedRemove(rhs);
            }
            else if (condExpr is Parser.QCodeParser.Cmd_cond_expr_funcContext)
            {
                var funcExpr = condExpr as Parser.QCodeParser.Cmd_cond_expr_funcContext;
                string funcName = funcExpr.cmd_func_call().ID().GetText();
                // Only the function name is judged here; an empty argument list is passed.
                needRemove = setting.CmdNeedRemove(funcName, new string[0]);
            }
            CheckContext(needRemove, context.Start, context.Stop);
        }
    }
}
