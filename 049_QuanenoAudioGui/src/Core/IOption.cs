/*
 * Contract for option objects that can be switched to another RulesTable.
 */
using Quaneno.Audio.Gui.Rules;

namespace Quaneno.Audio.Gui.Core
{
    public interface IOption
    {
        void ChangeRuleTable(RulesTable ruleTable);
    }
}
