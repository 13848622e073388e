using System.Collections.Generic;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Core.Rules;

namespace Quaneno.VoiceEncoder.Rules
{
	/// <summary>
	/// This maps each option type to the rule that runs when that option's value changes.
	/// </summary>
	public class GuiRulesTable
	{
		protected Dictionary<ItemType, IRule> RuleTable_OnValueChange { get; }

		protected ViewModel ViewModel { get; }

		internal GuiRulesTable(ViewModel viewModel)
		{
			ViewModel = viewModel;
			RuleTable_OnValueChange = new Dictionary<ItemType, IRule>
			{
				{
					ItemType.ChipSeries,
					new Rule_ICBodyChange(viewModel)
				},
				{
					ItemType.VoiceEncodingFactor,
					new Rule_FactorChange(viewModel)
				},
				{
					ItemType.NY6VoiceEncodingFactor,
					new Rule_NY6FactorChange(viewModel)
				},
				{
					ItemType.NY7VoiceEncodingFactor,
					new Rule_NY7FactorChange(viewModel)
				},
				{
					ItemType.NX1VoiceEncodingFactor,
					new Rule_NX1FactorChange(viewModel)
				},
				{
					ItemType.VoiceEncodingBandwidth,
					new Rule_BandwidthChange(viewModel)
				},
				{
					ItemType.NY4VoiceFrameSize,
					new Rule_FrameSizeChange(viewModel)
				},
				{
					ItemType.Algorithm,
					new Rule_AlgorithmChange(viewModel)
				},
				{
					ItemType.NoiseFilter,
					new Rule_NoiseFilterChange(viewModel)
				},
				{
					ItemType.Optimizer,
					new Rule_OptimizerChange(viewModel)
				},
				{
					ItemType.QioSignal,
					new Rule_QioSignalChange(viewModel)
				},
				{
					ItemType.Loop,
					new Rule_LoopChange(viewModel)
				},
				{
					ItemType.Mark,
					new Rule_MarkChange(viewModel)
				}
			};
		}

		internal IRule GetOnValueChangeRule(ItemType item)
		{
			// Unmapped items get a fresh NullRule instead of null, so callers can invoke the
			// result without a null check. The chip handler's "as" cast still yields null for it.
			if (!RuleTable_OnValueChange.ContainsKey(item))
			{
				NullRule nullRule = new NullRule();
				return nullRule;
			}
			return RuleTable_OnValueChange[item];
		}
	}
}
