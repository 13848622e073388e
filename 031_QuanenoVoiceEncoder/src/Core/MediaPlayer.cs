/*
 * Plays a list of audio files through the Windows MCI string interface in winmm.dll, each instance
 * using its own device alias. Play only resets the index and starts a one-shot 10 ms timer. Each
 * tick runs on the UI dispatcher, opens and plays the next file whenever the device reports
 * stopped or undefined, raises PositionChange when the millisecond position has moved at least 10,
 * and re-arms the timer. Stop ends polling, closes the device, empties the playlist and deletes
 * registered temporary files on background workers.
 */
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Quaneno.VoiceEncoder.Core
{
    public class MediaPlayer
    {
        private const string BASE_ALIAS = "Quaneno_VoiceEncoder_Media_Player";
        protected const int InterruptTime = 10;
        /// <summary>
        /// Minimum move, in milliseconds, from the last reported position before PositionChange
        /// fires.
        /// </summary>
        protected const long ChangeTimeOffset = 10;
        protected string ALIAS { get; }
        protected Timer NotifyThread { get; set; }
        public event Action<double, double> PositionChange;
        public event Action<PlayState> PlayStateChange;
        protected bool Repeat { get; private set; }
        /// <summary>
        /// Files to delete on Stop; guarded by _lock because background workers remove entries as
        /// deletions succeed.
        /// </summary>
        protected List<string> GarbagFilePaths { get; } = new List<string>();
        protected List<string> PlayList { get; } = new List<string>();
        /// <summary>
        /// Last reported position, reset to -1 on open and Stop; a first reading of 0 differs by
        /// only 1 and is not reported, while a reading of 9 differs by 10 and is.
        /// </summary>
        private long _previousTime = -1;
        protected int SampleRate { get; private set; } = 1;

        [DllImport("winmm.dll")]
        private static extern long mciSendString(string strCommand, StringBuilder strReturn, int iReturnLength, IntPtr hwndCallback);

        public MediaPlayer()
        {
            // The GUID prefix gives each instance its own MCI alias, so two players in one process
            // do not drive the same device.
            ALIAS = $"{Guid.NewGuid()}_{BASE_ALIAS}";
        }

        private readonly object _lock = new object();

        public void AddPlayFilePathList(List<string> playFilePathList, bool clearFile = true)
        {
            // Stop runs first, clearing the current playlist and deleting its registered files, so
            // this call replaces the list rather than appending to it; an empty list leaves the
            // player stopped and empty.
            Stop();
            if (playFilePathList.Count <= 0)
            {
                return;
            }
            lock (_lock)
            {
                foreach (var filePath in playFilePathList.Where(_ => clearFile))
                {
                    GarbagFilePaths.Add(filePath);
                }
            }

            foreach (var filePath in playFilePathList)
            {
                PlayList.Add(filePath);
            }
        }

        public void AddPlayFilePath(string filePath, bool clearFile = true)
        {
            AddPlayFilePathList(new List<string>() { filePath }, clearFile);
        }

        public int PlaylistCount => PlayList.Count;
        public int PlayIndex { get; private set; }

        public PlayState State
        {
            get
            {
                StringBuilder stateString = new StringBuilder(128);
                // The reply is matched against each PlayState's description; a reply matching none
                // maps to Undefined.
                mciSendString($"status {ALIAS} mode", stateString, stateString.Capacity, IntPtr.Zero);
                string state = stateString.ToString();

                foreach (PlayState state2 in Enum.GetValues(typeof(PlayState)).OfType<PlayState>())
                {
                    if (state2.GetDescription() == state)
                    {
                        return state2;
                    }
                }

                return PlayState.Undefined;
            }
        }

        public void Play(bool loop = false)
        {
            switch (State)
            {
                case PlayState.Opened:
                case PlayState.Stopped:
                case PlayState.Undefined:
                    // The first tick that finds the device stopped or undefined opens and plays
                    // the file; this method only resets state and starts polling.
                    if (PlayList.Count > PlayIndex)
                    {
                        StopNotifyThread();
                        PlayIndex = 0;
                        // With loop set the index never advances, so the first file repeats until
                        // Stop.
                        Repeat = loop;
                        StartNotifyThread();
                    }
                    break;

                case PlayState.Paused:
                    StartNotifyThread();
                    mciSendString($"resume {ALIAS}", null, 0, IntPtr.Zero);
                    break;
            }
        }

        private void StartNotifyThread()
        {
            StopNotifyThread();
            // AutoReset false makes each tick single-shot; DetectionPosition re-arms it when done,
            // so ticks never overlap.
            NotifyThread = new Timer()
            {
                Interval = InterruptTime,
                AutoReset = false,
            };
            NotifyThread.Elapsed += (sender, args) => { DetectionPosition(); };

            NotifyThread?.Start();
        }

        private void DetectionPosition()
        {
            try
            {
                // Elapsed fires on a thread-pool thread; the work is marshalled to the UI
                // dispatcher at Background priority, and is skipped when there is no application.
                Application.Current?.Dispatcher?.Invoke(DispatcherPriority.Background, new System.Action(() =>
                {
                    if (new[] { PlayState.Stopped, PlayState.Undefined }.Any(state => state == State))
                    {
                        // Example with two files and no loop: one stopped tick opens file 0 and
                        // sets the index to 1, the next opens file 1 and sets it to 2, and the one
                        // after finds 2 not greater than 2 and stops.
                        if (Repeat || PlayList.Count > PlayIndex)
                        {
                            CloseFile();
                            OpenFile(PlayList[PlayIndex]);
                            if (!Repeat)
                            {
                                PlayIndex++;
                            }
                            PlayFile();
                        }
                        else
                        {
                            PlayStateChange?.Invoke(PlayState.Stopped);
                            Stop();
                            // Stop disposes the timer, ending polling, and the requery makes WPF
                            // re-evaluate command states.
                            CommandManager.InvalidateRequerySuggested();
                        }
                    }

                    StringBuilder CurrentValueBuilder = new StringBuilder(256);
                    mciSendString($"status {ALIAS} position", CurrentValueBuilder, CurrentValueBuilder.Capacity, IntPtr.Zero);
                    if (long.TryParse(CurrentValueBuilder.ToString(), NumberStyles.Any, new CultureInfo("en-US"), out long CurrentValue))
                    {
                        // Example: last reported 120, a reading of 125 raises nothing; a reading
                        // of 130 raises PositionChange(120, 130) and stores 130.
                        if (Math.Abs(_previousTime - CurrentValue) >= ChangeTimeOffset)
                        {
                            long PreviousValue = _previousTime;
                            _previousTime = CurrentValue;
                            PositionChange?.Invoke(PreviousValue, CurrentValue);
                        }
                    }
                }));
            }
            catch
            {
                // ignored
            }
            finally
            {
                // Polling goes on until the timer is released; Stop and Pause dispose it, so Start
                // on the null reference is skipped.
                if (NotifyThread != null)
                {
                    NotifyThread?.Start();
                }
            }
        }

        private void PlayFile()
        {
            mciSendString($"play {ALIAS}", null, 0, IntPtr.Zero);
        }

        private void OpenFile(string filePath)
        {
            // The path is wrapped in double quotes in the command, so a path containing a quote is
            // not opened.
            if (filePath != null && filePath.Contains("\""))
            {
                return;
            }

            mciSendString($"open \"{filePath}\" alias {ALIAS}", null, 0, IntPtr.Zero);
            mciSendString($"set {ALIAS} time format milliseconds", null, 0, IntPtr.Zero);
            StringBuilder sampleRate = new StringBuilder(256);
            mciSendString($"status {ALIAS} samplespersec", sampleRate, sampleRate.Capacity, IntPtr.Zero); ;
            SampleRate = int.TryParse(sampleRate.ToString(), NumberStyles.Any, new CultureInfo("en-US"), out int result) ? result : 1;
            _previousTime = -1;
        }

        private void CloseFile()
        {
            mciSendString($"stop {ALIAS}", null, 0, IntPtr.Zero);
            mciSendString($"close {ALIAS}", null, 0, IntPtr.Zero);
        }

        public void Stop()
        {
            StopNotifyThread();
            CloseFile();
            PlayList.Clear();
            ClearTempFile();
            _previousTime = -1;
            PlayIndex = 0;
            Repeat = false;
        }

        public void Pause()
        {
            mciSendString($"pause {ALIAS}", null, 0, IntPtr.Zero);
            // Disposing leaves NotifyThread null, so a running tick does not re-arm it; Play
            // resumes from here.
            StopNotifyThread();
        }

        private void StopNotifyThread()
        {
            if (NotifyThread != null)
            {
                NotifyThread.Stop();
                NotifyThread.Dispose();
                NotifyThread = null;
            }
        }

        private void ClearTempFile()
        {
            lock (_lock)
            {
                // Each existing file gets its own BackgroundWorker; _lock is held during
                // enumeration, so removals through ClearGarbagFiles wait until the loop ends.
                foreach (string filePath in GarbagFilePaths.Where(System.IO.File.Exists))
                {
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += (s, args) =>
                    {
                        // Up to five back-to-back delete attempts, stopping once the file is gone;
                        // failures are swallowed.
                        for (int i = 0; System.IO.File.Exists(filePath) && i < 5; i++)
                        {
                            try
                            {
                                System.IO.File.Delete(filePath);
                            }
                            // ReSharper disable once EmptyGeneralCatchClause
                            catch
                            {
                                //刪除失敗 重試或略過
                            }
                        }

                        // A file that still exists stays registered and is tried again on the next
                        // Stop.
                        if (!System.IO.File.Exists(filePath))
                        {
                            ClearGarbagFiles(filePath);
                        }
                    };
                    worker.RunWorkerAsync();
                }
            }
        }

        private void ClearGarbagFiles(string filePath)
        {
            lock (_lock)
            {
                if (GarbagFilePaths.Contains(filePath))
                {
                    GarbagFilePaths.Remove(filePath);
                }
            }
        }
    }
}
