/*
 * Opens the QUICKIO tool for the voice section under the grid's current cell. After the tool
 * exits, any different existing file it returned becomes the section's new path. CanExecute finds
 * the VoiceDataGridPanel inside the Window passed as the parameter and caches it for all later
 * calls. Execute therefore depends on CanExecute having succeeded at least once first.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;
using Quaneno.Tools;
using Quaneno.Tools.QuickIO;
using Quaneno.Util;

namespace Quaneno.QTone.Command {
    internal class QuickioCommand : ICommands {
        protected VoiceDataGridPanel DataGrid { get; private set; }
        public override void Execute(object parameter) {
            try {
                if (ToolInfoManager.TryGetInfo(ToolId.QUICKIO, out var toolInfo)) {
                    // Versions below 2.70 are refused with E0006, which names the tool and the
                    // minimum version.
                    if (toolInfo.Version.CompareTo(2, 70) < 0) {
                        MessageBoxFactory.MessageBoxShow(ErrorCode.E0006, 
                                                         ToolId.QUICKIO.GetDescription(), "2.70");
                        return;
                    }
                    // With no current column the cell item is ignored and the tool starts without
                    // a file.
                    var voiceSection = DataGrid.CurrentCell.Column != null ? DataGrid.CurrentCell.Item as NY2VoiceSection : null;
                    if (string.IsNullOrEmpty(voiceSection?.Path.Value) || !File.Exists(voiceSection.Path.Value)) {
                        // If there is no section, the path is empty or the file is not on disk,
                        // the tool opens empty and nothing is written back.
                        toolInfo.Invoke(new QuickIOInvokeParameter(string.Empty, Thread.CurrentThread.CurrentCulture));
                    } else {
                        var newFilePath = string.Empty;
                        var invoke = new QuickIOInvokeParameter(voiceSection.Path.Value, Thread.CurrentThread.CurrentCulture);
                        // The tool reports its result through ReturnFile, and WaitForExit blocks
                        // until it closes, so newFilePath is read only after the tool has ended.
                        invoke.ReturnFile += (sender, file) => newFilePath = file.FilePath;
                        toolInfo.Invoke(invoke);
                        toolInfo.WaitForExit();
                        // The path is replaced only when a non-empty, existing file different from
                        // the current one came back.
                        if (!string.IsNullOrEmpty(newFilePath) && 
                            File.Exists(newFilePath) && 
                            newFilePath != voiceSection.Path.Value) {
                            voiceSection.Path.Value = newFilePath;
                        }
                    }
                } else {
                    MessageBoxFactory.MessageBoxShow(ErrorCode.E0014);
                }
            } catch {
                MessageBoxFactory.MessageBoxShow(ErrorCode.E0015);
            }
        }

        public override bool CanExecute(object parameter) {
            // Once the panel is cached it is never looked up again, and the command stays enabled
            // from then on.
            if (DataGrid == null) {
                DataGrid = parameter is Window window ? DependencyFactory.GetFirstChildOfTypes<VoiceDataGridPanel>(window) : null;
                return DataGrid != null;
            }
            return true;
        }
    }
}
