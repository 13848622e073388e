/*
 * Plays a queue of audio files one after another through the Windows MCI command-string interface
 * and reports position and end of playback. Files are queued with AddPlayFilePath or
 * AddPlayFilePathList and can be marked for deletion. Play starts a one-shot 10 ms timer; its
 * callback runs on the WPF dispatcher, opens and plays the next file whenever the device is
 * stopped, and raises PositionChange as the position moves. Stop closes the device, empties the
 * queue and deletes the marked files in the background. All MCI commands address one per-instance
 * alias.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Core
{
    public class MediaPlayer
    {
        #region Dll Import
        [DllImport("winmm.dll")]
        private static extern long mciSendString(string strCommand, StringBuilder strReturn, int iReturnLength, IntPtr hwndCallback);
        #endregion


        #region Field
        private const string BASE_ALIAS = "Quaneno_SpiEncoder_Media_Player";
        #endregion


        #region Property
        protected string ALIAS { get; }
        protected const int InterruptTime = 10;
        protected const long ChangeTimeOffset = 10L;
        // ReSharper disable once IdentifierTypo
        protected Timer NotifyThread { get; set; }
        protected List<string> GarbagFilePaths { get; } = new List<string>();
        protected List<string> PlayList { get; } = new List<string>();
        protected int SampleRate { get; private set; } = 1;
        public event Action<double, double> PositionChange;
        public event Action<PlayState> PlayStateChange;
        protected bool Repeat { get; private set; }
        #endregion
        private long _previousTime = -1;
        private readonly object _lock = new object();

        public MediaPlayer()
        {
            // A new GUID prefix gives each instance its own MCI alias, so two players do not share
            // a device.
            ALIAS = $@"{Guid.NewGuid()}_{BASE_ALIAS}";
        }

        public void AddPlayFilePathList(List<string> playFilePathList, bool clearFile = true)
        {
            // Stop runs first, so adding always replaces the queue and deletes files marked
            // earlier; an empty input still leaves the queue cleared.
            Stop();
            if (playFilePathList.Count <= 0)
                return;

            // The Where clause passes either all paths or none, depending on clearFile; the marked
            // paths are deleted by the next Stop.
            lock (_lock)
                foreach (var _ in playFilePathList.Where(_ => clearFile))
                    GarbagFilePaths.Add(_);

            foreach (var _ in playFilePathList)
                PlayList.Add(_);
        }
        public void AddPlayFilePath(string filePath, bool clearFile = true)
        {
            AddPlayFilePathList(new List<string> { filePath }, clearFile);
        }
        public int PlaylistCount => PlayList.Count;
        public int PlayIndex { get; private set; }
        public PlayState State
        {
            get
            {
                var sb = new StringBuilder(128);
                mciSendString($@"status {ALIAS} mode", sb, sb.Capacity, IntPtr.Zero);
                var stat = sb.ToString();
                // The MCI mode reply is matched against each PlayState description; when nothing
                // matches, the state is Undefined.
                return (from PlayState stateValue in Enum.GetValues(typeof(PlayState)) where stateValue.GetDescription() == stat select stateValue).DefaultIfEmpty(PlayState.Undefined).First();
            }
        }

        public void Play(bool loop = false)
        {
            var state = State;
            // From Opened, Stopped or Undefined, Play only resets the index and starts the timer,
            // and the first file is opened by the timer callback once it sees a stopped device.
            // From Paused it resumes the open file. Other states are ignored.
            if (state.OrIsEq(PlayState.Opened, PlayState.Stopped) || state == PlayState.Undefined)
            {
                if (PlayList.Count <= PlayIndex)
                    return;
                StopNotifyThread();
                PlayIndex = 0;
                Repeat = loop;
                StartNotifyThread();
            }
            else if (state == PlayState.Paused)
            {
                StartNotifyThread();
                mciSendString($@"resume {ALIAS}", null, 0, IntPtr.Zero);
            }
        }
        private void StartNotifyThread()
        {
            StopNotifyThread();
            // AutoReset is false, so each tick fires once and DetectionPosition re-arms the timer
            // in its finally block; callbacks therefore never overlap.
            NotifyThread = new Timer { Interval = InterruptTime, AutoReset = false };
            NotifyThread.Elapsed += (sender, args) =>
            {
                DetectionPosition();
            };
            NotifyThread?.Start();
        }

        private void DetectionPosition()
        {
            try
            {
                // Invoke is synchronous, so the timer thread waits while the UI thread queries and
                // drives the device at Background priority. Exceptions are swallowed, so a failed
                // tick does not end polling.
                Application.Current?.Dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                    new System.Action(() =>
                    {
                        if (new[] { PlayState.Stopped, PlayState.Undefined }.Any(state => state == State))
                        {
                            // With Repeat set, PlayIndex is never advanced, so the same entry is
                            // reopened each time the device stops. Otherwise the entry at
                            // PlayIndex is played and the index moves on; once it passes the end,
                            // Stopped is reported and Stop resets everything.
                            if (Repeat || PlayList.Count > PlayIndex)
                            {
                                CloseFile();
                                OpenFile(PlayList[PlayIndex]);
                                if (!Repeat)
                                    PlayIndex++;
                                PlayFile();
                            }
                            else
                            {
                                PlayStateChange?.Invoke(PlayState.Stopped);
                                Stop();
                                CommandManager.InvalidateRequerySuggested();   // ContextMenu更新
                            }
                        }

                        var sb = new StringBuilder(256);
                        mciSendString($@"status {ALIAS} position", sb, sb.Capacity, IntPtr.Zero);
                        // The position is in milliseconds, as set in OpenFile. An event fires only
                        // after a move of at least 10: from -1, a position of 9 reports (-1, 9),
                        // while 8 reports nothing.
                        if (long.TryParse(sb.ToString(), NumberStyles.Any, new CultureInfo("en-US"), out var hours)
                            && Math.Abs(this._previousTime - hours) >= ChangeTimeOffset)
                        {
                            var tmp = this._previousTime;
                            this._previousTime = hours;
                            PositionChange?.Invoke(tmp, hours);
                        }
                    }));
            }
            catch
            {
            }
            finally
            {
                // Polling continues until the timer is released. After Stop or Pause the timer is
                // null, so nothing restarts.
                if (NotifyThread != null)
                NotifyThread?.Start();
            }
        }

        private void PlayFile()
        {
            mciSendString($@"play {ALIAS}", null, 0, IntPtr.Zero);
        }

        private void OpenFile(string filePath)
        {
            mciSendString($@"open ""{filePath}"" alias {ALIAS}", null, 0, IntPtr.Zero);
            mciSendString($@"set {ALIAS} time format milliseconds", null, 0, IntPtr.Zero);
            var sb = new StringBuilder(256);
            mciSendString($@"status {ALIAS} samplespersec", sb, sb.Capacity, IntPtr.Zero);
            // SampleRate becomes 1 when the reply does not parse; _previousTime is reset so the
            // new file's first position change is measured from -1.
            SampleRate = int.TryParse(sb.ToString(), NumberStyles.Any, new CultureInfo("en-US"), out var tmp) ? tmp : 1;
            _previousTime = -1L;
        }

        private void CloseFile()
        {
            mciSendString($@"stop {ALIAS}", null, 0, IntPtr.Zero);
            mciSendString($@"close {ALIAS}", null, 0, IntPtr.Zero);
        }

        public void Stop()
        {
            // The timer is stopped before the device closes, so the callback cannot reopen a file
            // during the reset.
            StopNotifyThread();
            CloseFile();
            PlayList.Clear();
            ClearTempFile();
            _previousTime = -1L;
            PlayIndex = 0;
            Repeat = false;
        }

        public void Pause()
        {
            mciSendString($@"pause {ALIAS}", null, 0, IntPtr.Zero);
            StopNotifyThread();
        }

        private void StopNotifyThread()
        {
            if (NotifyThread == null)
                return;
            NotifyThread.Stop();
            NotifyThread.Dispose();
            NotifyThread = null;
        }

        private void ClearTempFile()
        {
            lock (_lock)
                foreach (var filePath in GarbagFilePaths.Where(File.Exists))
                {
                    // Each file gets its own background worker, which tries to delete it up to
                    // five times and drops it from GarbagFilePaths once it is gone. The workers
                    // take the same lock, so their removals wait until this enumeration has
                    // finished.
                    BackgroundWorker thread = new BackgroundWorker();
                    thread.DoWork += (sender, args) =>
                    {
                        for (int i = 0; File.Exists(filePath) && i < 5; i++)
                            try { File.Delete(filePath); }
                            catch { }
                        if (!File.Exists(filePath))
                        ClearGarbagFiles(filePath);
                    };
                    thread.RunWorkerAsync();
                }        
        }

        private void ClearGarbagFiles(string filePath)
        {
            lock (_lock)
                if (GarbagFilePaths.Contains(filePath))
                    GarbagFilePaths.Remove(filePath);
        }

    }
}
