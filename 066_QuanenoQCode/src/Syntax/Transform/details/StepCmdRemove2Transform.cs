/*
 * Marks plain commands for removal when they use a command or system variable the setting flags.
 * StepCommandRemoveBase merges consecutive marked commands into spans and deletes them or comments
 * them out at the end of the file. Each override here replaces the base's "keep" report with a
 * real check. Command kinds not overridden still report "keep" and so close any open span.
 */
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System.Collections.Generic;
using System.Linq;
namespace Quaneno.QCode.Syntax.Transform.details
{
    using IToken = Antlr4.Runtime.IToken;

    /// <summary>
    /// 移除 Path 中，使用到不再生效的指令
    /// </summary>
    internal class StepCmdRemove2Transform : StepCommandRemoveBase
    {
        public StepCmdRemove2Transform(IRemoveCmdSetting setting)
            : base(setting)
        {
        }

        public override void EnterCmd_1khz([NotNull] Parser.QCodeParser.Cmd_1khzContext context)
        {
            string cmdName = context.KHZ().GetText();
            bool needRemove = setting.CmdNeedRemove(cmdName, new string[0]);
            CheckContext(needRemove, context.Start, context.Stop);
        }

        public override void EnterCmd_assign([NotNull] Parser.QCodeParser.Cmd_assignContext context)
        {
            string lhs = context.var_lhs().GetText();
            string rhs = context.var_rhs().GetText();
            // Either side referring to a flagged system variable is enough to drop the whole
            // assignment.
            bool needRemove = setting.SysVarNeedRemove(lhs) || setting.SysVarNeedRemove(rhs);
            CheckContext(needRemove, context.Start, context.Stop);
        }

        public override void EnterCmd_assign_expr([NotNull] Parser.QCodeParser.Cmd_assign_exprContext context)
        {
            string lhs = context.var_lhs().GetText();
            var rhsList = context.var_op_binary_expr().var_rhs();
            // Start with the left side, then OR in each right-hand operand of the binary
            // expression, so one flagged operand anywhere marks the command.
            bool needRemove = setting.SysVarNeedRemove(lhs);
            foreach (var rhs in rhsList)
            {
                needRemove |= setting.SysVarNeedRemove(rhs.GetText());
            }
            CheckContext(needRemove, context.Start, context.Stop);
        }

        public override void EnterCmd_func_call([NotNull] Parser.QCodeParser.Cmd_func_callContext context)
        {
            string funcName = context.ID().GetText();
            string[] args;
            var argContexts = context.cmd_arg();
            if (argContexts != null && argContexts.Length > 0)
            {
                var argList = new List<string>();
                // The argument texts are collected so the setting can decide per call, not only
                // per command name.
                foreach (var argStr in context.cmd_arg()) argList.Add(argStr.GetText());
                args = argList.ToArray();
            }
            else
            {
                args = new string[0];
            }
            bool needRemove = setting.CmdNeedRemove(funcName, args);
            CheckContext(needRemove, context.Start, context.Stop);
        }

        public override void EnterCmd_strange_tempo([NotNull] Parser.QCodeParser.Cmd_strange_tempoContext context)
        {
            string lhs = context.ID().GetText();
            bool needRemove = setting.SysVarNeedRemove(lhs);
            CheckContext(needRemove, context.Start, context.Stop);
        }

        /// <summary>
        /// Leaving a block or a condition's target list closes any open span, so a run of removed
        /// commands does not extend past the scope that holds it.
        /// </summary>
        public override void ExitCmd_block([NotNull] Parser.QCodeParser.Cmd_blockContext context)
        {
            CleanupOnExitPath();
        }

        public override void ExitCond_target_cmds([NotNull] Parser.QCodeParser.Cond_target_cmdsContext context)
        {
            CleanupOnExitPath();
        }
    }
}
