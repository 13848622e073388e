/*
 * Edits, saves and loads a curve of (sample, level) nodes over the current selection, together
 * with a non-linear type. Both are kept in undoable options. Iinitialization arms an editing
 * session for a selection. Cancel reverts the session and Verify commits it as an undoable action;
 * each does so once per Iinitialization. Save, SaveAs and Open move the curve to and from files
 * with samples stored relative to the first node, and LoadFile rescales a loaded curve onto the
 * span of the curve already held. The nested commands route window actions into these methods,
 * taking the Window as their parameter.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.QFile;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;

namespace Quaneno.Quick_IO.Gui
{
    public class NonLinearViewModel
    {
        protected ViewModel ViewModel { get; }
        /// <summary>
        /// Set by Iinitialization and cleared by Cancel and Verify, which return early while it is
        /// false, so a second Cancel or Verify for the same session does nothing.
        /// </summary>
        protected bool IsIinitialization { get; private set; }

        /// <summary>
        /// The first and last nodes are treated as the ends of the edited span: Save, LoadFile and
        /// Iinitialization all read index 0 and Count - 1.
        /// </summary>
        public UndoBaseOption<ObservableCollection<TelrevanNode>> CoordinateCollection { get; }
        public UndoBaseOption<NonLinearType> NonLinearType { get; }
        public string FilePath { get; private set; }

        internal NonLinearViewModel(ViewModel viewModel)
        {
            ViewModel = viewModel;
            // Defaults to Cut and a two-node curve from sample 0 to sample 100, both at level 100.
            NonLinearType = new UndoBaseOption<NonLinearType>(Quaneno.Core.NonLinearType.Cut, true);
            CoordinateCollection = new UndoBaseOption<ObservableCollection<TelrevanNode>>(new ObservableCollection<TelrevanNode>
            {
                new TelrevanNode(0, 100),
                new TelrevanNode(100, 100)
            }, true);
        }

        internal void Cancel()
        {
            if (!IsIinitialization)
                return;

            NonLinearType.Cancel();
            CoordinateCollection.Cancel();
            IsIinitialization = false;
        }

        internal void Verify()
        {
            if (!IsIinitialization)
                return;

            NonLinearType.Verify();
            CoordinateCollection.Verify();

            // Only an action whose Execute returns true is pushed, so a failed action leaves no
            // undo entry.
            NonLinearAction action = new NonLinearAction(ViewModel);
            if (action.Execute())
                ViewModel.UndoManager.Push(action);

            // Cleared whether or not the action succeeded.
            IsIinitialization = false;
        }

        /// <summary>
        /// Replaces the whole curve with two nodes at the selection's start and end, dropping any
        /// middle nodes. Levels are read from the turning points of the first selected sync, so at
        /// least one sync must be selected.
        /// </summary>
        internal void Flat()
        {
            CoordinateCollection.Value = new ObservableCollection<TelrevanNode>
            {
                new TelrevanNode(ViewModel.Selected.StartAddress, AlgorithmUtil.GetData(ViewModel.TelrevanFile.Syncs[ViewModel.SelectSyncIndexs.Value[0]].DataTurningPoints, ViewModel.Selected.StartAddress, true)),
                new TelrevanNode(ViewModel.Selected.EndAddress, AlgorithmUtil.GetData(ViewModel.TelrevanFile.Syncs[ViewModel.SelectSyncIndexs.Value[0]].DataTurningPoints, ViewModel.Selected.EndAddress, true))
            };
        }

        internal void Save(Window window, double width, double height)
        {
            // An existing file is overwritten in place. With no path yet, or a deleted file, this
            // falls through to the SaveAs dialog.
            if (File.Exists(FilePath))
            {
                // Samples are written relative to the first node and Level is cast to byte. For
                // example, nodes at samples 500, 600 and 800 are stored as 0, 100 and 300.
                using (GphFileWriter writer = new GphFileWriter(new FileStream(FilePath, FileMode.Create, FileAccess.ReadWrite), CoordinateCollection.Value.Select(collection => new GphNode { Level = (byte)collection.Level, Sample = collection.Sample - CoordinateCollection.Value[0].Sample }).ToList()))
                {
                    // Size and type are set inside the block, before the writer is disposed at its
                    // end.
                    writer.FileInfo.Width = width;
                    writer.FileInfo.Height = height;
                    writer.FileInfo.NonLinearType = NonLinearType.Value;
                }
            }
            else
                SaveAs(window, width, height);
        }

        internal void SaveAs(Window window, double width, double height)
        {
            DialogResult? result;
            InvokeSaveFileDialog dialog = Settings.NonLinearSaveFileDialog;

            string directory, filePath, fileName;

            // When a file was saved or opened before, its folder and name seed the dialog, but
            // only if that folder still exists.
            if (!string.IsNullOrEmpty(FilePath))
            {
                directory = Path.GetDirectoryName(FilePath);
                fileName = Path.GetFileName(FilePath);
                if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
                {
                    dialog.InitialDirectory = directory;
                    dialog.FileName = fileName;
                }
            }

            result = null;

            // Dispatcher.Invoke blocks until the dialog returns, so result is set before it is
            // checked below.
            window.Dispatcher.Invoke(DispatcherPriority.SystemIdle, new System.Action(() => { result = dialog.Invoke(new Wpf32Window(window)); }));

            if (result != DialogResult.OK)
                return;

            filePath = dialog.InvokeDialog.FileName;
            directory = Path.GetDirectoryName(filePath);
            // A chosen name with no directory part aborts without writing anything.
            if (string.IsNullOrEmpty(directory))
                return;

            string extension = Path.GetExtension(filePath);

            // Asterisks are stripped from each pattern and the comparison ignores case. If nothing
            // matches, the extension is replaced with the first pattern's. For example, with
            // "*.ext" listed first, "curve.txt" becomes "curve.ext".
            if (!Settings.NonLinearFileExtensions.Any(cutExtension => Regex.Replace(cutExtension, @"[*]*", string.Empty).ToLower() == extension.ToLower()))
                filePath = Path.ChangeExtension(filePath, Regex.Replace(Settings.NonLinearFileExtensions[0], @"[*]*", string.Empty));

            using (GphFileWriter writer = new GphFileWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite), CoordinateCollection.Value.Select(collection => new GphNode { Level = (byte)collection.Level, Sample = collection.Sample - CoordinateCollection.Value[0].Sample }).ToList()))
            {
                writer.FileInfo.Width = width;
                writer.FileInfo.Height = height;
                writer.FileInfo.NonLinearType = NonLinearType.Value;
            }

            // Updated only after the write, so later Save calls overwrite this file.
            FilePath = filePath;
        }

        internal void Open(Window window, double width, double height)
        {
            DialogResult? result;
            InvokeOpenFileDialog dialog = Settings.NonLinearOpenFileDialog;

            if (!string.IsNullOrEmpty(FilePath))
            {
                string directory = Path.GetDirectoryName(FilePath);
                string fileName = Path.GetFileName(FilePath);
                if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
                {
                    dialog.InitialDirectory = directory;
                    dialog.FileName = fileName;
                }
            }

            result = null;

            window.Dispatcher.Invoke(DispatcherPriority.SystemIdle, new System.Action(() => { result = dialog.Invoke(new Wpf32Window(window)); }));

            // A cancelled dialog or a missing file leaves the curve and type unchanged.
            if (result != DialogResult.OK || !File.Exists(dialog.InvokeDialog.FileName))
                return;

            try
            {
                // A format fault from the current reader ends the attempt silently. Any other
                // exception retries with the past-format reader, which does not supply the type,
                // and failures there are ignored too.
                using (GphFileReader reader = new GphFileReader(dialog.InvokeDialog.FileName))
                    LoadFile(reader.Nodes, reader.FileInfo);
            }
            catch (FaultException<FileFormatErrorCode> ex)
            {
                // do nothing.
            }
            catch
            {
                try
                {
                    using (GphFilePastReader reader = new GphFilePastReader(dialog.InvokeDialog.FileName))
                        LoadFile(reader.Nodes, reader.FileInfo, false);
                }
                catch
                {
                    // do nothing.

                }
            }
        }

        /// <summary>
        /// head is the current first sample, time1 the current span length and time2 the loaded
        /// span length. Loaded samples are treated as offsets from head.
        /// </summary>
        private void LoadFile(IList<GphNode> nodes, GphFileInfo fileInfo, bool isNewFormat = true)
        {
            if (isNewFormat)
                NonLinearType.Value = fileInfo.NonLinearType;

            long head = CoordinateCollection.Value[0].Sample;
            long time1 = Math.Abs(CoordinateCollection.Value[CoordinateCollection.Value.Count - 1].Sample - head);
            long time2 = Math.Abs(nodes[0].Sample - nodes[nodes.Count - 1].Sample);

            // Equal spans need no scaling: each node is only shifted by head.
            if (time1 == time2)
            {
                ObservableCollection<TelrevanNode> coordinates = new ObservableCollection<TelrevanNode>();

                foreach (GphNode node in nodes)
                    coordinates.Add(new TelrevanNode(node.Sample + head, (int)node.Level));

                CoordinateCollection.Value = coordinates;
            }
            else
            {
                // Loaded samples are stretched by the ratio of spans. With a current span of 200
                // and a file span of 100 the ratio is 2, so a file sample of 30 lands at head + 60
                // (rounded away from zero).
                double time = (double)time1 / time2;

                ObservableCollection<TelrevanNode> coordinates = new ObservableCollection<TelrevanNode>();

                foreach (GphNode node in nodes)
                {
                    long sample = Convert.ToInt64(Math.Round(node.Sample * time, MidpointRounding.AwayFromZero)) + head;

                    // A node is dropped when rounding puts it on a sample already taken, or when
                    // it falls outside the current start and end.
                    if (coordinates.All(list => list.Sample != sample) && sample >= CoordinateCollection.Value[0].Sample && sample <= CoordinateCollection.Value[CoordinateCollection.Value.Count - 1].Sample)
                        coordinates.Add(new TelrevanNode(sample, (int)node.Level));
                }

                // If the kept nodes do not reach the span ends, end nodes are added that copy the
                // nearest kept level, so the curve still starts and ends at the selection bounds.
                if (coordinates[0].Sample != CoordinateCollection.Value[0].Sample)
                    coordinates.Insert(0, new TelrevanNode(CoordinateCollection.Value[0].Sample, coordinates[0].Level));

                if (coordinates[coordinates.Count - 1].Sample != CoordinateCollection.Value[CoordinateCollection.Value.Count - 1].Sample)
                    coordinates.Add(new TelrevanNode(CoordinateCollection.Value[CoordinateCollection.Value.Count - 1].Sample, coordinates[coordinates.Count - 1].Level));

                CoordinateCollection.Value = coordinates;
            }
        }

        /// <summary>
        /// Marks a session as open and reverts both options. The current curve is kept only when
        /// its ends already match the selection; otherwise it is reset to a flat two-node curve
        /// taken from the first selected sync.
        /// </summary>
        internal void Iinitialization(Selected selected)
        {
            IsIinitialization = true;
            NonLinearType.Cancel();
            CoordinateCollection.Cancel();

            if (CoordinateCollection.Value.Count < 2 || CoordinateCollection.Value[0].Sample != selected.StartAddress || CoordinateCollection.Value[CoordinateCollection.Value.Count - 1].Sample != selected.EndAddress)
                CoordinateCollection.Value = new ObservableCollection<TelrevanNode>
                {
                    new TelrevanNode(selected.StartAddress, AlgorithmUtil.GetData(ViewModel.TelrevanFile.Syncs[ViewModel.SelectSyncIndexs.Value[0]].DataTurningPoints, ViewModel.Selected.StartAddress, true)),
                    new TelrevanNode(selected.EndAddress, AlgorithmUtil.GetData(ViewModel.TelrevanFile.Syncs[ViewModel.SelectSyncIndexs.Value[0]].DataTurningPoints, ViewModel.Selected.EndAddress, true))
                };
        }

        /// <summary>
        /// Each getter returns a new command instance on every access.
        /// </summary>
        public ICommand CancelCommand => new NonLinearCancelCommand(this);
        public ICommand VerifyCommand => new NonLinearVerifyCommand(this);
        public ICommand FlatCommand => new NonLinearFlatCommand(this);
        public ICommand SaveCommand => new NonLinearSaveCommand(this);
        public ICommand SaveAsCommand => new NonLinearSaveAsCommand(this);
        public ICommand OpenCommand => new NonLinearOpenCommand(this);

        /// <summary>
        /// Loads a dropped curve file into the owning view model after a yes/no confirmation. The
        /// Window used for message boxes is captured by CanExecute.
        /// </summary>
        internal class NonLinearOnDropCommand : ICommands
        {
            protected NonLinearViewModel NonLinearViewModel { get; }
            protected Window Window { get; private set; }
            protected string FilePath { get; }

            internal NonLinearOnDropCommand(string filePath, ViewModel viewModel)
            {
                NonLinearViewModel = viewModel.NonLinearViewModel;
                FilePath = filePath;
            }

            public override void Execute(object parameter)
            {
                // CanExecute runs first and stores Window, so the confirmation only appears when
                // the parameter is a Window.
                if (!CanExecute(parameter) || MessageFactory.MessageBoxShow(ErrorCode.I0007, Window, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    return;

                // The previous cursor is restored in finally on every path. The earlier restores
                // make message boxes appear with a normal cursor.
                System.Windows.Input.Cursor cursor = Mouse.OverrideCursor;
                try
                {

                    Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                    if (!File.Exists(FilePath))
                    {
                        Mouse.OverrideCursor = cursor;
                        MessageFactory.MessageBoxShow(ErrorCode.E0000, Window, MessageBoxButton.OK, FilePath);
                        return;
                    }

                    // Same two-stage read as Open: a format fault stops silently, other errors
                    // retry with the past-format reader.
                    try
                    {
                        using (GphFileReader reader = new GphFileReader(FilePath))
                            NonLinearViewModel.LoadFile(reader.Nodes, reader.FileInfo);
                    }
                    catch (FaultException<FileFormatErrorCode> ex)
                    {
                        // do nothing.
                    }
                    catch
                    {
                        try
                        {
                            using (GphFilePastReader reader = new GphFilePastReader(FilePath))
                                NonLinearViewModel.LoadFile(reader.Nodes, reader.FileInfo, false);
                        }
                        catch (OutOfMemoryException ex)
                        {
                            // Only out-of-memory from the past-format read is reported. Every
                            // other failure is ignored.
                            Mouse.OverrideCursor = cursor;
                            MessageFactory.MessageBoxShow(ErrorCode.E0013, Window, MessageBoxButton.OK);
                        }
                        catch
                        {
                            // do nothing.
                        }
                    }
                }
                catch (OutOfMemoryException ex)
                {
                    // Reached only by out-of-memory outside the inner reads, since those catch it
                    // themselves.
                    Mouse.OverrideCursor = cursor;
                    MessageFactory.MessageBoxShow(ErrorCode.E0013, Window, MessageBoxButton.OK);
                }
                finally
                {
                    Mouse.OverrideCursor = cursor;
                }
            }

            public override bool CanExecute(object parameter)
            {
                // Also stores the parameter for Execute, which depends on this call happening
                // first.
                Window = parameter as Window;
                return Window != null;
            }
        }

        public class NonLinearCancelCommand : ICommands
        {
            private readonly NonLinearViewModel _nonLinearViewModel;

            public NonLinearCancelCommand(NonLinearViewModel nonLinearViewModel)
            {
                _nonLinearViewModel = nonLinearViewModel;
            }

            public override void Execute(object parameter)
            {
                // Does nothing unless the parameter is a Window. Otherwise it reverts the session
                // and then closes the window.
                if (!(parameter is Window window) || _nonLinearViewModel == null)
                    return;

                _nonLinearViewModel.Cancel();
                window.Close();
            }
        }

        public class NonLinearVerifyCommand : ICommands
        {
            private readonly NonLinearViewModel _nonLinearViewModel;

            public NonLinearVerifyCommand(NonLinearViewModel nonLinearViewModel)
            {
                _nonLinearViewModel = nonLinearViewModel;
            }

            public override void Execute(object parameter)
            {
                if (!(parameter is Window window) || _nonLinearViewModel == null)
                    return;

                // Out-of-memory is reported and the window still closes. Any other exception
                // propagates before window.Close, leaving the window open.
                try
                {
                    _nonLinearViewModel.Verify();
                }
                catch (OutOfMemoryException ex)
                {
                    MessageFactory.MessageBoxShow(ErrorCode.E0013, window, MessageBoxButton.OK);
                }
                window.Close();
            }
        }

        public class NonLinearFlatCommand : ICommands
        {
            private readonly NonLinearViewModel _nonLinearViewModel;

            public NonLinearFlatCommand(NonLinearViewModel nonLinearViewModel)
            {
                _nonLinearViewModel = nonLinearViewModel;
            }

            public override void Execute(object parameter)
            {
                // Needs no window, so the parameter is ignored.
                _nonLinearViewModel?.Flat();
            }
        }

        public class NonLinearSaveCommand : ICommands
        {
            private readonly NonLinearViewModel _nonLinearViewModel;
            protected Window Window { get; private set; }

            public NonLinearSaveCommand(NonLinearViewModel nonLinearViewModel)
            {
                _nonLinearViewModel = nonLinearViewModel;
            }

            public override void Execute(object parameter)
            {
                Window = parameter as Window;

                // Width and height come from the panel's edit area and are stored in the file.
                // Without a panel nothing is saved.
                NonLinearPanel panel = Window?.GetFirstChildOfTypes<NonLinearPanel>();
                if (panel == null)
                    return;

                _nonLinearViewModel?.Save(Window, panel.EditWidth, panel.EditHeight);
            }
        }

        public class NonLinearSaveAsCommand : ICommands
        {
            private readonly NonLinearViewModel _nonLinearViewModel;
            protected Window Window { get; private set; }

            public NonLinearSaveAsCommand(NonLinearViewModel nonLinearViewModel)
            {
                _nonLinearViewModel = nonLinearViewModel;
            }

            public override void Execute(object parameter)
            {
                Window = parameter as Window;

                // As with Save, nothing happens unless a panel is found in the window.
                NonLinearPanel panel = Window?.GetFirstChildOfTypes<NonLinearPanel>();
                if (panel == null)
                    return;

                _nonLinearViewModel?.SaveAs(Window, panel.EditWidth, panel.EditHeight);
            }
        }

        public class NonLinearOpenCommand : ICommands
        {
            private readonly NonLinearViewModel _nonLinearViewModel;
            protected Window Window { get; private set; }

            public NonLinearOpenCommand(NonLinearViewModel nonLinearViewModel)
            {
                _nonLinearViewModel = nonLinearViewModel;
            }

            public override void Execute(object parameter)
            {
                Window = parameter as Window;

                // The panel lookup gates opening the same way it gates saving.
                NonLinearPanel panel = Window?.GetFirstChildOfTypes<NonLinearPanel>();
                if (panel == null)
                    return;

                _nonLinearViewModel?.Open(Window, panel.EditWidth, panel.EditHeight);
            }
        }
    }
}
