/*
 * Replaces the identifier FD with a fixed level in output-state statements and in port mask
 * arrays. A single flag chosen at construction decides the level: "1" when toHigh is set, "0"
 * otherwise. The match is case-insensitive, and numbers and other identifiers are left as they
 * are.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using Quaneno.QCode.Syntax.Transform.details;
using System;

namespace Quaneno.QCode.Syntax.Transform.details {
    class OutputStateRemoveFdTransform : SyntaxTransformRule {

        /// <summary>
        /// When true, FD becomes "1"; when false, it becomes "0".
        /// </summary>
        bool toHigh;

        public OutputStateRemoveFdTransform(bool toHigh)
            : base() {
            this.toHigh = toHigh;
        }

        public override void EnterOutput_state_section([NotNull] QCodeParser.Output_state_sectionContext context) {
            // Only the state values of each statement are checked; the rest of the statement is
            // not touched.
            foreach (var stmt in context.output_state_stmt()) {
                modifyState(stmt);
            }
        }

        public override void EnterPort_mask_array([NotNull] QCodeParser.Port_mask_arrayContext context) {
            // Each element of the mask array is checked on its own, so a mask such as [1, FD, 0]
            // becomes [1, 1, 0] when toHigh is set.
            foreach (var elem in context.id_num()) {
                modifyPortMask(elem);
            }
        }

        void modifyState(QCodeParser.Output_state_stmtContext context) {
            foreach (var value in context.output_state_value()) {
                // Only values written as an identifier can match. Numeric values have no ID node
                // and are skipped.
                if (value.ID() != null && value.ID().GetText().Equals("FD", StringComparison.OrdinalIgnoreCase)) {
                    string s = toHigh ? "1" : "0";
                    Rewriter.Replace(value.ID().Symbol, s);
                }
            }
        }

        void modifyPortMask(QCodeParser.Id_numContext ctx) {
            if (ctx.ID() != null && ctx.ID().GetText().Equals("FD", StringComparison.OrdinalIgnoreCase)) {
                Rewriter.Replace(ctx.ID().Symbol, toHigh ? "1" : "0");
            }
        }
    }
}
