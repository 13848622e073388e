/*
 * Base for the option-change rules. A caller fills Value with the new setting and ExValue with the
 * previous one, then calls Excuse, which each subclass implements against the shared ViewModel.
 * The shared QioSignal helper brings the channel-mode list in line with the current chip series,
 * so any rule that changes what the chip supports can call it after its own updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Gui.Core;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Core.Factory;
using Quaneno.VoiceEncoder.Core.Rules;
using ChModeTypes = Quaneno.VoiceEncoder.Core.ChModeTypes;
using ItemType = Quaneno.VoiceEncoder.Core.ItemType;

namespace Quaneno.VoiceEncoder.Rules
{
	internal abstract class AbstractGuiRule<T> : IRule
	{
		protected ViewModel ViewModel { get; private set; }

		public GuiOption<T> Option { get; set; }

		public T ExValue { get; set; }

		public T Value { get; set; }

		protected AbstractGuiRule(ViewModel viewModel)
		{
			ViewModel = viewModel;
		}

		public abstract void Excuse();

		protected void QioSignal()
		{
			if (ViewModel.VoiceSectionViewModel.SentenceColumn.ContainsKey(ColumnType.Mark))
			{
				// The order of this list is the order used for sorting below. Every ChModeTypes
				// value is checked against it: supported values that are missing are added, and
				// present values that are unsupported are removed.
				ChModeTypes[] list = OptionFactory.GetList<ChModeTypes>(ViewModel.VoiceEncoderProject.Info.Chip.Value, ItemType.QioSignal);
				List<ChModeTypes> supports = new List<ChModeTypes>(list);
				foreach (ChModeTypes value in Enum.GetValues(typeof(ChModeTypes)).OfType<ChModeTypes>())
				{
					if (supports.Contains(value) && !ViewModel.QioSignal.List.ContainsKey(value))
					{
						ViewModel.QioSignal.List[value] = new Core.BaseOption<ChModeTypes>(value, enabled: true, ViewModel.VoiceEncoderProject.Info.Chip.Value);
					}
					if (!supports.Contains(value) && ViewModel.QioSignal.List.ContainsKey(value))
					{
						ViewModel.QioSignal.List.Remove(value);
					}
				}
				ViewModel.QioSignal.List.Sort(new Core.Comparer<ChModeTypes>(list));
				if (!ViewModel.QioSignal.List.ContainsKey(ViewModel.QioSignal.Value))
				{
					// StopRule is raised around the reset so that assigning ChMode0 does not
					// fire the channel-mode rule again.
					ViewModel.QioSignal.StopRule = true;
					ViewModel.QioSignal.Value = ChModeTypes.ChMode0;
					ViewModel.QioSignal.StopRule = false;
				}
			}
		}
	}
}
