/*
 * Holds the editing state of an animator window: a list of points, each tied to a sample address
 * inside the main ViewModel's selected range, plus the common count, segment count, start pin and
 * frame frequency. All of these are undo options: Iinitialization loads them for a new selection,
 * and Cancel or Verify then rolls them back or commits them. Cancel and Verify only stop playback
 * unless Iinitialization has run first. Player plays the selected samples from a temporary WAV
 * file, and its position callback turns playback time into a sample address and picks the point
 * whose span holds it. Open and LoadFile read point files and rescale the stored sample positions
 * onto the current selection. Save and SaveAs drop coordinates beyond the current counts and then
 * write the file. The nested command classes wrap each action, and most of them are disabled while
 * PlayTime.Enabled marks playback in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Util;
using Quaneno.QFile;
using Quaneno.Undo;
using Quaneno.Util;
using WaveFormat = NAudio.Wave.WaveFormat;
using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;
using DialogResult = System.Windows.Forms.DialogResult;
using MediaPlayer = Quaneno.Quick_IO.Core.MediaPlayer;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;

namespace Quaneno.Quick_IO.Gui
{
    public class AnimatorViewModel
    {
        #region Property
        /// <summary>
        /// Set to true by Iinitialization and cleared by Cancel or Verify; while it is false, those
        /// two methods only stop the player and change no option.
        /// </summary>
        protected bool IsIinitialization { get; private set; }

        protected ViewModel ViewModel { get; }

        public ObservableCollection<AnimatorCoordinate> CopyPoints { get; set; }

        public MediaPlayer Player { get; }

        /// <summary>
        /// A list option that starts at ON and offers ON and OFF; Cancel, Verify, Iinitialization
        /// and LanguageChange all act on it, the same as on Segment below.
        /// </summary>
        public UndoListOption<InitialType> Common { get; } = new UndoListOption<InitialType>(
            InitialType.ON,
            true,
            new[] { InitialType.ON, InitialType.OFF },
            null);

        public UndoListOption<InitialType> Segment { get; } = new UndoListOption<InitialType>(
            InitialType.OFF,
            true,
            new[] { InitialType.ON, InitialType.OFF },
            null);

        /// <summary>
        /// CommonCount and SegmentCount start at 8 and StartPin at 1. The subtract commands need
        /// Value - 1 &gt; 0, so none goes below 1. The add commands test StartPin + CommonCount +
        /// SegmentCount &lt;= 32 before adding one, so a sum of 32 still allows one more step, to
        /// 33.
        /// </summary>
        public UndoBaseOption<int> CommonCount { get; } = new UndoBaseOption<int>(8, true);

        public UndoBaseOption<int> SegmentCount { get; } = new UndoBaseOption<int>(8, true);

        public UndoBaseOption<int> StartPin { get; } = new UndoBaseOption<int>(1, true);

        public UndoBaseOption<int> FrameFreq { get; } = new UndoBaseOption<int>(50, true);

        /// <summary>
        /// The edited points; each has a Sample address and a Coordinates option. Iinitialization
        /// fills it from clones of UndoValue, and Open, Flat and the drop command replace the whole
        /// collection.
        /// </summary>
        public UndoBaseOption<ObservableCollection<AnimatorPoint>> Points { get; } =
            new UndoBaseOption<ObservableCollection<AnimatorPoint>>(new ObservableCollection<AnimatorPoint>(), true);

        /// <summary>
        /// Value holds the playback position in milliseconds as reported by the player. Enabled is
        /// the "playing" flag that the editing commands check: Play sets it, and Stop or a Stopped
        /// state from the player clears it.
        /// </summary>
        public BaseOption<long> PlayTime { get; } = new BaseOption<long>(0, false);

        /// <summary>
        /// The point whose span contains the current playback address, or null when the address
        /// lies outside every span.
        /// </summary>
        public BaseOption<AnimatorPoint> DemoPoint { get; } = new BaseOption<AnimatorPoint>(null, true);
        #endregion

        #region Variable
        /// <summary>
        /// StartAddress and EndAddress keep the selection bounds from the previous Iinitialization,
        /// so the next call can rescale or shift the points to new bounds.
        /// </summary>
        private UndoBaseOption<int> StartAddress { get; } = new UndoBaseOption<int>(0, true);

        private UndoBaseOption<int> EndAddress { get; } = new UndoBaseOption<int>(0, true);
        #endregion

        #region Constructor
        /// <summary>
        /// Any exception while creating the player or attaching its handlers leaves Player null.
        /// Play, Stop and the player commands check for null, so the window still works without
        /// playback.
        /// </summary>
        public AnimatorViewModel(ViewModel viewModel)
        {
            this.ViewModel = viewModel;

            try
            {
                Player = new MediaPlayer();

                Player.PositionChange += (position, newPosition) =>
                {
                    // The update runs synchronously on the application dispatcher at Send
                    // priority, so the options change on the UI thread; if Application.Current or
                    // its Dispatcher is null, the update is skipped.
                    Application.Current?.Dispatcher?.Invoke(DispatcherPriority.Send, new System.Action(() =>
                        {
                            // Builds a working list bracketed by the selection's start and end
                            // addresses, so every address inside the selection falls within some
                            // span. With no points, the list is just these two end anchors.
                            var points = new List<AnimatorPoint>();

                            if (this.Points.Value.Count == 0)
                            {
                                points.Add(new AnimatorPoint(this.ViewModel.Selected.StartAddress));

                                points.Add(new AnimatorPoint(this.ViewModel.Selected.EndAddress));
                            }
                            else
                            {
                                points.AddRange(this.Points.Value);

                                // Only the first and last entries are compared with the selection
                                // ends; an anchor is added at the front or back when it does not
                                // already sit there.
                                if (points[0].Sample != this.ViewModel.Selected.StartAddress)
                                {
                                    points.Insert(0, new AnimatorPoint(this.ViewModel.Selected.StartAddress));
                                }

                                if (points[points.Count - 1].Sample != this.ViewModel.Selected.EndAddress)
                                {
                                    points.Add(new AnimatorPoint(this.ViewModel.Selected.EndAddress)
                                    {
                                        Coordinates = points[points.Count - 1].Coordinates
                                    });
                                }
                            }

                            AnimatorPoint demo = null;

                            // Converts milliseconds to a sample address. Example: 250 ms at 8000
                            // samples per second gives 250 * 8000 / 1000 = 2000, so the address is
                            // the selection start plus 2000.
                            var address = newPosition * ViewModel.TelrevanFile.Format.SamplesPerSecond / 1000
                                                      + this.ViewModel.Selected.StartAddress;

                            // Linear scan over adjacent pairs, inclusive at both ends: on a shared
                            // boundary the earlier span wins, and the left point of the span
                            // becomes the demo. If no span matches, demo stays null.
                            for (var i = 0; i < points.Count - 1; i++)
                            {
                                if (points[i].Sample <= address && points[i + 1].Sample >= address)
                                {
                                    demo = points[i];

                                    break;
                                }
                            }

                            // Reassigns only when the found point differs from the current one by
                            // Equals; the null check comes first so Equals is never called on
                            // null.
                            if (DemoPoint.Value == null)
                            {
                                DemoPoint.Value = demo;
                            } else if (!DemoPoint.Value.Equals(demo))
                            {
                                DemoPoint.Value = demo;
                            }

                            PlayTime.Value = (long)newPosition;
                        }
                    ));
                };

                Player.PlayStateChange += state =>
                {
                    Application.Current?.Dispatcher?.Invoke(DispatcherPriority.Send, new System.Action(() =>
                    {
                        // Only a Stopped state clears PlayTime.Enabled and so re-enables the
                        // editing commands; any other state leaves the flag as it is.
                        if (state == PlayState.Stopped)
                        {
                            PlayTime.Enabled = false;
                        }
                    }));
                };
            }
            catch
            {
                Player = null;
            }
        }
        #endregion

        #region Command
        /// <summary>
        /// Each getter builds a new command instance on every access; all of them share this view
        /// model.
        /// </summary>
        public ICommand CancelCommand => new AnimatorCancelCommand(this);

        public ICommand VerifyCommand => new AnimatorVerifyCommand(this);

        public ICommand OpenCommand => new AnimatorOpenCommand(this);

        public ICommand SaveCommand => new AnimatorSaveCommand(this);

        public ICommand SaveAsCommand => new AnimatorSaveAsCommand(this);

        public ICommand FlatCommand => new AnimatorFlatCommand(this);

        public ICommand AddCommonCommand => new AnimatorAddCommonCommand(this);

        public ICommand SubCommonCommand => new AnimatorSubCommonCommand(this);

        public ICommand AddSegmentCommand => new AnimatorAddSegmentCommand(this);

        public ICommand SubSegmentCommand => new AnimatorSubSegmentCommand(this);

        public ICommand AddStartPinCommand => new AnimatorAddStartPinCommand(this);

        public ICommand SubStartPinCommand => new AnimatorSubStartPinCommand(this);

        public ICommand PlayCommand => new AnimatorPlayCommand(this);

        public ICommand StopCommand => new AnimatorStopCommand(this);
        #endregion

        #region Function
        public string FilePath { get; private set; }

        /// <summary>
        /// When a previous FilePath exists and its folder is present, the dialog starts in that
        /// folder with that file name. The dialog runs through the window's dispatcher at
        /// SystemIdle priority and blocks until it closes. A non-OK result or a missing file
        /// returns with nothing changed. FilePath is not updated here; only SaveAs sets it.
        /// </summary>
        internal void Open(Window window)
        {
            DialogResult? result = null;

            var dialog = Settings.AnimatorOpenFileDialog;

            if (!string.IsNullOrEmpty(FilePath))
            {
                var fileName = System.IO.Path.GetFileName(FilePath);

                var directory = System.IO.Path.GetDirectoryName(FilePath);

                if (!string.IsNullOrEmpty(directory) && System.IO.Directory.Exists(directory))
                {
                    dialog.InitialDirectory = directory;

                    dialog.FileName = fileName;
                }
            }

            window.Dispatcher.Invoke(DispatcherPriority.SystemIdle,
                new System.Action(() =>
                {
                    result = dialog.Invoke(new Wpf32Window(window));
                }));

            if (result != DialogResult.OK || !File.Exists(dialog.InvokeDialog.FileName))
            {
                return;
            }

            try
            {
                // The current format reader comes first. A FaultException<FileFormatErrorCode>
                // ends the load silently, while any other exception retries with PicFilePastReader
                // and isNewFormat false; a failure there is swallowed as well.
                using (var reader = new PicFileReader(dialog.InvokeDialog.FileName))
                {
                    LoadFile(reader.Nodes, reader.FileInfo);
                }
            }
            catch (FaultException<FileFormatErrorCode>)
            {
            }
            catch
            {
                try
                {
                    using (var reader = new PicFilePastReader(dialog.InvokeDialog.FileName))
                    {
                        LoadFile(reader.Nodes, reader.FileInfo, false);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Copies the counts and start pin from the file header, then maps each stored node onto
        /// the current selection in one of three ways. With no nodes, it sets an empty point list
        /// and ends there.
        /// </summary>
        private void LoadFile(IList<PicNode> nodes, PicFileInfo fileInfo, bool isNewFormat = true)
        {
            this.CommonCount.Value = fileInfo.CommonCount;

            this.SegmentCount.Value = fileInfo.SegmentCount;

            this.StartPin.Value = fileInfo.StartPin;

            if (nodes.Count <= 0)
            {
                this.Points.Value = new ObservableCollection<AnimatorPoint>();

                return;
            }

            var lists = new ObservableCollection<AnimatorPoint>();

            // Past-format file with no recorded length: only the first node is used, and its X is
            // mapped linearly onto the selection. Example: a selection length of 1098 gives slope
            // 2, so X = 118 becomes start + 2 * (118 - 18) = start + 200.
            if (!isNewFormat && fileInfo.SampleLength == 0)
            {
                var slope = (double)this.ViewModel.Selected.Length / 549;

                lists.Add(
                    new AnimatorPoint(
                        (int)Math.Round(slope * (nodes[0].X - 18) + this.ViewModel.Selected.StartAddress,
                            MidpointRounding.AwayFromZero))
                    {
                        Coordinates = { Value = nodes[0].Coordinates }
                    });
            }

            else if (fileInfo.SampleLength == this.ViewModel.Selected.Length)
            {
                // Same length as the stored range: each node is shifted by the difference of the
                // start addresses. Example: StartSample 1000, node sample 1500 and selection start
                // 4000 give 4500. No duplicate check is needed because the spacing is unchanged.
                foreach (var node in nodes)
                {
                    lists.Add(
                        new AnimatorPoint((int)(node.Sample - fileInfo.StartSample + this.ViewModel.Selected.StartAddress))
                        {
                            Coordinates = { Value = node.Coordinates }
                        });
                }
            }
            else
            {
                // Different length: each offset from the stored start is scaled by the length
                // ratio and rounded half away from zero. Example: a stored length of 1000 on a
                // 500-sample selection gives slope 0.5, so offsets 3 and 4 both map to 2.
                var slope = (double)this.ViewModel.Selected.Length / (double)fileInfo.SampleLength;

                // The Where clause is evaluated lazily while the loop adds points, so lists.All
                // sees every point added so far. A node that rounds onto an already taken sample
                // is dropped, and the first one wins.
                foreach (var point in nodes
                             .Select(node => new AnimatorPoint(
                                 (int)Math.Round(
                                     slope * (node.Sample - fileInfo.StartSample) + this.ViewModel.Selected.StartAddress,
                                     MidpointRounding.AwayFromZero))
                             {
                                 Coordinates = { Value = node.Coordinates }
                             })
                             .Where(point => lists.All(list => list.Sample != point.Sample)))
                {
                    lists.Add(point);
                }
            }

            this.Points.Value = lists;
        }

        /// <summary>
        /// Overwrites FilePath directly when that file still exists; otherwise it falls through to
        /// SaveAs and its dialog.
        /// </summary>
        internal void Save(Window window)
        {
            if (File.Exists(FilePath))
            {
                foreach (var point in this.Points.Value)
                {
                    // Coordinate indexes count from zero, so any coordinate whose Common index is
                    // at least CommonCount, or whose Segment index is at least SegmentCount, is
                    // removed from the live points, not just from the saved copy. Example: with
                    // CommonCount 8, Common 8 is removed and Common 7 is kept. ToList takes a
                    // snapshot first, so removing items does not change the sequence being
                    // enumerated.
                    foreach (var coordinate in point.Coordinates.Value.Where(coordinate =>
                                 coordinate.Common >= this.CommonCount.Value
                                 || coordinate.Segment >= this.SegmentCount.Value).ToList())
                    {
                        point.Coordinates.Value.Remove(coordinate);
                    }
                }

                // FileMode.Create truncates an existing file. The header records the selection's
                // start and length, so LoadFile can later shift or rescale the samples onto a
                // different selection.
                using (var writer = new PicFileWriter(new FileStream(FilePath, FileMode.Create, FileAccess.ReadWrite),
                           this.Points.Value.Select(collection => new PicNode
                           {
                               Coordinates = collection.Coordinates.Value,
                               Sample = collection.Sample
                           }).ToList()))
                {
                    writer.FileInfo.CommonCount = this.CommonCount.Value;

                    writer.FileInfo.SegmentCount = this.SegmentCount.Value;

                    writer.FileInfo.StartSample = this.ViewModel.Selected.StartAddress;

                    writer.FileInfo.SampleLength = this.ViewModel.Selected.Length;

                    writer.FileInfo.StartPin = this.StartPin.Value;
                }
            }
            else
            {
                SaveAs(window);
            }
        }

        /// <summary>
        /// Uses the same dialog set-up as Open. Returns without writing when the dialog is not
        /// confirmed or the chosen path has no directory part.
        /// </summary>
        internal void SaveAs(Window window)
        {
            DialogResult? result = null;

            var dialog = Settings.AnimatorSaveFileDialog;

            if (!string.IsNullOrEmpty(FilePath))
            {
                var fileName = System.IO.Path.GetFileName(FilePath);

                var directory = System.IO.Path.GetDirectoryName(FilePath);

                if (!string.IsNullOrEmpty(directory) && System.IO.Directory.Exists(directory))
                {
                    dialog.InitialDirectory = directory;

                    dialog.FileName = fileName;
                }
            }

            window.Dispatcher.Invoke(DispatcherPriority.SystemIdle,
                new System.Action(() => { result = dialog.Invoke(new Wpf32Window(window)); }));

            if (result != DialogResult.OK)
            {
                return;
            }

            var filePath = dialog.InvokeDialog.FileName;

            var directoryPath = System.IO.Path.GetDirectoryName(filePath);

            if (string.IsNullOrEmpty(directoryPath))
            {
                return;
            }

            var extension = System.IO.Path.GetExtension(filePath);

            // Every asterisk is stripped from each configured pattern, and the result is compared
            // case-insensitively with the chosen extension. When none matches, the first
            // configured extension is applied. Example: a pattern "*.abc" becomes ".abc", so
            // "song.txt" is saved as "song.abc".
            if (Settings.AnimatorFileExtensions.Any(cutExtension =>
                    Regex.Replace(cutExtension, "[*]*", string.Empty).ToLower() == extension.ToLower()) == false)
            {
                filePath = System.IO.Path.ChangeExtension(filePath,
                    Regex.Replace(Settings.AnimatorFileExtensions[0], "[*]*", string.Empty));
            }

            // Trims out-of-range coordinates from the live points, the same way Save does, before
            // writing.
            foreach (var point in this.Points.Value)
            {
                foreach (var coordinate in point.Coordinates.Value.Where(coordinate =>
                             coordinate.Common >= this.CommonCount.Value
                             || coordinate.Segment >= this.SegmentCount.Value).ToList())
                {
                    point.Coordinates.Value.Remove(coordinate);
                }
            }

            using (var writer = new PicFileWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite),
                       this.Points.Value.Select(collection => new PicNode
                       {
                           Coordinates = collection.Coordinates.Value,
                           Sample = collection.Sample
                       }).ToList()))
            {
                writer.FileInfo.CommonCount = this.CommonCount.Value;

                writer.FileInfo.SegmentCount = this.SegmentCount.Value;

                writer.FileInfo.StartSample = this.ViewModel.Selected.StartAddress;

                writer.FileInfo.SampleLength = this.ViewModel.Selected.Length;

                writer.FileInfo.StartPin = this.StartPin.Value;
            }

            // FilePath is set only after the write block completes, so a later Save overwrites
            // this file without showing the dialog.
            this.FilePath = filePath;
        }

        internal void Flat()
        {
            // Clears all points by replacing the collection; Cancel restores the previous points
            // through Points.Cancel as long as the session is still open.
            this.Points.Value = new ObservableCollection<AnimatorPoint>();
        }

        /// <summary>
        /// Playback always stops. Then, if a session is open, every undo option including Points is
        /// rolled back and the session is closed.
        /// </summary>
        internal void Cancel()
        {
            Player?.Stop();

            if (!IsIinitialization)
            {
                return;
            }

            this.StartAddress.Cancel();

            this.EndAddress.Cancel();

            this.Common.Cancel();

            this.Segment.Cancel();

            this.CommonCount.Cancel();

            this.SegmentCount.Cancel();

            this.StartPin.Cancel();

            this.FrameFreq.Cancel();

            this.Points.Cancel();

            IsIinitialization = false;
        }

        /// <summary>
        /// Playback always stops. Then, if a session is open, the options are committed and an
        /// AnimatorAction is run against the main ViewModel. The action goes onto the undo stack
        /// only when Execute returns true.
        /// </summary>
        internal void Verify()
        {
            Player?.Stop();

            if (!IsIinitialization)
            {
                return;
            }

            this.StartAddress.Verify();

            this.EndAddress.Verify();

            this.Common.Verify();

            this.Segment.Verify();

            this.CommonCount.Verify();

            this.SegmentCount.Verify();

            this.StartPin.Verify();

            this.FrameFreq.Verify();

            var action = new AnimatorAction(this.ViewModel);

            if (action.Execute())
            {
                this.ViewModel.UndoManager.Push(action);
            }

            IsIinitialization = false;
        }

        /// <summary>
        /// If the player already has a playlist and is paused, playback resumes without writing a
        /// new file.
        /// </summary>
        internal void Play()
        {
            try
            {
                if (Player?.PlaylistCount > 0)
                {
                    if (Player?.State == PlayState.Paused)
                    {
                        Player?.Play();
                        return;
                    }
                }

                // Writes the selected range of samples as a mono WAV at the file's sample rate
                // into a fresh temp path; this is the audio whose milliseconds PositionChange
                // later converts back to sample addresses.
                var filePath = TempFileManager.RequestTempFilePath(FileType.WAV.GetFileTypeExtension());

                using (var writer = new WaveFileWriter(filePath,
                           new WaveFormat(ViewModel.TelrevanFile.Format.SamplesPerSecond, 1)))
                {
                    writer.WriteData(ViewModel.TelrevanFile.SampleDatas, ViewModel.Selected.StartAddress,
                        ViewModel.Selected.Length);
                }

                // Playback starts only if the temp file exists. Earlier playback is stopped before
                // the new file is queued, and PlayTime.Enabled is set last, which locks the
                // editing commands until a stop. Any exception in this method is swallowed.
                if (System.IO.File.Exists(filePath))
                {
                    PlayTime.Value = 0;

                    Player?.Stop();

                    Player?.AddPlayFilePath(filePath);

                    Player?.Play();
                    
                    PlayTime.Enabled = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The playing flag is reset before the player is stopped, so the commands are re-enabled
        /// even if Player.Stop throws; the exception is swallowed.
        /// </summary>
        internal void Stop()
        {
            try
            {
                PlayTime.Value = 0;

                PlayTime.Enabled = false;
                
                Player?.Stop();

            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens an editing session for the selection from startAddress to endAddress. Working
        /// points are clones of Points.UndoValue, so edits leave the kept list intact until Verify
        /// or Cancel.
        /// </summary>
        internal void Iinitialization(int startAddress, int endAddress)
        {
            IsIinitialization = true;

            // The old bounds are read from StartAddress and EndAddress after their Cancel and are
            // replaced only at the very end, so the rescale below compares the new bounds with the
            // previous ones.
            this.StartAddress.Cancel();

            this.EndAddress.Cancel();

            var points = new ObservableCollection<AnimatorPoint>();

            foreach (var point in this.Points.UndoValue)
            {
                points.Add(point.Clone());
            }

            this.Common.Cancel();

            this.Segment.Cancel();

            this.CommonCount.Cancel();

            this.SegmentCount.Cancel();

            this.StartPin.Cancel();

            this.FrameFreq.Cancel();

            if (points.Count != 0)
            {
                // The range length changed, so offsets are scaled by the inclusive lengths.
                // Example: old range 0..99 (100 samples) and new range 1000..1199 (200 samples)
                // give slope 2, and a point at 50 moves to 1100. A point whose new sample is
                // already taken is dropped.
                if (endAddress - startAddress != this.EndAddress.Value - this.StartAddress.Value)
                {
                    var slope = (double)(endAddress - startAddress + 1) /
                                (this.EndAddress.Value - this.StartAddress.Value + 1);

                    var lists = new ObservableCollection<AnimatorPoint>();

                    foreach (var point in points)
                    {
                        var sample = Convert.ToInt32(
                            Math.Round((point.Sample - this.StartAddress.Value) * slope + startAddress,
                                MidpointRounding.AwayFromZero));

                        if (lists.All(list => list.Sample != sample))
                        {
                            // The scaled sample is written onto the working clone, and a further
                            // clone is added, so the collision check compares final samples.
                            point.Sample = sample;

                            lists.Add(point.Clone());
                        }
                    }

                    points = lists;
                }
                else
                {
                    // Same length: every point is only shifted. Example: moving the start from 0
                    // to 500 adds 500 to each sample.
                    foreach (var point in points)
                    {
                        point.Sample += startAddress - this.StartAddress.Value;
                    }
                }
            }

            Points.Value = points;

            // A new session starts with playback indicators reset, so the editing commands are
            // enabled.
            PlayTime.Value = 0;
            
            PlayTime.Enabled = false;

            this.StartAddress.Value = startAddress;

            this.EndAddress.Value = endAddress;
        }
        #endregion

        #region Command
        /// <summary>
        /// Loads a dropped file into the animator after the user answers Yes to the I0006 prompt.
        /// It is built from the main ViewModel, but its own ViewModel property is that model's
        /// AnimatorViewModel.
        /// </summary>
        internal class AnimatorOnDropCommand : AbstractAnimatorWindowCommand
        {
            #region Constructor
            protected string FilePath { get; }

            internal AnimatorOnDropCommand(string filePath, ViewModel viewModel) : base(viewModel.AnimatorViewModel)
            {
                this.FilePath = filePath;
            }
            #endregion

            #region Inherited
            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                if (MessageFactory.MessageBoxShow(ErrorCode.I0006, this.Window,
                        MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return;
                }

                // The previous cursor is saved so every exit path can restore it; the finally
                // block restores it again after the early returns and error messages.
                var cursor = Mouse.OverrideCursor;

                try
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    // A missing path shows E0000 with the path and loads nothing.
                    if (!File.Exists(FilePath))
                    {
                        Mouse.OverrideCursor = cursor;

                        MessageFactory.MessageBoxShow(ErrorCode.E0000, this.Window, MessageBoxButton.OK, FilePath);

                        return;
                    }

                    try
                    {
                        // Uses the same reader fallback as Open: a format fault ends silently, and
                        // other exceptions retry with the past reader. An OutOfMemoryException
                        // from either reader is reported as E0013.
                        using (var reader = new PicFileReader(FilePath))
                        {
                            this.ViewModel.LoadFile(reader.Nodes, reader.FileInfo);
                        }
                    }
                    catch (FaultException<FileFormatErrorCode>)
                    {
                    }
                    catch
                    {
                        try
                        {
                            using (var reader = new PicFilePastReader(FilePath))
                            {
                                this.ViewModel.LoadFile(reader.Nodes, reader.FileInfo, false);
                            }
                        }
                        catch (OutOfMemoryException)
                        {
                            Mouse.OverrideCursor = cursor;

                            MessageFactory.MessageBoxShow(ErrorCode.E0013, this.Window, MessageBoxButton.OK);
                        }
                        catch
                        {
                        }
                    }
                }
                catch (OutOfMemoryException)
                {
                    Mouse.OverrideCursor = cursor;

                    MessageFactory.MessageBoxShow(ErrorCode.E0013, this.Window, MessageBoxButton.OK);
                }
                finally
                {
                    Mouse.OverrideCursor = cursor;
                }
            }

            public override bool CanExecute(object parameter)
            {
                // Refused while playback is in progress, like the other file commands.
                return base.CanExecute(parameter)
                       && !this.ViewModel.PlayTime.Enabled;
            }
            #endregion
        }

        private class AnimatorCancelCommand : AbstractAnimatorWindowCommand
        {
            public AnimatorCancelCommand(AnimatorViewModel viewModel) : base(viewModel)
            {
            }

            /// <summary>
            /// Rolls back the session and then closes the window passed as the command parameter.
            /// </summary>
            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                this.ViewModel.Cancel();

                this.Window.Close();
            }
        }

        private class AnimatorVerifyCommand : AbstractAnimatorWindowCommand
        {
            public AnimatorVerifyCommand(AnimatorViewModel viewModel) : base(viewModel)
            {
            }

            /// <summary>
            /// Commits the session. An OutOfMemoryException is reported as E0013, and the window
            /// still closes afterwards; other exceptions propagate before the close.
            /// </summary>
            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                try
                {
                    this.ViewModel.Verify();
                }
                catch (OutOfMemoryException)
                {
                    MessageFactory.MessageBoxShow(ErrorCode.E0013, this.Window, MessageBoxButton.OK);
                }

                this.Window.Close();
            }

            public override bool CanExecute(object parameter)
            {
                // Also requires FrameFreq.Success to be true.
                return base.CanExecute(parameter)
                       && this.ViewModel.FrameFreq.Success;
            }
        }

        private class AnimatorOpenCommand : AbstractAnimatorWindowCommand
        {
            public AnimatorOpenCommand(AnimatorViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                this.ViewModel?.Open(this.Window);
            }
            
            public override bool CanExecute(object parameter)
            {
                return base.CanExecute(parameter)
                       && !this.ViewModel.PlayTime.Enabled;
            }
        }

        private class AnimatorSaveCommand : AbstractAnimatorWindowCommand
        {
            public AnimatorSaveCommand(AnimatorViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                this.ViewModel?.Save(this.Window);
            }
            
            public override bool CanExecute(object parameter)
            {
                return base.CanExecute(parameter)
                       && !this.ViewModel.PlayTime.Enabled;
            }
        }

        private class AnimatorSaveAsCommand : AbstractAnimatorWindowCommand
        {
            public AnimatorSaveAsCommand(AnimatorViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                this.ViewModel?.SaveAs(this.Window);
            }
            
            public override bool CanExecute(object parameter)
            {
                return base.CanExecute(parameter)
                       && !this.ViewModel.PlayTime.Enabled;
            }
        }

        private class AnimatorFlatCommand : AbstractAnimatorWindowCommand
        {
            public AnimatorFlatCommand(AnimatorViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                // Clears the points only after the user confirms the I0002 prompt with Yes.
                if (MessageFactory.MessageBoxShow(ErrorCode.I0002, this.Window, MessageBoxButton.YesNo) ==
                    MessageBoxResult.Yes)
                {
                    this.ViewModel?.Flat();
                }
            }
            
            public override bool CanExecute(object parameter)
            {
                return base.CanExecute(parameter)
                       && !this.ViewModel.PlayTime.Enabled;
            }
        }

        private class AnimatorAddCommonCommand : AbstractAnimatorCommand
        {
            public AnimatorAddCommonCommand(AnimatorViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                this.ViewModel.CommonCount.Value += 1;
            }

            public override bool CanExecute(object parameter)
            {
                // Checked before the increment: StartPin 1, CommonCount 8 and SegmentCount 23 sum
                // to 32, so one more add is allowed and the sum becomes 33.
                return base.CanExecute(parameter)
                       && this.ViewModel.StartPin.Value
                       + this.ViewModel.CommonCount.Value
                       + this.ViewModel.SegmentCount.Value
                       <= 32
                       && !this.ViewModel.PlayTime.Enabled;
            }
        }

        private class AnimatorSubCommonCommand : AbstractAnimatorCommand
        {
            public AnimatorSubCommonCommand(AnimatorViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                this.ViewModel.CommonCount.Value -= 1;
            }

            public override bool CanExecute(object parameter)
            {
                // Requires the count to stay at least 1 after subtracting.
                return base.CanExecute(parameter)
                       && this.ViewModel.CommonCount.Value - 1 > 0
                       && !this.ViewModel.PlayTime.Enabled;
            }
        }

        private class AnimatorAddSegmentCommand : AbstractAnimatorCommand
        {
            public AnimatorAddSegmentCommand(AnimatorViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                this.ViewModel.SegmentCount.Value += 1;
            }

            public override bool CanExecute(object parameter)
            {
                // Shares the pin-total check with the common and start-pin add commands.
                return base.CanExecute(parameter)
                       && this.ViewModel.StartPin.Value
                       + this.ViewModel.CommonCount.Value
                       + this.ViewModel.SegmentCount.Value
                       <= 32
                       && !this.ViewModel.PlayTime.Enabled;
            }
        }

        private class AnimatorSubSegmentCommand : AbstractAnimatorCommand
        {
            public AnimatorSubSegmentCommand(AnimatorViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                this.ViewModel.SegmentCount.Value -= 1;
            }

            public override bool CanExecute(object parameter)
            {
                return base.CanExecute(parameter)
                       && this.ViewModel.SegmentCount.Value - 1 > 0
                       && !this.ViewModel.PlayTime.Enabled;
            }
        }

        private class AnimatorAddStartPinCommand : AbstractAnimatorCommand
        {
            public AnimatorAddStartPinCommand(AnimatorViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                this.ViewModel.StartPin.Value += 1;
            }

            public override bool CanExecute(object parameter)
            {
                return base.CanExecute(parameter)
                       && this.ViewModel.StartPin.Value
                       + this.ViewModel.CommonCount.Value
                       + this.ViewModel.SegmentCount.Value
                       <= 32
                       && !this.ViewModel.PlayTime.Enabled;
            }
        }

        private class AnimatorSubStartPinCommand : AbstractAnimatorCommand
        {
            public AnimatorSubStartPinCommand(AnimatorViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                this.ViewModel.StartPin.Value -= 1;
            }

            public override bool CanExecute(object parameter)
            {
                return base.CanExecute(parameter)
                       && this.ViewModel.StartPin.Value - 1 > 0
                       && !this.ViewModel.PlayTime.Enabled;
            }
        }

        private class AnimatorPlayCommand : AbstractAnimatorCommand
        {
            public AnimatorPlayCommand(AnimatorViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                this.ViewModel.Play();
            }

            public override bool CanExecute(object parameter)
            {
                // Requires a player and no playback flagged in PlayTime.Enabled.
                return base.CanExecute(parameter)
                       && this.ViewModel.Player != null
                       && !this.ViewModel.PlayTime.Enabled;
            }
        }

        private class AnimatorStopCommand : AbstractAnimatorCommand
        {
            public AnimatorStopCommand(AnimatorViewModel viewModel) : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                if (!CanExecute(parameter))
                {
                    return;
                }

                this.ViewModel.Stop();
            }

            public override bool CanExecute(object parameter)
            {
                // Enabled whenever the player has a playlist, even while PlayTime.Enabled is set,
                // so playback can always be stopped.
                return base.CanExecute(parameter)
                       && this.ViewModel.Player != null
                       && this.ViewModel.Player.PlaylistCount > 0;
            }
        }

        /// <summary>
        /// Base for commands that need the owning window: CanExecute takes the parameter as a
        /// Window and stores it. Every Execute here calls CanExecute first, so Window always comes
        /// from the current parameter, and a non-Window parameter disables the command.
        /// </summary>
        internal abstract class AbstractAnimatorWindowCommand : AbstractAnimatorCommand
        {
            protected Window Window { get; private set; }

            protected AbstractAnimatorWindowCommand(AnimatorViewModel viewModel) : base(viewModel)
            {
            }

            public override bool CanExecute(object parameter)
            {
                this.Window = parameter as Window;

                return base.CanExecute(parameter)
                       && this.Window != null;
            }
        }

        /// <summary>
        /// Common base for all animator commands; it is executable only when it holds a view model.
        /// </summary>
        internal abstract class AbstractAnimatorCommand : ICommands
        {
            #region Constructor
            protected AnimatorViewModel ViewModel { get; }

            protected AbstractAnimatorCommand(AnimatorViewModel viewModel)
            {
                this.ViewModel = viewModel;
            }
            #endregion

            #region Inherited
            public override bool CanExecute(object parameter)
            {
                return this.ViewModel != null;
            }
            #endregion
        }
        #endregion

        #region
        /// <summary>
        /// Forwards a language change to the two list options.
        /// </summary>
        internal void LanguageChange()
        {
            this.Common.LanguageChange();

            this.Segment.LanguageChange();
        }
        #endregion
    }
}
