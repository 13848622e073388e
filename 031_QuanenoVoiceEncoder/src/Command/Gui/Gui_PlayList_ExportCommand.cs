/*
 * Opens the export form for the current project as a modal dialog owned by the window passed as
 * the command parameter. CanExecute records that window and enables the command only when it
 * exists, at least one step exists and some step uses a voice section; Execute repeats that check
 * first.
 */
using Quaneno.Audio.Core;
using Quaneno.VoiceEncoder.Collection;
using Quaneno.VoiceEncoder.Command;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Factory;
using Quaneno.VoiceEncoder.Gui;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.VoiceEncoder.Command.Gui
{
	internal class Gui_PlayList_ExportCommand : absMenuItemCommand
	{
		#region property
		internal Window Window { get; private set; }
		#endregion

		#region Constructor

		internal Gui_PlayList_ExportCommand(ViewModel viewModel)
			: base(viewModel, MenuItemType.PlayList_Export)
		{
		}
		#endregion
		#region Method

		public override void Execute(object parameter)
		{
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;

				// A failed check throws into the catch, which only resets the cursor, so the user
				// sees nothing.
				if (!CanExecute(parameter))
				{
					throw new Exception();
				}

				var exportForm = new ExportForm()
				{
					DataContext = this.ViewModel,
					Owner = this.Window
				};
				// The cursor is reset before ShowDialog because that call blocks until the form
				// closes.
				Mouse.OverrideCursor = null;

				exportForm.ShowDialog();
			}
			catch (Exception)
			{
				Mouse.OverrideCursor = null;
			}
		}
		public override bool CanExecute(object parameter)
		{
			try
			{
				if (parameter != null)
				{
					this.Window = parameter as Window;
				}
				if (this.Window != null && !this.Window.IsActive)
				{
					this.ClearOldEvent();
				}

				// Stops at the first voice section that any step in any sentence refers to.
				IGuiVoiceSection guiVoiceSection = null;
				foreach (var section in this.ViewModel.VoiceEncoderProject.VoiceSection)
				{
					var isExisted = false;
					foreach (var sentence in this.ViewModel.VoiceEncoderProject.Sentences)
					{
						if (sentence.Any((step) => section.Equals(step.Section.Value.Itme)))
						{
							guiVoiceSection = section;
							isExisted = true;
						}

						if (isExisted)
						{
							break;
						}
					}

					if (isExisted)
					{
						break;
					}
				}

				var stepCount = this.ViewModel.VoiceEncoderProject.Sentences.Sum(sentence => sentence.Count);

				return this.SetEnabled(
					null != this.Window &&
					0 != stepCount &&
					null != guiVoiceSection);
			}
			catch
			{
				return this.SetEnabled(false);
			}
		}
		#endregion
	}
}
