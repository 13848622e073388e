/*
 * Maps each GUI item type to the rule object that runs when that item's value changes. The
 * constructor builds every rule once and passes all of them the same view model.
 * GetOnValueChangeRule returns the mapped rule, or a new NullRule for an item with no entry.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Rules
{
    /// <summary>
    /// Built with a view model and queried by item type. The rule objects are created once and
    /// reused for every lookup of the same item.
    /// </summary>
    public class GuiRulesTable
    {
        /// <summary>
        /// Holds one rule instance per item type. Note that FactorVALRATRA is mapped to
        /// Rule_NY7FactorChange.
        /// </summary>
        protected Dictionary<ItemType, IRule> RuleTable_OnValueChange { get; }
        protected Gui.ViewModel ViewModel { get; }

        /// <summary>
        /// Every rule receives the same view model as this table, so each rule reads and writes the
        /// same GUI state.
        /// </summary>
        internal GuiRulesTable(Gui.ViewModel viewModel)
        {
            this.ViewModel = viewModel;

            this.RuleTable_OnValueChange = new Dictionary<ItemType, IRule>()
            {
                [ItemType.Factor] = new Rule_FactorChange(viewModel),
                [ItemType.FactorNY6] = new Rule_NY6FactorChange(viewModel),
                [ItemType.FactorVALRATRA] = new Rule_NY7FactorChange(viewModel),
                [ItemType.FactorNX1] = new Rule_NX1FactorChange(viewModel),

                [ItemType.Algorithm] = new Rule_AlgorithmChange(viewModel),
                [ItemType.Bandwidth] = new Rule_BandwidthChange(viewModel),
                [ItemType.PlayLoop] = new Rule_PlayLoopChange(viewModel),
                [ItemType.QIONumber] = new Rule_QIONumberChange(viewModel),
                [ItemType.NoiseFilter] = new Rule_NoiseFilterChange(viewModel),
                [ItemType.Optimizer] = new Rule_OptimizerChange(viewModel),

                [ItemType.VoiceSectionAlignment] = new Rule_VoiceSection_AlignmentChange(viewModel),
                [ItemType.MidiSectionAlignment] = new Rule_MidiSection_AlignmentChange(viewModel),
                [ItemType.ActionSectionAlignment] = new Rule_ActionSection_AlignmentChange(viewModel),
                [ItemType.LEDStripSectionAlignment] = new Rule_LEDStripSection_AlignmentChange(viewModel),
                [ItemType.CyberonVoiceRecognitionSectionAlignment] = new Rule_CyberonVoiceRecognitionSection_AlignmentChange(viewModel),
                [ItemType.UserDefinedSectionAlignment] = new Rule_UserDefinedSection_AlignmentChange(viewModel),

                [ItemType.VoiceSectionPadding] = new Rule_VoiceSection_PaddingChange(viewModel),
                [ItemType.MidiSectionPadding] = new Rule_MidiSection_PaddingChange(viewModel),
                [ItemType.ActionSectionPadding] = new Rule_ActionSection_PaddingChange(viewModel),
                [ItemType.LEDStripSectionPadding] = new Rule_LEDStripSection_PaddingChange(viewModel),
                [ItemType.CyberonVoiceRecognitionSectionPadding] = new Rule_CyberonVoiceRecognitionSection_PaddingChange(viewModel),
                [ItemType.UserDefinedSectionPadding] = new Rule_UserDefinedSection_PaddingChange(viewModel),

                [ItemType.Mark] = new Rule_MarkChange(viewModel),
                [ItemType.Format] = new Rule_FormatChange(viewModel),
                [ItemType.FileColorOrder] = new Rule_FileColorOrderChange(viewModel),
            };
        }

        /// <summary>
        /// Never returns null. An unmapped item gets a NullRule, so a caller can always run the
        /// result without checking it.
        /// </summary>
        internal IRule GetOnValueChangeRule(ItemType item)
        {
            // A new NullRule is built on each miss rather than cached, so two misses return two
            // distinct objects.
            if (!this.RuleTable_OnValueChange.ContainsKey(item))
            {
                IRule rule = new NullRule();
                return rule;
            }

            return this.RuleTable_OnValueChange[item];
        }
    }
}
