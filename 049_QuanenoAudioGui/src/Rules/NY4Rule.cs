/*
 * Reverses the NY2 rule: adds SUBBAND36 back to the section's factor list as an enabled option
 * when absent, then re-sorts it into the family's catalogue order.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Rules {
	internal class NY4Rule {
		public static void FactorRule(Section section, ChipFamily family) {
			if (!section.Factor.List.ContainsKey(VoiceEncodingFactor.SUBBAND36))
				section.Factor.List[VoiceEncodingFactor.SUBBAND36] = new BaseOption<VoiceEncodingFactor>(VoiceEncodingFactor.SUBBAND36, true);
			section.Factor.List.Sort(new Quaneno.Audio.Gui.Core.Comparer<VoiceEncodingFactor>(OptionFactory.GetList<VoiceEncodingFactor>(family, ItemType.Factor)));
		}
	}
}
