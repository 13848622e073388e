/*
 * Rebuilds a window's key bindings when its DataContext becomes a ViewModel. Each command that has
 * both a gesture and a command is bound, the window's load timer starts, and an NY2Option project
 * gets handlers for its ModeSwitch and InternalFeedback switches. Any other new value stops the
 * load timer. Parameters that are not a window/arguments tuple are ignored.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Quaneno.Bin.Core.Options;
using Quaneno.Gui.Wpf;
using Quaneno.QTone.Gui;
using Quaneno.QTone.Core;
using Quaneno.Util;

namespace Quaneno.QTone.Command
{
	/// <summary>
	/// Window에 DataContextChanged 이벤트핸들러의 기능을 구현합니다.
	/// </summary>
	internal class DataContextChangedCommand : ICommands
	{
		public override void Execute( object parameter )
		{
			var args = parameter as Tuple<Window, DependencyPropertyChangedEventArgs>;
			if( args != null )
			{
				var viewModel = args.Item2.NewValue as ViewModel;
				if( viewModel != null )
				{
					// Clearing first keeps the old view model's gestures from staying bound next
					// to the new ones.
					args.Item1.InputBindings.Clear();

					foreach( var Command in viewModel.Commands )
					{
						if( Command.Value.InputGesture != null && Command.Value.Command != null )
						{
						    // Save receives the window and the project as an array, the same shape
						    // ClosingCommand passes to SaveCommand; every other command receives
						    // the window alone.
						    args.Item1.InputBindings.Add( new KeyBinding( Command.Value.Command, (KeyGesture)Command.Value.InputGesture ) { CommandParameter = Command.Key == MenuItemType.Save ? new object[] { args.Item1, viewModel.QToneProject } : args.Item1 } );
						}
					}

				    ( args.Item1 as IWindow )?.LoadTimerStart();

					var option = viewModel.QToneProject.Option as NY2Option;
					if( option != null )
					{
						option.ModeSwitch.PropertyChanged += ( sender, eventArgs ) =>
						                                                                              {
						                                                                                  // Only a change of the Value property runs the
						                                                                                  // ModeSwitch command; other property changes on the
						                                                                                  // switch are ignored.
						                                                                                  if( eventArgs.PropertyName == "Value" ) viewModel.Commands[MenuItemType.ModeSwitch].Command.Execute( args.Item2 );
						                                                                              };

					    RunInternalFeedbackSet( viewModel, option );
					}
				}
				else
				{
				    ( args.Item1 as IWindow )?.LoadTimerStop();
				}
			}
		}

		/// <summary>
		/// Virtual so a subclass can replace it. On each InternalFeedback change only the first
		/// enabled Sentence column is retitled: "Int. FB" while Off, otherwise its key's
		/// description.
		/// </summary>
		protected virtual void RunInternalFeedbackSet( ViewModel viewModel, NY2Option option )
		{
			option.InternalFeedback.PropertyChanged += ( sender, eventArgs ) =>
			{
				if( viewModel.SentenceColumn.ContainsKey( PinType.Sentence ) )
				{
					foreach( var sentenceColumn in viewModel.SentenceColumn[PinType.Sentence] )
					{
						if( sentenceColumn.Value.BindingEnabledTarget )
						{
							viewModel.SentenceColumn[PinType.Sentence][sentenceColumn.Key].Title = option.InternalFeedback.Value == SwitchType.Off ? "Int. FB" : EnumEx.GetDescription( sentenceColumn.Key );
							break;
						}
					}
				}
			};
		}
	}
}
