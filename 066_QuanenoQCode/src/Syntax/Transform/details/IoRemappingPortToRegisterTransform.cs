/*
 * Routes port reads and writes in QCode commands through temporary registers from the temporary
 * register service, editing the token stream through the rewriter. A port that is read gets a
 * "register = port, " load inserted before its command and is replaced by the register name. A
 * port that is written is replaced by a register name, with ", port = register" appended after the
 * command. Enter hooks choose the pattern for assignments, binary-expression assignments,
 * comparisons, port-mask conditions and switch conditions. Registers are released right after
 * their rewrite is recorded, except switch-condition registers, which are kept until
 * ExitCmd_switch.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class IoRemappingPortToRegisterTransform : SyntaxTransformRule
    {
        private ITemporaryRegisterService tmpRegService;
        /// <summary>
        /// Switch command whose start receives the load statements for ports used in its
        /// conditions; null outside a switch.
        /// </summary>
        private ParserRuleContext current_switch_context = null;
        /// <summary>
        /// Registers requested for the current switch's conditions, released together when the
        /// switch is exited.
        /// </summary>
        private List<ITemporaryRegister> switch_registers = new List<ITemporaryRegister>();

        public IoRemappingPortToRegisterTransform(ITemporaryRegisterService tmpRegService)
        {
            this.tmpRegService = tmpRegService;
        }

        public override void EnterCmd_assign(QCodeParser.Cmd_assignContext context)
        {
            if (context.var_lhs().PORT() != null && context.var_op_assign().EQU() == null)                        // p1 *= 3 -> tr0 = p1, tr0 *= 3, p1 = tr0
                UseTemporaryRegisterToEvaluatePortSelfAssign(context);
            else if (context.var_lhs().PORT() != null && context.var_op_assign().EQU() != null && context.var_rhs() is QCodeParser.Var_rhs_portContext)
                UseTemporaryRegisterToAssignPortToPort(context);                                                   // p1 = p2 -> tr0 = p2, p1 = tr0

            // This check is independent of the two port cases above. An id pair with more than one
            // member assigned with plain equals is split into halves, and
            // UseTemporaryRegisterToSplitIdPair itself skips pairs without a port.
            if (context.var_lhs().id_pair_expr() != null && context.var_lhs().id_pair_expr().id_port().Length > 1 && context.var_op_assign().EQU() != null)
                UseTemporaryRegisterToSplitIdPair(context, context.var_lhs().id_pair_expr(), Tokens.GetText(context.var_rhs()));                  
        }

        public override void EnterCmd_assign_expr(QCodeParser.Cmd_assign_exprContext context)
        {
            // Non-pair left sides take the general path, which only touches port operands and a
            // port on the left.
            if (context.var_lhs().id_pair_expr() != null && context.var_lhs().id_pair_expr().id_port().Length > 1)
                UseTemporaryRegisterToSplitIdPair(context, context.var_lhs().id_pair_expr(), Tokens.GetText(context.var_op_binary_expr()));
            else
                UseTemporaryRegisterAssignValueToPort(context);
        }

        public override void EnterCmd_cond_expr_cmp(QCodeParser.Cmd_cond_expr_cmpContext context)
        {
            // The left side gets a register only when it is a port, and the right side only when
            // it is a port; otherwise null is passed for it.
            if (context.var_lhs().PORT() != null || context.var_rhs() is QCodeParser.Var_rhs_portContext)
                UseTemporaryRegister(context, context.var_lhs(), context.var_rhs() as QCodeParser.Var_rhs_portContext);
        }

        public override void EnterCmd_cond_expr_port(QCodeParser.Cmd_cond_expr_portContext context)
        {
            if (context.id_port().PORT() != null)
            {
                // Loads the port into a 4-bit register, masks off the don't-care bits, then
                // compares against the expected value; mask entries 1,x,0,1 give "tr = p, tr =
                // tr&0xB, tr=0x9".
                var tr = tmpRegService.Request4Bit();

                int dontCareMask, value;

                this.GetDontCareAndValueFromPortMask(context.port_mask_array(),
                    out dontCareMask,
                    out value);

                var txt = string.Format("{0} = {1}, {0} = {0}&0x{2:X}, {0}=0x{3:X}",
                    tr.Name,
                    context.id_port().GetText(),
                    dontCareMask,
                    value);

                this.Rewriter.Replace(context.Start, context.Stop, txt);

                // Released at once because the replacement text is already complete.
                tr.Release();
            }
        }

        public override void EnterCmd_switch(QCodeParser.Cmd_switchContext context)
        {
            // Remembered so that switch condition hooks insert their loads before the whole switch
            // rather than inside the condition.
            this.current_switch_context = context;
        }

        public override void ExitCmd_switch(QCodeParser.Cmd_switchContext context)
        {
            foreach (var tr in this.switch_registers)
                tr.Release();
            this.switch_registers.Clear();
            this.current_switch_context = null;
        }

        public override void EnterSwitch_cond_id(QCodeParser.Switch_cond_idContext context)
        {
            var idp = context.id_port();

            // Only a port condition gets a register, and it is kept in switch_registers rather
            // than released here.
            if (idp.PORT() != null)
                this.switch_registers.Add(this.TransformDataInputPortToTemporaryRegister(idp, this.current_switch_context));
        }

        public override void EnterSwitch_cond_id_port_mask(QCodeParser.Switch_cond_id_port_maskContext context)
        {
            var idp = context.id_port();

            if (idp.PORT() != null)
                this.switch_registers.Add(this.TransformDataInputPortToTemporaryRegister(idp, this.current_switch_context));
        }

        /// <summary>
        /// Walks the entries first to last, shifting both results left once per x, 0 or 1, so the
        /// first entry ends up as the highest bit. x leaves the mask bit clear, 0 and 1 set it, and
        /// only 1 sets the value bit; 1,x,0,1 gives mask 1011 (0xB) and value 1001 (0x9). Entries
        /// with any other text are skipped without a shift.
        /// </summary>
        private void GetDontCareAndValueFromPortMask(QCodeParser.Port_mask_arrayContext context,
            out int dontCareMask,
            out int value)
        {
            dontCareMask = 0;
            value = 0;

            foreach (var entry in context.id_num())
            {
                var entryText = entry.GetText();

                if (entryText.Equals("x", StringComparison.OrdinalIgnoreCase))
                {
                    dontCareMask = dontCareMask << 1;
                    value = value << 1;
                }
                else if (entryText == "1")
                {
                    dontCareMask = (dontCareMask << 1) | 1;
                    value = (value << 1) | 1;
                }
                else if (entryText == "0")
                {
                    dontCareMask = (dontCareMask << 1) | 1;
                    value = value << 1;
                }
            }
        }

        private ITemporaryRegister TransformDataInputPortToTemporaryRegister(ParserRuleContext expr, ParserRuleContext cmdContext)
        {
            // The load uses the parse tree's text for the expression, not any earlier rewrite of
            // those tokens.
            var tr = tmpRegService.Request4Bit();

            var txt = string.Format("{0} = {1}, ", tr.Name, expr.GetText());

            // Inserted before the command's first token so the register already holds the port
            // value when the rewritten command runs.
            this.Rewriter.InsertBefore(cmdContext.Start, txt);
            this.Rewriter.Replace(expr.Start, expr.Stop, tr.Name);

            return tr;
        }

        private ITemporaryRegister TransformDataOutputPortToTempReg(QCodeParser.Var_lhsContext lhsContext, ParserRuleContext context)
        {
            var tmpRegWrite = tmpRegService.Request4Bit();

            Rewriter.Replace(lhsContext.Start, lhsContext.Stop, tmpRegWrite.Name);
            // GetText reads the parse tree, so it still yields the port text after the Replace
            // above; the write-back after the command stores the register's final value into the
            // port.
            string movStr = String.Format(", {0} = {1}", lhsContext.GetText(), tmpRegWrite.Name);
            Rewriter.InsertAfter(context.Stop, movStr);

            return tmpRegWrite;
        }

        private void UseTemporaryRegister(ParserRuleContext cmdContext, QCodeParser.Var_lhsContext lhsContext, QCodeParser.Var_rhs_portContext rhsContext)
        {
            ITemporaryRegister tmpRegLhs = null;
            ITemporaryRegister tmpRegRhs = null;

            if (lhsContext.PORT() != null)
            {
                tmpRegLhs = this.TransformDataInputPortToTemporaryRegister(lhsContext, cmdContext);
            }
            if (rhsContext != null)
            {
                tmpRegRhs = this.TransformDataInputPortToTemporaryRegister(rhsContext, cmdContext);
            }

            if (tmpRegLhs != null)
                tmpRegLhs.Release();
            if (tmpRegRhs != null)
                tmpRegRhs.Release();
        }

        private void UseTemporaryRegisterAssignValueToPort(QCodeParser.Cmd_assign_exprContext context)
        {
            // Takes the first two operands of the binary expression; a command like "p1 = p2 + 3"
            // becomes "r = p2, w = r + 3, p1 = w", where r and w are register names.
            var rhs0 = context.var_op_binary_expr().var_rhs() [0];
            var rhs1 = context.var_op_binary_expr().var_rhs() [1];

            ITemporaryRegister tmpRegReadRhsPort0 = null;
            ITemporaryRegister tmpRegReadRhsPort1 = null;
            ITemporaryRegister tmpRegWrite = null;

            if (rhs0 is QCodeParser.Var_rhs_portContext)
            {
                tmpRegReadRhsPort0 = this.TransformDataInputPortToTemporaryRegister((QCodeParser.Var_rhs_portContext)rhs0, context);
            }
            if (rhs1 is QCodeParser.Var_rhs_portContext)
            {
                tmpRegReadRhsPort1 = this.TransformDataInputPortToTemporaryRegister((QCodeParser.Var_rhs_portContext)rhs1, context);
            }
            if (context.var_lhs().PORT() != null)
            {
                tmpRegWrite = this.TransformDataOutputPortToTempReg(context.var_lhs(), context);
            }

            // Every register is requested before any is released, so each is still held while the
            // others are requested.
            if (tmpRegReadRhsPort0 != null)
                tmpRegReadRhsPort0.Release();
            if (tmpRegReadRhsPort1 != null)
                tmpRegReadRhsPort1.Release();
            if (tmpRegWrite != null)
                tmpRegWrite.Release();
        }

        private void UseTemporaryRegisterToAssignPortToPort(QCodeParser.Cmd_assignContext context)
        {
            // Only the right-hand port needs a register, while the left port stays the write
            // target: "p1 = p2" becomes "r = p2, p1 = r".
            var tmpRegRhs = this.TransformDataInputPortToTemporaryRegister(context.var_rhs(), context);
            tmpRegRhs.Release();
        }

        private void UseTemporaryRegisterToEvaluatePortSelfAssign(QCodeParser.Cmd_assignContext context)
        {
            ITemporaryRegister tmpRegRhs = null;
            // The left port is loaded into a register and replaced by it, so the compound
            // operation runs on the register and the appended ", p1 = r" writes the result back,
            // as in "r = p1, r *= 3, p1 = r".
            var tmpRegLhs = this.TransformDataInputPortToTemporaryRegister(context.var_lhs(), context);

            if (context.var_rhs() is QCodeParser.Var_rhs_portContext)
            {
                tmpRegRhs = this.TransformDataInputPortToTemporaryRegister(context.var_rhs(), context);
            }

            string movStr = String.Format(", {0} = {1}", context.var_lhs().GetText(), tmpRegLhs.Name);
            Rewriter.InsertAfter(context.Stop, movStr);

            tmpRegLhs.Release();

            if (tmpRegRhs != null)
                tmpRegRhs.Release();
        }

        private void UseTemporaryRegisterToSplitIdPair(QCodeParser.CmdContext context,
                    QCodeParser.Id_pair_exprContext idPairCtx, string valText)
        {
            List<string> splitIds = new List<string>();
            bool hasPort = false;

            foreach (var p in idPairCtx.id_port())
            {
                string idText = p.GetText();
                splitIds.Add(idText);
                hasPort |= (p.PORT() != null);
            }

            // Only pairs of exactly two ids containing at least one port are split; anything else
            // is left as written.
            if (!hasPort || splitIds.Count != 2)
                return;

            StringBuilder replace = new StringBuilder();

            ITemporaryRegister tmpr = null;

            // A value that is not X followed by digits is first loaded into an 8-bit register so
            // the halves are taken from a register name. Value 0x5A gives "r = 0x5A, first = rH,
            // second = rL", while X3 is used directly as "first = X3H, second = X3L".
            if (!System.Text.RegularExpressions.Regex.IsMatch(valText, "^X[0-9]+$", RegexOptions.IgnoreCase))
            {
                tmpr = this.tmpRegService.Request8Bit();
                replace.AppendFormat("{0} = {1}, ", tmpr.Name, valText);
                valText = tmpr.Name;
            }

            // The first id receives the H half and the second the L half, and the whole command is
            // replaced by this text.
            replace.AppendFormat("{0} = {1}H, ", splitIds[0], valText);
            replace.AppendFormat("{0} = {1}L", splitIds[1], valText);

            this.Rewriter.Replace(context.Start, context.Stop, replace.ToString());

            if (tmpr != null)
                tmpr.Release();
        }
    }
}
