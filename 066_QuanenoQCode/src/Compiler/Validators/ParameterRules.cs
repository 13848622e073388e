using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.Validators
{
    /// <summary>
    /// Builds chains of parameter check rules and applies them to operands. Each builder returns
    /// the rule it made, so a call can be wrapped in the next one: OfType starts a chain, and
    /// Range, Count, Bitwidth and the like are chained after the rule given to them. OfType given
    /// an OR rule joins its alternatives instead, so
    /// Bitwidth(OfType(Or(Range(OfType(NUMBER), 0, 127)), REGISTER), 8) accepts a number of
    /// 0 to 127 or an 8-bit register.
    /// </summary>
    static class ParameterRules
    {
        public static IParameterCheckRule OfType(params SymbolType[] types)
        {
            return new ParameterTypeCheckRule(types);
        }

        public static IParameterCheckRule OfType(this IParameterCheckRule prev, params SymbolType[] types)
        {
            var rule = new ParameterTypeCheckRule(types);
            var or = prev as ParameterOrCheckRule;
            if (or != null)
            {
                or.Add(rule);
                rule.Prev = or;
                return rule;
            }
            return Chain(prev, rule);
        }

        /// <summary>
        /// Starts an OR rule whose first alternative is the chain the given rule belongs to.
        /// </summary>
        public static IParameterCheckRule Or(this IParameterCheckRule rule)
        {
            var head = Head(rule);
            var or = new ParameterOrCheckRule();
            or.Add(head);
            head.Prev = or;
            return or;
        }

        public static IParameterCheckRule ExactOne(this IParameterCheckRule prev)
        {
            return Chain(prev, new ParameterCountCheckRule(1));
        }

        public static IParameterCheckRule Count(this IParameterCheckRule prev, int count)
        {
            return Chain(prev, new ParameterCountCheckRule(count));
        }

        public static IParameterCheckRule Range(this IParameterCheckRule prev, int min, int max, string message = null)
        {
            return Chain(prev, new ParameterNumberRangeCheckRule(min, max) { Message = message });
        }

        public static IParameterCheckRule Min(this IParameterCheckRule prev, int min)
        {
            return Chain(prev, new ParameterNumberRangeCheckRule(min, int.MaxValue));
        }

        public static IParameterCheckRule Max(this IParameterCheckRule prev, int max)
        {
            return Chain(prev, new ParameterNumberRangeCheckRule(int.MinValue, max));
        }

        public static IParameterCheckRule Values(this IParameterCheckRule prev, IEnumerable<int> values, string message = "")
        {
            return Chain(prev, new ParameterNumberValuesCheckRule(values) { Message = message });
        }

        /// <summary>
        /// The operands together must be exactly this many bits wide.
        /// </summary>
        public static IParameterCheckRule Bitwidth(this IParameterCheckRule prev, int bits)
        {
            return Chain(prev, new ParameterBitwidthCheckRule(bits, bits));
        }

        /// <summary>
        /// The operands together may be at most this many bits wide.
        /// </summary>
        public static IParameterCheckRule BitsMax(this IParameterCheckRule prev, int bits)
        {
            return Chain(prev, new ParameterBitwidthCheckRule(int.MinValue, bits));
        }

        public static IParameterCheckRule IsChannel(IEnumerable<int> availableChannels, string message = "")
        {
            return new ParameterChannelCheckRule(availableChannels) { Message = message };
        }

        /// <summary>
        /// A thread is given by its number: 0 for the path (FG), 1 and 2 for the two backgrounds.
        /// </summary>
        public static IParameterCheckRule IsThread()
        {
            return OfType(SymbolType.NUMBER).Values(new[] { 0, 1, 2 }, "0 | 1 | 2");
        }

        /// <summary>
        /// Checks the operands against the whole chain the rule belongs to, from its head; the
        /// first rule that fails gives the result. Null operands (optional ones not given) are left
        /// out, and with none left the check passes.
        /// </summary>
        public static IParameterCheckResult Apply(this IParameterCheckRule rule, params Operand[] parameters)
        {
            return Apply(rule, (IEnumerable<Operand>)parameters);
        }

        public static IParameterCheckResult Apply(this IParameterCheckRule rule, IEnumerable<Operand> parameters)
        {
            var ops = (parameters ?? Enumerable.Empty<Operand>()).Where(o => o != null).ToArray();
            if (ops.Length == 0)
            {
                return new ParameterCheckResult();
            }
            for (var r = Head(rule); r != null; r = r.Next)
            {
                var result = r.Check(ops);
                if (!result.Ok)
                {
                    return result;
                }
            }
            return new ParameterCheckResult();
        }

        private static IParameterCheckRule Chain(IParameterCheckRule prev, IParameterCheckRule rule)
        {
            prev.Next = rule;
            rule.Prev = prev;
            return rule;
        }

        private static IParameterCheckRule Head(IParameterCheckRule rule)
        {
            while (rule.Prev != null)
            {
                rule = rule.Prev;
            }
            return rule;
        }
    }
}
