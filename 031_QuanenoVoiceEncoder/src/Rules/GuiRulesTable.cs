/*
 * Maps each option kind to the one rule object that runs when that option's value changes. Every
 * rule is built once here around the same ViewModel and reused for all later changes.
 */
using System.Collections.Generic;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Core.Rules;

namespace Quaneno.VoiceEncoder.Rules
{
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
					ItemType.ICBody,
					new Rule_ICBodyChange(viewModel)
				},
				{
					ItemType.Factor,
					new Rule_FactorChange(viewModel)
				},
				{
					ItemType.NY6Factor,
					new Rule_NY6FactorChange(viewModel)
				},
				{
					ItemType.NY7Factor,
					new Rule_NY7FactorChange(viewModel)
				},
				{
					ItemType.NX1Factor,
					new Rule_NX1FactorChange(viewModel)
				},
				{
					ItemType.Bandwidth,
					new Rule_BandwidthChange(viewModel)
				},
				{
					ItemType.FrameSize,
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

		/// <summary>
		/// A kind with no entry gets a new NullRule on each call instead of an exception, so
		/// callers can look up any ItemType. A caller that casts the result to a concrete rule type
		/// gets null for these kinds.
		/// </summary>
		internal IRule GetOnValueChangeRule(ItemType item)
		{
			if (!RuleTable_OnValueChange.ContainsKey(item))
			{
				NullRule nullRule = new NullRule();
				return nullRule;
			}
			return RuleTable_OnValueChange[item];
		}
	}
}
