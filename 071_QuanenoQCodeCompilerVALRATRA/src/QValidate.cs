using System;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    /// <summary>
    /// Fluent front of ParameterRules: QValidate.Of(operands).Apply(r => r.OfType(...).Range(...))
    /// checks the operands with the rules in the order they are chained.
    /// </summary>
    internal static class QValidate
    {
        public static Target Of(params Operand[] operands)
        {
            return new Target(operands);
        }

        internal class Target
        {
            private readonly Operand[] operands;

            public Target(Operand[] operands)
            {
                this.operands = operands;
            }

            public IParameterCheckResult Apply(Func<Rule, Rule> build)
            {
                return ParameterRules.Apply(build(new Rule(null)).Current, operands);
            }
        }

        /// <summary>
        /// One step of the rule chain; a rule built from the empty start has no previous rule.
        /// </summary>
        internal class Rule
        {
            public Rule(IParameterCheckRule current)
            {
                Current = current;
            }

            public IParameterCheckRule Current { get; private set; }

            public Rule OfType(params SymbolType[] types)
            {
                return new Rule(Current == null ? ParameterRules.OfType(types) : ParameterRules.OfType(Current, types));
            }

            public Rule ExactOne()
            {
                return new Rule(Current == null ? new ParameterCountCheckRule(1) : ParameterRules.ExactOne(Current));
            }

            public Rule Range(int min, int max, string message = null)
            {
                return new Rule(Current == null ? new ParameterNumberRangeCheckRule(min, max) { Message = message } : ParameterRules.Range(Current, min, max, message));
            }

            public Rule Bitwidth(int bits)
            {
                return new Rule(Current == null ? new ParameterBitwidthCheckRule(bits, bits) : ParameterRules.Bitwidth(Current, bits));
            }

            /// <summary>
            /// Starts an alternative: the rules built by first are one choice, and a following
            /// OfType adds the next choice.
            /// </summary>
            public Rule Or(Func<Rule, Rule> first)
            {
                return new Rule(ParameterRules.Or(first(new Rule(null)).Current));
            }
        }
    }
}
