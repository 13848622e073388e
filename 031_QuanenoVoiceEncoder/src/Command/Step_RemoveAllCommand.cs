/*
 * Removes every step of the sentence shown in the window's step grid, not only the selected ones.
 * CanExecute finds the grid and its Sentence and collects the indices of all of its steps. Execute
 * runs that check again and then removes the steps one at a time through the project.
 */
using Quaneno.VoiceEncoder.Collection;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Factory;
using Quaneno.VoiceEncoder.Gui;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.VoiceEncoder.Command
{
	public class Step_RemoveAllCommand : absMenuItemCommand
	{
		#region Member Fields

		#endregion

		#region Property
		internal StepDataGrid StepDataGrid { get; private set; }

		internal Window Window { get; private set; }

		internal List<int> ActionIndex { get; private set; }

		internal Sentence Sentence { get; private set; }

		#endregion

		#region Constructor

		internal Step_RemoveAllCommand(ViewModel viewModel)
			: base(viewModel, MenuItemType.RemoveAllStep)
		{
		}
		#endregion
		#region Method

		public override void Execute(object parameter)
		{
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;

				if (!CanExecute(parameter))
				{
					throw new Exception();
				}

				GuiFactory.CancelUiEdit(Window);

				// Going from the highest index down means a removal can only shift items at
				// indices that have already been handled.
				foreach (var index in this.ActionIndex)
				{
					ViewModel.VoiceEncoderProject.RemoveStep(Sentence[index]);
				}

				Mouse.OverrideCursor = null;
			}
			catch
			{
				Mouse.OverrideCursor = null;
			}
		}
		public override bool CanExecute(object parameter)
		{
			try
			{
				var dependencyObject = parameter as DependencyObject;
				if (dependencyObject == null &&
					Window == null)
				{
					return this.SetEnabled(false);
				}

				if (dependencyObject != null)
				{
					this.Window = Window.GetWindow(dependencyObject);
				}

				if (Window != null &&
					!Window.IsActive)
				{
					this.ClearOldEvent();
				}

				this.StepDataGrid = DependencyFactory.GetFirstChildOfTypes<StepDataGrid>(Window);
				if (this.StepDataGrid == null)
				{
					return this.SetEnabled(false);
				}

				this.Sentence = this.StepDataGrid.ItemsSource as Sentence;
				if (this.Sentence == null)
				{
					return this.SetEnabled(false);
				}

				// Built from ItemsSource, so every step whose SentenceIndex is not -1 is included,
				// whatever the selection.
				this.ActionIndex = this.StepDataGrid.ItemsSource
					.Cast<Step>()
					.Where((item) => item.SentenceIndex != -1)
					.Select((item) => item.SentenceIndex)
					.ToList();

				this.ActionIndex.Sort();
				this.ActionIndex.Reverse();

				// Enabled only while something is selected and the sentence has at least one
				// indexed step.
				return this.SetEnabled(this.StepDataGrid.SelectedItems.Count != 0 && this.ActionIndex.Count != 0);
			}
			catch
			{
				return this.SetEnabled(false);
			}
		}
		#endregion
	}
}
