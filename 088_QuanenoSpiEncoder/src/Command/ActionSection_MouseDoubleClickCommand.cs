/*
 * Handles a double-click on an Action row: the user picks a replacement file for that row, and the
 * replacement is pushed as an undoable action. CanExecute must first receive a two-element array
 * holding the window and the row index. It stores the window once and the index on every call, and
 * Execute calls it again before doing anything. Execute pauses the window's load timer and
 * disables drag-and-drop during the file dialog and any channel remapping, then restores both in
 * finally. When the chosen file's channel labels differ from the current source's, the
 * ChangeActionSectionAction hook is run before the change is pushed.
 */
using Quaneno.Action;
using Quaneno.Action.Core;
using Quaneno.Bin;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Quaneno.SpiEncoder.Command {
    /// <summary>
    /// ActionSectionダブルクリックのCommand
    /// </summary>
    internal class ActionSection_MouseDoubleClickCommand : Abstract_MenuItemCommand {
        /// <summary>
        /// Mainウィンドウ
        /// </summary>
        protected internal Window Window { get; private set; }

        /// <summary>
        /// ActionDataGridの選択項目のIndex
        /// </summary>
        protected internal int ActionIndex { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        internal ActionSection_MouseDoubleClickCommand(Gui.ViewModel viewModel)
            : base(viewModel, MenuItemType.ActionSection_MouseDoubleClick) {
        }

        /// <summary>
        /// 「実行」された時に呼び出されます。
        /// 具体的な実行内容をOverrideしてください。
        /// </summary>
        public override void Execute(object parameter) {
            // The outer catch is empty, so the exception for a failed CanExecute ends the method
            // quietly, while finally still restores the timer, drop and cursor.
            try {
                if (!this.CanExecute(parameter)) {
                    // A bare exception is used only to leave the method through the outer catch
                    // and finally.
                    throw new Exception();
                }

                Mouse.OverrideCursor = Cursors.Wait;
                this.ViewModel.AllowDrop = false;

                // The load timer stays stopped and UI editing is cancelled while the modal dialog
                // is open; finally restarts the timer.
                GuiFactory.LoadTimerStop(this.Window);
                GuiFactory.CancelUiEdit(this.Window);

                InvokerOpenFileDialog invokerOpenFileDialog = Settings.ActionFileDialog;

                // Only one file may be chosen, because the result is read from the single
                // FileName.
                invokerOpenFileDialog.Multiselect = false;

                // A row index beyond the list skips this, leaving the dialog's InitialDirectory as
                // it was.
                if (this.ViewModel.Project.ActionSection.Items.Count > this.ActionIndex) {
                    Action_Section selectItem = this.ViewModel.Project.ActionSection.Items[this.ActionIndex];
                    // An empty or null Path gives an empty string, which Directory.Exists rejects,
                    // so no initial folder is set.
                    string directory = string.IsNullOrEmpty(selectItem.Path) ? string.Empty : Path.GetDirectoryName(selectItem.Path);

                    if (Directory.Exists(directory)) {
                        invokerOpenFileDialog.InitialDirectory = directory;
                    }
                }

                // Cancelling returns early; finally still runs and restores the window state.
                if (invokerOpenFileDialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK) {
                    return;
                }

                // The wait cursor is applied again after the dialog closes, for the file read and
                // the remapping.
                Mouse.OverrideCursor = Cursors.Wait;

                // Errors from here on, such as a failed read, a bad index or a refused remap, are
                // shown in a message box instead of being swallowed.
                try {
                    // The index is not range-checked here; an out-of-range value throws and is
                    // reported by the inner catch.
                    Action_Section item = this.ViewModel.Project.ActionSection.Items[this.ActionIndex];

                    // Every row that shares this row's ActionSource and has a non-empty label is
                    // recorded with its channel index and label. The list feeds both the remap
                    // hook and the pushed action.
                    List<Tuple<Action_Section, int, string>> sections = this.ViewModel.Project.ActionSection.Items
                        .Where(section => item.ActionSource.Equals(section.ActionSource) && !string.IsNullOrEmpty(section.ActionLabel))
                        .Select(section => Tuple.Create(section, section.ActionChannelIndex, section.ActionLabel)).ToList();

                    VioFile vioFile = EncodeFactory.Read(invokerOpenFileDialog.InvokeDialog.FileName);

                    // The labels are compared as a multiset. Each channel in the new file removes
                    // one matching label from a copy of the current labels. Current [A, B] with
                    // new [B, A] stays same. New [A, C] fails at C. New [A] leaves B over. Current
                    // [A, A] with new [A] also leaves one A.
                    bool same = true;
                    List<string> labels = item.ActionSource.ActionChannels.Select(channel => channel.Label).ToList();

                    foreach (IChannel channel in vioFile.Channels) {
                        if (labels.Contains(channel.Label)) {
                            labels.Remove(channel.Label);
                        } else {
                            same = false;
                            break;
                        }
                    }

                    if (labels.Count != 0) {
                        same = false;
                    }

                    // objects stays null when the labels match or no hook is set, and the action
                    // then receives null.
                    object[] objects = null;

                    if (!same && this.ViewModel.Project.ActionSection.ChangeActionSectionAction != null) {
                        // The hook receives the recorded (channel index, label) pairs as Values
                        // and the new file's channels as its argument.
                        this.ViewModel.Project.ActionSection.ChangeActionSectionAction.Values = new object[] { sections.Select(list => Tuple.Create(list.Item2, list.Item3)).ToList() };
                        if (this.ViewModel.Project.ActionSection.ChangeActionSectionAction is ActionChangeAction) {
                            (this.ViewModel.Project.ActionSection.ChangeActionSectionAction as ActionChangeAction).Window = this.Window;
                        }

                        this.ViewModel.Project.ActionSection.ChangeActionSectionAction.Excuse(new object[] { vioFile.Channels });

                        // Only a three-element object array is taken as a usable remap result.
                        objects = this.ViewModel.Project.ActionSection.ChangeActionSectionAction.Result as object[];

                        if (objects == null || objects.Length != 3) {
                            // Without a usable result, the change proceeds only if every recorded
                            // label exists among the new channels. For example, labels X and Y
                            // against a file with only X give matchCount 1 against 2, so the error
                            // naming the file is thrown.
                            int matchCount = sections.Select(section => vioFile.Channels.Any(channel => channel.Label == section.Item3) ? true : false).Count(resultCount => resultCount);

                            if (sections.Count != matchCount) {
                                throw new Exception(MessageFactory.GetMaessage(ErrorCode.E_VALIDATION_ACTION_CHANGECANCEL, invokerOpenFileDialog.InvokeDialog.FileName));
                            }
                        }
                    }

                    // The row object is read by index again, and is passed with the file name, the
                    // remap result and the recorded sections.
                    this.ViewModel.UndoManager.Push(new ActionSection_MouseDoubleClickAction(this.ViewModel, this.ViewModel.Project.ActionSection.Items[this.ActionIndex], invokerOpenFileDialog.InvokeDialog.FileName, objects, sections));
                } catch (Exception exception) {
                    MessageBoxFactory.ErrorMessageBoxShow(exception.Message, MessageBoxButton.OK);
                }
            } catch {
            } finally {
                // The load timer is restarted only when a window is known; drop and cursor are
                // always reset.
                if (this.Window != null) {
                    GuiFactory.LoadTimerStart(this.Window);
                }
                if (this.ViewModel != null) {
                    this.ViewModel.AllowDrop = true;
                }
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// 引数を指定して、コマンドが実行されるかどうかを 判断するメソッドです。
        /// commandValidation = (CanExecuteMethodが指定されていない場合)true/CanExecuteMethodがtrueを返却する場合、true
        /// commandValidation = decisionMethod引数が指定されている場合、decisionMethod.Invoke();その戻り値
        /// </summary>
        /// <param name="parameter">引数</param>
        /// <returns>true = 可能; false = 不可能</returns>
        public override bool CanExecute(object parameter) {
            // Anything other than an object array of exactly two elements, window then index,
            // disables the command.
            object[] parameters = parameter as object[];

            if (parameters == null || parameters.Length != 2) {
                return SetEnabled(false);
            }

            Window window = parameters[0] as Window;

            if (this.Window == null && window == null) {
                return SetEnabled(false);
            }

            // The first non-null window is kept; windows passed in later calls are ignored.
            if (this.Window == null && window != null) {
                this.Window = window;
            }

            // The unbox assumes an int, and there is no catch in this method for a value of
            // another type.
            this.ActionIndex = (int)parameters[1];

            // The command is enabled whenever any Action row exists, whatever the index; range
            // handling is left to Execute.
            return SetEnabled(this.ViewModel.Project.ActionSection.Items.Count != 0 ? true : false);
        }
    }
}
