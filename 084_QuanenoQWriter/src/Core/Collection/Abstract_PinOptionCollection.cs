/*
 * Base for per-pin option collections: each option is read from a single IOption and paired with a
 * rule from the dictionary given to the constructor, with no title set.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;

namespace Quaneno.QWriter.Core.Collection
{
    internal abstract class Abstract_PinOptionCollection : Abstract_GlobalOptionCollection
    {
        private readonly IOption _option;
        private readonly Dictionary<OptionItem, IRule> _rules;

        protected Abstract_PinOptionCollection(IOption option, Dictionary<OptionItem, IRule> rules) : base()
        {
            _option = option;
            _rules = rules;
        }

        protected PinOptionResult<T> GeneratePinOptionResult<T>(OptionItem option)
        {
            // A failed lookup passes a null value, and an option missing from the rules gets a
            // null rule.
            var result = _option.TryGetOption<T>(option, out var opt);
            return new PinOptionResult<T>(
                result ? opt : null,
                option,
                _rules.ContainsKey(option) ? _rules[option] : null
            );
        }
    }
}
