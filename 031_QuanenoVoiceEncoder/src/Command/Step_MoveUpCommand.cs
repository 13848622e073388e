/*
 * Moves the selected steps of the sentence shown in the window's step grid up by one position.
 * CanExecute finds the grid, its Sentence and the selected indices, stores them in properties and
 * drops the steps that cannot move. Execute runs that check again, calls ModifyStep once for each
 * remaining index and scrolls the grid.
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
	public class Step_MoveUpCommand : absMenuItemCommand
	{
		#region Member Fields

		#endregion

		#region Property
		internal StepDataGrid StepDataGrid { get; private set; }

		internal Window Window { get; private set; }

		internal Sentence Sentence { get; private set; }

		/// <summary>
		/// Indices of the selected steps to move, in ascending order, without the block already at
		/// the top.
		/// </summary>
		internal List<int> ActionIndex { get; private set; }

		/// <summary>
		/// Row to scroll to after the move: one above the topmost selected step, or that step
		/// itself when it is at index 0.
		/// </summary>
		internal int SelectedIndex { get; private set; }

		#endregion

		#region Constructor

		internal Step_MoveUpCommand(ViewModel viewModel)
			: base(viewModel, MenuItemType.MoveUpStep)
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

				foreach (var prevStepsIndex in this.ActionIndex)
				{
					var updateStepsIndex = prevStepsIndex - 1;
					this.ViewModel.VoiceEncoderProject.ModifyStep(this.Sentence.Index, updateStepsIndex, this.Sentence[prevStepsIndex]);
				}

				if (this.ActionIndex.Count > 0)
				{
					this.StepDataGrid.ScrollIntoView(this.Sentence[this.SelectedIndex]);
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

				// Any element inside a window can be the parameter; with no element, the window
				// from the previous call is reused.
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

				this.ActionIndex = this.StepDataGrid.SelectedItems
					.Cast<Step>()
					.Where((item) => item.SentenceIndex != -1)
					.Select((item) => item.SentenceIndex)
					.ToList();

				// Ascending order moves the top step first, so the slot each later step moves into
				// has already been handled.
				this.ActionIndex.Sort();

				if (this.ActionIndex.Count == 0)
				{
					return this.SetEnabled(false);
				}

				this.SelectedIndex = this.ActionIndex[0];
				if (this.SelectedIndex - 1 >= 0)
				{
					this.SelectedIndex--;
				}

				// Example: selection {0,1,3} gives [0,1,3]; 0 and 1 are already at the top and are
				// removed, leaving [3], so only step 3 moves to 2.
				if (ActionIndex[0] == 0)
				{
					for (int i = 0; i < this.Sentence.Count; i++)
					{
						if (this.ActionIndex.Count == 0 || this.ActionIndex[0] != i)
						{
							break;
						}

						this.ActionIndex.RemoveAt(0);
					}
				}

				return this.SetEnabled(this.Sentence.Count > 0 &&
								this.StepDataGrid.SelectedItems.Count > 0 &&
								this.ActionIndex.Count > 0);
			}
			catch
			{
				return this.SetEnabled(false);
			}
		}
		#endregion
	}
}
