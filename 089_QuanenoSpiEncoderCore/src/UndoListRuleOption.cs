/*
 * Adds an undo snapshot to a list rule option. OptionInitialization saves the current value and
 * enabled state, and OptionCancel writes them back.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class UndoListRuleOption<T> : ListRuleOption<T>, IUndoOption<T>
    {
        private T _undoValue;
        private bool _undoEnabled;

        public UndoListRuleOption(T value, bool enabled, ItemType optionType, RulesTable factory) : base(value, enabled, optionType, factory)
        {
        }

        public UndoListRuleOption(T value, bool enabled, ChipSeries chipSeries, ItemType optionType, RulesTable factory) : base(value, enabled, chipSeries, optionType, factory)
        {
        }

        public void OptionInitialization()
        {
            this._undoValue = this.Value;
            this._undoEnabled = this.Enabled;
        }

        public void OptionCancel()
        {
            // The restore goes through the Value setter, so rules fire and Verify applies. Before
            // any OptionInitialization call, the snapshot holds default(T) and false.
            this.Value = this._undoValue;
            this.Enabled = this._undoEnabled;
        }

        public void OptionVerify(T defaultValue)
        {
            if (this.Enabled == false)
            {
                // A disabled option is reset to the default before the new snapshot is taken, so a
                // later cancel returns to that default.
                this.Value = defaultValue;
            }
            this.OptionInitialization();
        }
    }
}
