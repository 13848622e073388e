/*
 * Validates the requested size and fill byte, then writes a new user-defined file filled with that
 * byte. The dialog window is then replaced by its owner, and the user-defined add command loads
 * the new file on a background task while a progress dialog stays open. The window is captured
 * through CanExecute(object) and cleared when Execute finishes.
 */
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Windows;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// グループ: Guiメニューのアイテムのコマンド
    /// アイテム: ユーザー設定ファイルの新規作成と検証(_E)
    /// </summary>
    internal class Gui_UserDefinedSectionNew_VerifyCommand : Abstract_Window_MenuItemCommand
    {
        public Gui_UserDefinedSectionNew_VerifyCommand(ViewModel viewModel) : base(viewModel, MenuItemType.UserDefinedSection_New_Verify, true)
        {
        }

        protected override void Execute()
        {
            if (this.ViewModel == null || this.Window == null)
            {
                return;
            }
            {
                // Moves keyboard focus to the first button, so any input that still has focus
                // loses it before Length and DefaultValue are read below.
                var focusable = DependencyFactory.GetFirstChildOfTypes<Button>(this.Window);

                if (focusable != null)
                {
                    Keyboard.Focus(focusable);
                }
            }

            if ( StringUtils.TryParseInteger(this.ViewModel.UserDefinedFileGenerateViewModel.Length.Value, out int generationLength, 1024))
            {
                // The length must lie in 1..0x100_0000 (16,777,216 bytes, shown to the user as
                // "16M").
                if ( generationLength < 1 || generationLength > 0x100_0000)
                {
                    MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.SPI_ENCODER_40, "1", "16M" );
                    return;
                }
            }
            else
            {
                MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.SPI_ENCODER_42);
                return;
            }
            if (StringUtils.TryParseInteger(this.ViewModel.UserDefinedFileGenerateViewModel.DefaultValue.Value, out int defaultValue, 1024))
            {
                // The fill value must fit in one byte.
                if (defaultValue < 0 || defaultValue > 255)
                {
                    MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.SPI_ENCODER_41, "0", "255");
                    return;
                }
            }
            else
            {
                MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.SPI_ENCODER_43);
                return;
            }

            InvokeSaveFileDialog saveFileDialog = Settings.UserDefinedSaveFileDialog;
            if (saveFileDialog.Invoke(Settings.GetWpf32Window) != DialogResult.OK)
            {
                return;
            }

            // If the chosen path has protected access rules and the user is not an administrator,
            // an error is reported and nothing is written.
            if (SystemInfo.AreAccessRulesProtected(saveFileDialog.InvokeDialog.FileName) && !SystemInfo.IsUserAdministrator)
            {
                MessageBoxFactory.MessageBoxShow(ErrorCode.SPI_ENCODER_10, saveFileDialog.InvokeDialog.FileName);
                return;
            }

            this.ViewModel.UserDefinedFileGenerateViewModel.OptionVerify("");

            byte[] buffer65536 = Enumerable.Repeat<byte>((byte)defaultValue, 65536).ToArray<byte>();
            using (var outputStream = new FileStream(saveFileDialog.InvokeDialog.FileName, FileMode.Create))
            {
                // Rounds up to whole 64 KiB chunks. For example, 150000 gives 150000/65536 = 2
                // with a remainder of 18928, so the count is 3.
                int count = generationLength / 65536;
                count += (generationLength % 65536) == 0 ? 0 : 1;
                for (int t = count, x = 0; x < t; x++)
                {
                    // Every chunk is full except the last one when there is a remainder. For
                    // 150000 the writes are 65536, 65536 and 18928 bytes; for 131072 they are two
                    // full chunks.
                    outputStream.Write(buffer65536, 0, x == t - 1 && (generationLength % 65536) != 0 ? generationLength % 65536 : 65536);
                }
            }
            Window window = this.Window.Owner;
            var menuItem = ViewModel.Commands[MenuItemType.UserDefinedSection_Add];
            var command = menuItem.Command as UserDefinedSection_AddCommand;
            if (window != null)
            {
                // The dialog is closed and the command switches to its owner, so the add command's
                // check runs against the owner. If there is no owner, the dialog stays open and is
                // passed instead.
                this.Window.Close();
                this.Window = window;
            }
            if (command != null && command.CanExecute(this.Window))
            {
                var cancelTokenSource = new CancellationTokenSource();
                ProgressBarDialog progressWindow = new ProgressBarDialog(cancelTokenSource)
                {
                    Title = menuItem.Title,
                    Owner = window,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ProgressingText = menuItem.ToolBarToolTip,
                    CanClose = true
                };
                var progressHandler = new OnceProgressHandler(
                    new RelayProgressHandler((progress, state) => progressWindow.Dispatcher?.Invoke(
                        () => progressWindow.ProgressValueChanged(this, new System.ComponentModel.ProgressChangedEventArgs(progress, state))))
                );
                var messageList = new List<SpiEncoderMessage>();
                // The task runs on another thread, so the UI thread's culture is captured here and
                // reapplied inside the task.
                var saveCurrentCulture = Thread.CurrentThread.CurrentCulture;
                var notifyTask = new Task(() =>
                    {
                        Thread.CurrentThread.CurrentCulture = saveCurrentCulture;
                        Thread.CurrentThread.CurrentUICulture = saveCurrentCulture;
                        try
                        {
                            // The add command reports progress in the 0–99 slice and fills
                            // messageList. The finally block always reports 100, even if the add
                            // throws.
                            command.AddUserDefined(new string[]{saveFileDialog.InvokeDialog.FileName}, -1, new RangeProgressHandler(progressHandler, 0, 99), cancelTokenSource, window, messageList);
                        }
                        finally
                        {
                            progressHandler.ProgressChange(100);
                        }
                        // When cancellation was requested, the task ends with the SPI_ENCODER_82
                        // message and skips EnforceClose. Otherwise it closes the progress dialog
                        // through that dialog's dispatcher.
                        if (cancelTokenSource.Token.IsCancellationRequested)
                        {
                            throw new Exception(MessageFactory.GetMaessage(ErrorCode.SPI_ENCODER_82));
                        }
                        progressWindow.Dispatcher?.Invoke(() => progressWindow?.EnforceClose());
                    },
                    cancelTokenSource.Token
                );
                // The task is started only after the modal dialog has rendered, so the dialog
                // already exists to receive progress and the close call. ShowDialog blocks until
                // the dialog closes.
                progressWindow.ContentRendered += (sender, args) => notifyTask.Start();
                progressWindow?.ShowDialog();
                // Messages collected by the add command are shown only after the progress dialog
                // has closed.
                if (messageList.Count > 0)
                {
                    var messageWindow = new NormalMessageWindow
                    {
                        Title = "SPI_Encoder",
                        Icon = window.Icon,
                        ItemsSource = messageList,
                        Owner = window,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    };
                    messageWindow.ShowDialog();
                }
            }
            // Drops the captured window, so CanExecute() stays false until a new parameter
            // supplies one.
            this.Window = null;
        }

        protected override bool CanExecute()
        {
            if ( this.Window != null )
            {
                int? count = this.ViewModel?.Project?.UserDefinedSection.Items.Count;
                int? max = this.ViewModel?.Project?.UserDefinedSection.Max;
                // Adding is allowed only below the section's maximum. A null project makes the
                // comparison false.
                return count < max;
            }
            return false;
        }

        public override bool CanExecute(object parameter)
        {
            if (parameter != null)
            {
                // Captures the window from the command parameter. A null parameter keeps the
                // window captured earlier.
                this.Window = parameter.GetWindow();
            }
            return base.CanExecute(parameter);
        }
    }
}
