/*
 * Rewrites a multiplication whose left side is a register pair, so that the product goes into a
 * temporary register and is then split into the pair's registers. When the listener enters such an
 * assignment, the pair is replaced by the temporary name. After the expression, assignments are
 * appended that mask off each register's bits and shift the temporary right between them. The
 * register widths come from ISymbolBitWidthService, and only widths of 4 or 8 are accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using Quaneno.QCode.Syntax.Parser;

namespace Quaneno.QCode.Syntax.Transform.details {
    class MultiplyTransformRule : SyntaxTransformRule {

        static readonly string TEMP_REGISTER_NAME = "R_VarMulReg";

        ISymbolBitWidthService symbolBitService;
        VariableContainer variables;

        public MultiplyTransformRule(VariableContainer variableContainer, ISymbolBitWidthService bitService)
            : base() {
            variables = variableContainer;
            symbolBitService = bitService;
        }

        public override void EnterCmd_assign_expr([NotNull] QCodeParser.Cmd_assign_exprContext context) {
            base.EnterCmd_assign_expr(context);
            // Only assignments with a pair on the left and the STAR operator are rewritten.
            // Anything else is left as it is.
            if (context.var_lhs().id_pair_expr() == null)
                return;
            if (context.var_op_binary_expr().var_op_binary_operator().STAR() == null)
                return;

            var registers = new List<string>();
            // Insert(0) reverses the pair, so the rightmost register receives the lowest bits of
            // the product.
            foreach (var idPort in context.var_lhs().id_pair_expr().id_port()) {
                ITerminalNode node = null;
                if (idPort.ID() != null) {
                    node = idPort.ID();
                } else if (idPort.PORT() != null) {
                    node = idPort.PORT();
                }
                registers.Insert(0, node.Symbol.Text);
            }

            // The temporary is added to the variable container once for each matching assignment.
            variables.AddVariable(32, TEMP_REGISTER_NAME, 0);

            var code = new StringBuilder();
            // Example: for the pair "A,B" with B 4-bit and A 8-bit, the appended code is ", B =
            // R_VarMulReg & 15, R_VarMulReg = R_VarMulReg >> 4, A = R_VarMulReg & 255". The masks
            // are written in decimal.
            foreach (var reg in registers) {
                int bitWidth = symbolBitService.BitWidthOfSymbol(reg);
                int mask = getBitMask(bitWidth);
                code.Append(string.Format(", {0} = {1} & {2}", reg, TEMP_REGISTER_NAME, mask));
                // No shift follows the register whose name equals the last one in the list.
                if (reg != registers.Last()) {
                    code.Append(string.Format(", {0} = {1} >> {2}", TEMP_REGISTER_NAME, TEMP_REGISTER_NAME, bitWidth));
                }
            }
            // The whole left side, from its first to its last token, becomes the temporary name,
            // so the product is assigned to it first.
            Rewriter.Replace(context.var_lhs().Start.TokenIndex, context.var_lhs().Stop.TokenIndex, TEMP_REGISTER_NAME);
            Rewriter.InsertAfter(context.var_op_binary_expr().Stop.TokenIndex, code.ToString());
        }

        /// <summary>
        /// Maps a register width to its low-bit mask. Any width other than 4 or 8 throws
        /// ArgumentException during the tree walk.
        /// </summary>
        int getBitMask(int bitWidth) {
            switch (bitWidth) {
                case 4:
                    return 0xF;
                case 8:
                    return 0xFF;
                default:
                    throw new ArgumentException("bitwidth out of range: 4 | 8 expected.");
            }
        }
    }
}
