/*
 * Resolves display items to option fields. Get looks up the field in the option map and, when the
 * rule map has a rule for that item, returns the rule's converted field instead. Contains checks
 * only the option map.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Html.Core.OptionReader
{
    internal class OptionGetter : IOptionGetter
    {
        private readonly IOptionMap _optionMap;
        private readonly IRuleMap _ruleMap;

        public OptionGetter(IOptionMap optionMap, IRuleMap ruleMap)
        {
            _optionMap = optionMap;
            _ruleMap = ruleMap;
        }

        public IList<IOptionField> Get(IList<DP> displayItem)
        {
            return displayItem.Select(dp => Get(dp)).ToList();
        }

        public IOptionField Get(DP dp)
        {
            IOptionField field = _optionMap.GetValue(dp);

            if (_ruleMap.ContainsKey(dp))
            {
                field = _ruleMap[dp].Convert(field);
            }
            return field;
        }

        public bool Contains(DP displayItem)
        {
            return _optionMap.ContainsKey(displayItem);
        }
    }

}
