/*
 * Saves the value and enabled state of a rule option with OptionInitialization and writes them
 * back with OptionCancel. OptionVerify resets a disabled option to the given default and then
 * takes a new snapshot.
 */
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class UndoRuleOption<T> : RuleOption<T>, IUndoOption<T>
    {
        private T _undoValue;
        private bool _undoEnabled;

        public UndoRuleOption(T value, bool enabled, ItemType optionType, RulesTable ruleTable) : base(value, enabled, optionType, ruleTable)
        {
        }

        public void OptionInitialization()
        {
            this._undoValue = this.Value;
            this._undoEnabled = this.Enabled;
        }

        public void OptionCancel()
        {
            // The restore runs through the rule-firing setters, so the rules and Verify apply to
            // it.
            this.Value = _undoValue;
            this.Enabled = this._undoEnabled;
        }

        public void OptionVerify(T defaultValue)
        {
            if (this.Enabled == false)
            {
                this.Value = defaultValue;
            }
            OptionInitialization();
        }
    }
}
