/*
 * Removes SUBBAND36 from the factor list, moves a section that had it selected to SUBBANDX6, and
 * re-sorts the list into the family's catalogue order.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Rules
{
	internal class NY2Rule
	{
		public static void FactorRule(Section section, ChipFamily family)
		{
			// Read before the removal so a SUBBAND36 selection can still be mapped.
			var value = section.Factor.Value;
			if (section.Factor.List.ContainsKey(VoiceEncodingFactor.SUBBAND36)) {
				section.Factor.List.Remove(VoiceEncodingFactor.SUBBAND36);
			}
			section.Factor.Value = value == VoiceEncodingFactor.SUBBAND36 ? VoiceEncodingFactor.SUBBANDX6 : value;
			section.Factor.List.Sort(new Quaneno.Audio.Gui.Core.Comparer<VoiceEncodingFactor>(OptionFactory.GetList<VoiceEncodingFactor>(family, ItemType.Factor)));
		}
	}
}
