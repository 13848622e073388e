/*
 * Runs a full build of the voice project into a temporary file behind a modal progress dialog,
 * then passes the resulting bin file to the demo view and, when that tool is registered, to
 * QWriter. CanExecute takes the target window from the command parameter and enables the command
 * only when there are steps and some voice section is used by a step; Execute runs the same check
 * first. The build runs on a background task that starts after the dialog has rendered. That task
 * reports back only through the shared errorMessageShow flag, the cancellation source and
 * dispatcher calls, while ShowDialog blocks Execute until the dialog closes.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.VoiceEncoder.Collection;
using Quaneno.VoiceEncoder.Command;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Core.Collection;
using Quaneno.VoiceEncoder.Factory;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Quaneno.Tools;
using Quaneno.Util;
using System.IO;
using Quaneno.Audio;
using System.ComponentModel;

namespace Quaneno.VoiceEncoder.Command.Gui
{
	internal class Gui_PlayList_DownloadCommand : absMenuItemCommand
	{
		#region property
		/// <summary>
		/// Owner of the progress dialog and of every error box. CanExecute sets it from the command
		/// parameter, and Execute closes it when no voice section is in use.
		/// </summary>
		internal Window Window { get; private set; }
		#endregion

		#region Constructor

		internal Gui_PlayList_DownloadCommand(ViewModel viewModel)
			: base(viewModel, MenuItemType.PlayList_Download)
		{
		}
		#endregion
		#region Method

		public override void Execute(object parameter)
		{
			var tempDirectory = string.Empty;
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;

				// CanExecute also refreshes Window from the parameter, so it has to run before
				// Window is used; the throw goes to the outer catch, which shows the message and
				// clears the cursor.
				if (!CanExecute(parameter))
				{
					throw new Exception();
				}

				// Finds the first voice section that any step of any sentence refers to; both
				// loops stop at the first match.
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
				Mouse.OverrideCursor = null;

				// With no section in use there is nothing to build, so the window is closed
				// instead of showing an error.
				if (guiVoiceSection == null)
				{
					this.Window.Close();
					return;
				}

				var demoExportOption = OptionFactory.GetDemoExportOption(this.ViewModel.VoiceEncoderProject.Info.Chip.Value);

				// The outer finally deletes this directory, which is why the finished bin file is
				// copied somewhere else before it is used.
				tempDirectory = TempFileManager.CreateTempDirectory();

				var fileName = Path.Combine(tempDirectory, $"{demoExportOption.FileName}.{demoExportOption.Extension.ToLower()}");

				// The background task sets this when Build throws; it is read after ShowDialog
				// returns to skip every post-build step.
				bool errorMessageShow = false;
				var demoBodyResult = DemoBody.XmlGenerate(this.ViewModel.VoiceEncoderProject);

				var cancellationTokenSource = new CancellationTokenSource();
				
				var progressBarDialog = new ProgressBarDialog(cancellationTokenSource)
				{
					Title = this.ViewModel.Commands[MenuItemType.PlayList_Download].Title,
					Owner = this.Window,
					Maximum = 100,
					Minimum = 0,
					WindowStartupLocation = WindowStartupLocation.CenterOwner,
					ProgressingText = Core.Factory.OptionFactory.GetOptionText(this.ViewModel.VoiceEncoderProject.Info.Chip.Value, BuildStatusTypes.BuildQc),
					CanClose = true
				};
				var projectProgressHandler = new EventHandler<System.ComponentModel.ProgressChangedEventArgs>(
					(sender, e) => progressBarDialog.ProgressValueChanged(sender, e));
				
				// Warnings are raised from the build thread, so the message box is sent to the
				// window's dispatcher; the wait cursor is cleared while the box is open and
				// restored afterwards.
				var projectWarningHandler = new EventHandler<System.IO.ErrorEventArgs>((sender, e) =>
				{
					this.Window?.Dispatcher?.Invoke(DispatcherPriority.SystemIdle, new System.Action(() =>
					{
						Mouse.OverrideCursor = null;
						MessageBoxFactory.WarningMessageBoxShow(this.Window, e.GetException().Message);
						Mouse.OverrideCursor = Cursors.Wait;
					}));
				});

				this.ViewModel.VoiceEncoderProject.ProgressChanged += projectProgressHandler;
				this.ViewModel.VoiceEncoderProject.WarningMessage += projectWarningHandler;
				// Starting the build only after the dialog has rendered means progress events
				// reach a dialog that is already visible.
				progressBarDialog.ContentRendered += new EventHandler((sender, args) =>
				{
					// The UI thread's culture is captured here and set on the worker thread, so
					// text produced during the build uses the same culture as the UI.
					var currentCulture = Thread.CurrentThread.CurrentCulture;
					new System.Threading.Tasks.Task(() =>
					{
						try
						{
							Thread.CurrentThread.CurrentCulture = currentCulture;
							Thread.CurrentThread.CurrentUICulture = currentCulture;

							this
								.ViewModel
								.VoiceEncoderProject
								.Build(fileName, cancellationTokenSource, true, true);
						}
						catch (Exception e)
						{
							errorMessageShow = true;
							progressBarDialog?
								.Dispatcher?
								.BeginInvoke(DispatcherPriority.Send,
									new System.Action(() =>
									{
										progressBarDialog?.EnforceClose();
										this.Window?.UpdateLayout();
									}));

							// Like the outer catch, this shows the error on the owner of Window
							// when it has one, and without an owner otherwise.
							this.Window?.Dispatcher?.Invoke(new System.Action(() =>
							{
								var windo = this.Window?.Owner;
								if (windo != null)
								{
									MessageBoxFactory.ErrorMessageBoxShow(windo, e.Message);
								}
								else
								{
									MessageBoxFactory.ErrorMessageBoxShow(e.Message);
								}

								Mouse.OverrideCursor = null;
							}), DispatcherPriority.Send);

							cancellationTokenSource?.Cancel();
						}
						finally
						{
							// Runs on success, failure and cancellation, so the ShowDialog call
							// below returns once Build ends.
							progressBarDialog?
								.Dispatcher?
								.Invoke(() =>
								{
									progressBarDialog?.EnforceClose();
								}, DispatcherPriority.Send);
						}
					}, cancellationTokenSource.Token).Start();
				});

				// Detaching both handlers when the dialog closes stops the project from calling
				// into this dialog during later builds.
				progressBarDialog.Closed += new EventHandler((sender, args) =>
				{
					this.ViewModel.VoiceEncoderProject.ProgressChanged -= projectProgressHandler;
					this.ViewModel.VoiceEncoderProject.WarningMessage -= projectWarningHandler;
				});

				progressBarDialog.ShowDialog();
				if (!errorMessageShow)
				{
					Mouse.OverrideCursor = Cursors.Wait;

					// Example: a build file tmp\Name.ext maps to tmp\Name with the bin extension,
					// or to tmp\Name_Pack with that extension when only the packed bin file is
					// produced.
					var fileSavePath = Path.ChangeExtension(fileName, FileType.Bin.GetFileTypeExtension());
					if (Core.Factory.OptionFactory.OnlyPackBinFile(this.ViewModel.VoiceEncoderProject))
					{
						fileSavePath = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + $"_Pack.{FileType.Bin.GetFileTypeExtension()}");
					}

					// The file is copied out of the temporary directory, which the finally block
					// removes, into the system temp folder under a Voice_Encoder_ prefix; an
					// existing copy is overwritten.
					var tempPath = Path.Combine(Path.GetTempPath(), $"Voice_Encoder_{Path.GetFileName(fileSavePath)}");
					
					if (!System.IO.File.Exists(fileSavePath))
					{
						throw new Exception(Core.Factory.MessageFactory.GetMaessage(ErrorCode.E000E));
					}
					try
					{
						System.IO.File.Copy(fileSavePath, tempPath, true);
					}
					catch
					{
						throw new Exception(Core.Factory.MessageFactory.GetMaessage(ErrorCode.E0015, tempPath));
					}
					fileSavePath = tempPath;

					GuiFactory.VerifyHasBinFile(fileSavePath, errorMessageShow);
					this.ViewModel.Demo.UpdateBinFile(fileSavePath, demoBodyResult, false);
					if (ToolInfoManager.TryGetInfo(Quaneno.Tools.ToolId.QWriter, out IToolInfo toolInfo))
					{
						toolInfo.Invoke(new Quaneno.Tools.QWriter.QWriterInvokeParameter(fileSavePath, null));
					}
				}

				Mouse.OverrideCursor = null;
			}
			catch (Exception e)
			{
				var windo = this.Window?.Owner;
				if (windo != null)
				{
					MessageBoxFactory.ErrorMessageBoxShow(windo, e.Message);
				}
				else
				{
					MessageBoxFactory.ErrorMessageBoxShow(e.Message);
				}
				Mouse.OverrideCursor = null;
			}
			finally
			{
				IOUtils.SafeDeleteDirectory(tempDirectory);
			}
		}
		public override bool CanExecute(object parameter)
		{
			try
			{
				if (parameter != null)
				{
					// A non-null parameter that is not a Window sets Window to null, which
					// disables the command.
					this.Window = parameter as Window;
				}
				if (this.Window != null && !this.Window.IsActive)
				{
					this.ClearOldEvent();
				}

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

				// Enabled only with a known window, at least one step across all sentences, and a
				// voice section that some step uses.
				var stepCount = this.ViewModel.VoiceEncoderProject.Sentences.Sum(sentence => sentence.Count);

				return this.SetEnabled(
					null != this.Window &&
					0 != stepCount &&
					null != guiVoiceSection);
			}
			catch
			{
				// Any exception while the project is inspected disables the command instead of
				// propagating.
				return this.SetEnabled(false);
			}
		}
		#endregion
	}
}
