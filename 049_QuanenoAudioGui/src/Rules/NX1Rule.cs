/*
 * Keeps a section's NX1 options consistent: which encoding factors are listed and enabled, their
 * text, the chosen factor, bit rate, bandwidth, subband bandwidth and subband bit rate. Each
 * method reads the section's NX1Option, returning at once when there is none, and writes back into
 * the option lists. FactorRule reads the subband bandwidth and sets subband bit rate flags, while
 * BitRateRule and BandwidthRule read the factor it picks, so the subband rules run first and the
 * rate and bandwidth rules run last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.Util;
using Quaneno.Audio.Gui;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Rules
{
	internal class NX1Rule
	{
		public static void FactorRule(Section section, bool isDefaultValue = true)
		{
			if (!section.Options.ContainsKey(ChipFamily.NX1)) return;
			// Captured before the list is edited, so a factor removed below is still seen and
			// replaced at the end.
			var currentFactor = section.NX1Factor.Value;
			var option = (NX1Option)section.Options[ChipFamily.NX1];
			var factors = OptionFactory.GetList<VoiceEncodingFactor>(ChipFamily.NX1, ItemType.NX1Factor);
			var list = new List<VoiceEncodingFactor>(factors);
			// Subband factors are offered only for algorithms in NX1_SUBBAND_ALGORITHM; for any
			// other algorithm the seven SUBBAND entries are dropped.
			if (EncodeFactory.NX1_SUBBAND_ALGORITHM.All(algorithm => algorithm != option.Algorithm.Value)) {
				list.Remove(VoiceEncodingFactor.SUBBAND40);
				list.Remove(VoiceEncodingFactor.SUBBAND32);
				list.Remove(VoiceEncodingFactor.SUBBAND28);
				list.Remove(VoiceEncodingFactor.SUBBAND24);
				list.Remove(VoiceEncodingFactor.SUBBAND16);
				list.Remove(VoiceEncodingFactor.SUBBAND12);
				list.Remove(VoiceEncodingFactor.SUBBAND8);
			}
			// Text shown for these four factors under a subband algorithm; otherwise their
			// standard OptionFactory text is restored.
			var factorTable = new Dictionary<VoiceEncodingFactor, string> {
				{VoiceEncodingFactor.SUBBANDX6, "12"},
				{VoiceEncodingFactor.FACTOR7, "7 M"},
				{VoiceEncodingFactor.SUBBAND20, "6"},
				{VoiceEncodingFactor.SUBBAND4, "1"}
			};
			// Walks the full catalogue rather than the trimmed list, so dropped factors are also
			// removed from the section's options.
			foreach (var item in factors) {
				if (list.Contains(item) && !section.NX1Factor.List.ContainsKey(item))
					section.NX1Factor.List[item] = new BaseOption<VoiceEncodingFactor>(item, true, ChipFamily.NX1);

				if (!list.Contains(item) && section.NX1Factor.List.ContainsKey(item))
					section.NX1Factor.List.Remove(item);

				if (factorTable.ContainsKey(item)) {
					if (EncodeFactory.NX1_SUBBAND_ALGORITHM.Any(algorithm => algorithm == option.Algorithm.Value)) {
						if (list.Contains(item) && section.NX1Factor.List.ContainsKey(item))
							section.NX1Factor.List[item].Text = factorTable[item];
					} else if (list.Contains(item) && section.NX1Factor.List.ContainsKey(item))
						section.NX1Factor.List[item].Text = OptionFactory.GetOptionText(ChipFamily.NX1, item);
				}
			}

			var comparer = (Rule.SupportSubbandFactor(option.SubbandBandwidth.Value));
			// Under a subband algorithm, enabled flags come from what the subband bandwidth
			// supports; otherwise every listed factor is enabled.
			var source = EncodeFactory.NX1_SUBBAND_ALGORITHM.Any(algorithm => algorithm == option.Algorithm.Value) ? comparer : list.ToDictionary(item => item, value => true);

			// Each flag is copied to the subband bit rate mapped to that factor, so both are
			// enabled or disabled together.
			foreach (var factor in source) {
				if (section.NX1Factor.List.ContainsKey(factor.Key))
					section.NX1Factor.List[factor.Key].Enabled = factor.Value;

				// Factors without an entry in NX1SubbandBitRate have no subband bit rate to update.
				if (!Rule.NX1SubbandBitRate.ContainsKey(factor.Key)) continue;
				var bitRate = OptionFactory.GetBitRate(Rule.NX1SubbandBitRate[factor.Key]);
				if (option.SubbandBitRate.List.ContainsKey(bitRate))
					option.SubbandBitRate.List[bitRate].Enabled = factor.Value;
			}

			section.NX1Factor.List.Sort(new Quaneno.Audio.Gui.Core.Comparer<VoiceEncodingFactor>(OptionFactory.GetList<VoiceEncodingFactor>(ChipFamily.NX1, ItemType.NX1Factor)));

			VoiceEncodingFactor defaultFactor;

			// FACTOR5 for WFDash and WFDashSP, FACTOR3 for QIO1 and QIO1SP, otherwise the factor
			// recommended for the algorithm and subband bandwidth.
			switch (option.Algorithm.Value) {
				case VoiceEncodingAlgorithm.WFDash:
				case VoiceEncodingAlgorithm.WFDashSP: {
					defaultFactor = VoiceEncodingFactor.FACTOR5;
					break;
				}
				case VoiceEncodingAlgorithm.QIO1:
				case VoiceEncodingAlgorithm.QIO1SP: {
					defaultFactor = VoiceEncodingFactor.FACTOR3;
					break;
				}
				default: {
					defaultFactor = Rule.GetNX1AlgorithmRecommendFactor(option.Algorithm.Value, option.SubbandBandwidth.Value);
					break;
				}
			}

			// With isDefaultValue set, a listed default that differs wins: QIO1 with current
			// FACTOR5 becomes FACTOR3. With it false, the current factor stays while listed and
			// enabled.
			var canUseCurrentFactor = list.Contains(defaultFactor) && currentFactor != defaultFactor;
			// A current factor removed from the list above is also replaced.
			if ((canUseCurrentFactor && isDefaultValue) || !section.NX1Factor.List.ContainsKey(currentFactor) || !section.NX1Factor.List[currentFactor].Enabled) {
				section.NX1Factor.Value = defaultFactor;
				return;
			}
			section.NX1Factor.Value = currentFactor;
		}
		/// <summary>
		/// Reads the factor, so it must run after FactorRule.
		/// </summary>
		public static void BitRateRule(Section section)
		{
			if (!section.Options.ContainsKey(ChipFamily.NX1)) return;
			var option = (NX1Option)section.Options[ChipFamily.NX1];
			option.BitRate.Value = Rule.GetNX1BitRateValue(option.Algorithm.Value, section.NX1Factor.Value, section.SampleRate);
		}
		public static void BandwidthRule(Section section)
		{
			if (!section.Options.ContainsKey(ChipFamily.NX1)) return;
			var option = (NX1Option)section.Options[ChipFamily.NX1];
			option.Bandwidth.Value = Rule.GetNX1AlgorithmRecommendBandwidth(option.Algorithm.Value, section.NX1Factor.Value, section.SampleRate);
		}
		public static void SubbandBandwidthRule(Section section, bool isDefaultValue = true)
		{
			if (!(section.Options.ContainsKey(ChipFamily.NX1) && section.Options[ChipFamily.NX1] is NX1Option option)) return;
			var bandwidth = option.SubbandBandwidth.Value;
			// The selector is enabled only for subband algorithms; a sample rate of 0 then enables
			// every bandwidth.
			var isEnabled = EncodeFactory.NX1_SUBBAND_ALGORITHM.Any(algorithm => algorithm == option.Algorithm.Value);
			option.SubbandBandwidth.Enabled = isEnabled;
			var list = section.SampleRate == 0 ? OptionFactory.GetList<VoiceEncodingBandwidth>(ItemType.Bandwidth).ToDictionary(item => item, item => true) : Rule.SupportSubbandBandwidth(section.SampleRate);
			foreach (var item in list) {
				if (option.SubbandBandwidth.List.ContainsKey(item.Key))
					option.SubbandBandwidth.List[item.Key].Enabled = item.Value;
			}

			// The recommendation replaces the bandwidth only if it is listed, enabled and
			// different; otherwise the current value stays.
			if (isDefaultValue || (!option.SubbandBandwidth.List.ContainsKey(bandwidth) || !option.SubbandBandwidth.List[bandwidth].Enabled)) {
				var recommand = Rule.GetNX1SubbandRecommendBandwidth(section.SampleRate);
				if (option.SubbandBandwidth.List.ContainsKey(recommand) && option.SubbandBandwidth.List[recommand].Enabled && bandwidth != recommand) {
					option.SubbandBandwidth.Value = recommand;
					return;
				}
				option.SubbandBandwidth.Value = bandwidth;
				return;
			}
			option.SubbandBandwidth.Value = bandwidth;
		}
		public static void SubbandBitRateRule(Section section)
		{
			if (!(section.Options.ContainsKey(ChipFamily.NX1) && section.Options[ChipFamily.NX1] is NX1Option option)) return;
			var isEnabled = EncodeFactory.NX1_SUBBAND_ALGORITHM.Any(algorithm => algorithm == option.Algorithm.Value);
			option.SubbandBitRate.Enabled = isEnabled;
			// Factors without an NX1SubbandBitRate entry leave the subband bit rate unchanged.
			if (Rule.NX1SubbandBitRate.ContainsKey(section.NX1Factor.Value))
				option.SubbandBitRate.Value = OptionFactory.GetBitRate(Rule.NX1SubbandBitRate[section.NX1Factor.Value]);
		}
		/// <summary>
		/// Sets the factor to the first NX1SubbandBitRate entry whose bit rate matches; with no
		/// match the factor is unchanged.
		/// </summary>
		public static void SubbandFactor(Section section, BitRateTypes bitRateType)
		{
			var bitRateValue = OptionFactory.GetBitRateValue(bitRateType);
			foreach (var factor in Rule.NX1SubbandBitRate) {
				if (factor.Value == bitRateValue) {
					section.NX1Factor.Value = factor.Key;
					return;
				}
			}
		}
	}
}
