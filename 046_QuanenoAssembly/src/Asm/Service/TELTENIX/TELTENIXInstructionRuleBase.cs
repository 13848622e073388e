/*
 * Base for TELTENIX instruction rules, giving them a mnemonic test and a way to read a literal
 * immediate operand.
 */
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.TELTENIX.Expressions;
using Quaneno.Assembly.Chips;
using System;

namespace Quaneno.Assembly.Asm.Service.TELTENIX {
    abstract class TELTENIXInstructionRuleBase {
        public abstract void Execute(ISrcLoc srcLoc, ITelteNixInstruction instruction, IExpression[] expressions);

        /// <summary>
        /// Returns null unless there is exactly one operand, that operand is an immediate, and its
        /// inner expression is a plain number. A symbol or computed immediate yields null.
        /// </summary>
        protected NumberExpression GetImmediate(IExpression[] expressions) {
            if (expressions.Length != 1)
                return null;

            if (!(expressions[0] is ImmediateAddressingExpression immexpr))
                return null;

            if (!(immexpr.Expr is NumberExpression number))
                return null;

            return number;
        }

        protected bool InstructionIs(ITelteNixInstruction instruction, string name) {
            // The mnemonic match ignores case, so "LDA" and "lda" are treated alike.
            return instruction.Mnemonic.Equals(name, StringComparison.OrdinalIgnoreCase);
        }
    }

}
