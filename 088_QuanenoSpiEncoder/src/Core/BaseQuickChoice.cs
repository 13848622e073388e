/*
 * Holds the alignment and padding list options for one GUI choice, both built against the
 * project's chip and a shared rules table. ChangeRuleTable re-points both at a view model's chip
 * and rules table, and Dispose drops both references.
 */
using Quaneno.Core;
using System;
using Quaneno.SpiEncoder.Rules;

namespace Quaneno.SpiEncoder.Core
{
	/// <summary>
	/// BaseQuickChoice
	/// </summary>
	public class BaseQuickChoice : IDisposable
	{
		private bool isDisposed;

		public GuiListOption<AlignmentTypes> Alignment { get; private set; }

		public GuiListOption<PaddingTypes> Padding { get; private set; }

		public BaseQuickChoice(SpiEncoderProject project, AlignmentTypes defaultAlignment, ItemType alignmentOptionType, ItemType paddingOptionType, GuiRulesTable ruleTable)
		{
			Alignment = new GuiListOption<AlignmentTypes>(defaultAlignment, true, project.Info.Chip.Value, alignmentOptionType, ruleTable, true);
			// Padding always starts at no padding; only the alignment default comes from the caller.
			Padding = new GuiListOption<PaddingTypes>(PaddingTypes.Padding0, true, project.Info.Chip.Value, paddingOptionType, ruleTable, true);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected void Dispose(bool diposing)
		{
			// Clears the references only on the first call with disposing true, and marks the
			// object disposed either way, so repeat calls do nothing.
			if (!isDisposed)
			{
				if (diposing)
				{
					Alignment = null;
					Padding = null;
				}
			}
			isDisposed = true;
		}

		/// <summary>
		/// Alignment and Padding are null after Dispose, so this must run before disposal.
		/// </summary>
		internal void ChangeRuleTable(Gui.ViewModel viewModel)
		{
			Alignment.ChangeRuleTable(viewModel.Project.Info.Chip.Value, viewModel.RulesTable);
			Padding.ChangeRuleTable(viewModel.Project.Info.Chip.Value, viewModel.RulesTable);
		}
	}
}
