/*
 * Brings the project and the option lists in line with what a newly chosen chip series supports,
 * with Value holding the new series. The run stops playback, swaps the series functions and
 * family, drops voice sections whose files the new series rejects, and rebinds the SPI encoder
 * command. It then rebuilds the optimizer list, the NY4_FR2k8 factor entry and the channel-mode
 * state. A current selection that falls out of its list is reset with StopRule raised, so the
 * reset does not trigger further rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Gui.Core;
using Quaneno.Core;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Factory;
using ChipSeries = Quaneno.VoiceEncoder.Core.ChipSeries;
using ItemType = Quaneno.VoiceEncoder.Core.ItemType;
using MenuItemType = Quaneno.VoiceEncoder.Core.MenuItemType;
using Section = Quaneno.Audio.Gui.Core.Section;

namespace Quaneno.VoiceEncoder.Rules
{
	internal class Rule_ICBodyChange : AbstractGuiRule<ChipSeries>
	{
		public Rule_ICBodyChange(ViewModel viewModel)
			: base(viewModel)
		{
		}

		public override void Excuse()
		{
			ViewModel.Player?.Stop();
			ViewModel.Functions = OptionFactory.GetFunction(ViewModel.VoiceEncoderProject.Info.Chip.Value);
			ViewModel.VoiceSectionViewModel.Project.Info.Chip.Value = OptionFactory.GetChipFamily(ViewModel.VoiceEncoderProject.Info.Chip.Value);
			List<Section> deleteList = new List<Section>();
			// Each section's file is checked against the new series. A check that throws marks the
			// section for removal and shows the exception message, so there is one message box per
			// rejected section. Removal waits until after the loop because it changes the
			// collection being enumerated.
			foreach (Section section in ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items)
			{
				try
				{
					Core.Factory.EncodeFactory.IsSupportFile(section.Path.Value, Value);
				}
				catch (Exception ex)
				{
					deleteList.Add(section);
					MessageBoxFactory.ErrorMessageBoxShow(ex.Message);
				}
			}
			deleteList.Sort();
			deleteList.Reverse();
			foreach (Section section2 in deleteList)
			{
				ViewModel.VoiceSectionViewModel.Project.RemoveVoiceSection(section2.Index);
			}
			ViewModel.Commands[MenuItemType.SPIEncoder].Command = CommandFactory.GetSPIEncoderCommand(ViewModel.VoiceEncoderProject.Info.Chip.Value, ViewModel);
			if (ViewModel.VoiceSectionViewModel.SentenceColumn.ContainsKey(ColumnType.Optimizer))
			{
				// The optimizer list is rebuilt from the series' supported list only when the
				// Optimizer column is shown.
				List<NoiseFilterEqOptimizerType> supports = new List<NoiseFilterEqOptimizerType>(Core.Factory.OptionFactory.GetList<NoiseFilterEqOptimizerType>(ViewModel.VoiceEncoderProject.Info.Chip.Value, ItemType.Optimizer));
				// These four optimizer types are kept only for NX1; every other series has them
				// removed from the supported list.
				if (ViewModel.VoiceEncoderProject.Info.Chip.Value != ChipSeries.NX1)
				{
					supports.Remove(NoiseFilterEqOptimizerType.CEIGEN_7500_ED);
					supports.Remove(NoiseFilterEqOptimizerType.CEIGEN_8000_ED);
					supports.Remove(NoiseFilterEqOptimizerType.CEIGEN_GAIN_2000_ED);
					supports.Remove(NoiseFilterEqOptimizerType.CEIGEN_GAIN_3300_ED);
				}
				// For each optimizer type, a supported type that is absent is added and a present
				// type that is unsupported is removed. Any supported entry, including one just
				// added, gets its text refreshed for the new series.
				foreach (NoiseFilterEqOptimizerType value in Enum.GetValues(typeof(NoiseFilterEqOptimizerType)).OfType<NoiseFilterEqOptimizerType>())
				{
					if (supports.Contains(value) && !ViewModel.Optimizer.List.ContainsKey(value))
					{
						ViewModel.Optimizer.List[value] = new Core.BaseOption<NoiseFilterEqOptimizerType>(value, enabled: true, ViewModel.VoiceEncoderProject.Info.Chip.Value);
					}
					if (!supports.Contains(value) && ViewModel.Optimizer.List.ContainsKey(value))
					{
						ViewModel.Optimizer.List.Remove(value);
					}
					if (supports.Contains(value) && ViewModel.Optimizer.List.ContainsKey(value))
					{
						ViewModel.Optimizer.List[value].Text = OptionFactory.GetOptionText(ViewModel.VoiceEncoderProject.Info.Chip.Value, value);
					}
				}
				ViewModel.Optimizer.List.Sort(new Core.Comparer<NoiseFilterEqOptimizerType>(Core.Factory.OptionFactory.GetList<NoiseFilterEqOptimizerType>(ViewModel.VoiceEncoderProject.Info.Chip.Value, ItemType.Optimizer)));
				// If the selected optimizer was removed, the selection falls back to
				// CEIGEN_4000_ED without firing the optimizer rule.
				if (!ViewModel.Optimizer.List.ContainsKey(ViewModel.Optimizer.Value))
				{
					ViewModel.Optimizer.StopRule = true;
					ViewModel.Optimizer.Value = NoiseFilterEqOptimizerType.CEIGEN_4000_ED;
					ViewModel.Optimizer.StopRule = false;
				}
			}
			// With series Unknow the NY4_FR2k8 factor is withdrawn; with any other series it is
			// put back if missing.
			if (Value == ChipSeries.Unknow)
			{
				if (ViewModel.Factor.List.ContainsKey(VoiceEncodingFactor.NY4_FR2k8))
				{
					ViewModel.Factor.List.Remove(VoiceEncodingFactor.NY4_FR2k8);
				}
				if (ViewModel.Factor.Value == VoiceEncodingFactor.NY4_FR2k8)
				{
					// Each section's own factor is recorded before the global factor is reset to
					// NY4_FR1k2. Any section whose factor changed during that reset is set back,
					// so only the global selection moves.
					Dictionary<Section, VoiceEncodingFactor> eOPs = ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.ToDictionary((Section section) => section, (Section section) => section.Factor.Value);
					ViewModel.Factor.StopRule = true;
					ViewModel.Factor.Value = VoiceEncodingFactor.NY4_FR1k2;
					ViewModel.Factor.StopRule = false;
					foreach (KeyValuePair<Section, VoiceEncodingFactor> item in from list in eOPs
						where list.Key.Factor.Value != list.Value
						select list)
					{
						item.Key.Factor.Value = item.Value;
					}
				}
			}
			else if (!ViewModel.Factor.List.ContainsKey(VoiceEncodingFactor.NY4_FR2k8))
			{
				ViewModel.Factor.List[VoiceEncodingFactor.NY4_FR2k8] = new Core.BaseOption<VoiceEncodingFactor>(VoiceEncodingFactor.NY4_FR2k8, true);
			}
			// Entries are reordered to follow the new series' factor list.
			ViewModel.Factor.List.Sort(new Core.Comparer<VoiceEncodingFactor>(Core.Factory.OptionFactory.GetList<VoiceEncodingFactor>(ViewModel.VoiceEncoderProject.Info.Chip.Value, ItemType.Factor)));
			// On NX1, channel mode is enabled only for the algorithms in
			// NX1_SUPPORT_QIO_ALGORITHM; all other series keep it enabled.
			ViewModel.QioSignal.Enabled = Value != ChipSeries.NX1 || Core.Factory.EncodeFactory.NX1_SUPPORT_QIO_ALGORITHM.Any((VoiceEncodingAlgorithm algorithm) => algorithm == ViewModel.Algorithm.Value);
			// Rebuilds the channel-mode list for the new series through the shared base-class
			// helper.
			QioSignal();
		}
	}
}
