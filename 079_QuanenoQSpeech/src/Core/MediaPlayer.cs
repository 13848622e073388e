/*
 * Plays a queue of audio files one after another through the Windows MCI command-string interface
 * in winmm.dll, under a device alias made unique per instance. Play starts a one-shot 10 ms timer
 * that each tick re-arms, so ticks never overlap. Each tick runs on the WPF dispatcher: it opens
 * and plays the next queued file whenever the device reports stopped or no mode, and it raises
 * PositionChange as the position advances. Stop and Pause release the timer, which ends the loop,
 * and Stop also empties the queue and deletes the files registered for removal on background
 * workers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using Quaneno.Util;

namespace Quaneno.QSpeech.Core
{
    /// <summary>
    /// メディアプレイヤークラス
    /// </summary>
    public class MediaPlayer
    {
        private const string BASE_ALIAS = "Quaneno_QSpeech_Media_Player";
        /// <summary>
        /// Timer interval, in milliseconds, between position polls.
        /// </summary>
        protected const int InterruptTime = 10;
        /// <summary>
        /// Minimum change, in milliseconds, before PositionChange is raised.
        /// </summary>
        protected const long ChangeTimeOffset = 10;

        protected string ALIAS { get; }

        [DllImport("winmm.dll")]
        private static extern long mciSendString(string strCommand, StringBuilder strReturn, int iReturnLength, IntPtr hwndCallback);
        public event Action<double, double> PositionChange;
        public event Action<PlayState> PlayStateChange;

        //ワーカースレッド
        protected Timer NotifyThread { get; set; }

        //繰り返し
        protected bool Repeat { get; private set; }

        // 有効時間計測用
        private long _previousTime = -1;

        /// <summary>
        /// Read from the opened file's samplespersec status, falling back to 1 when the reply does
        /// not parse.
        /// </summary>
        protected int SampleRate { get; private set; } = 1;

        /// <summary>
        /// Files to delete on Stop. Background delete workers also use this list, so all access
        /// goes through _lock.
        /// </summary>
        protected List<string> GarbagFilePaths { get; } = new List<string>();
        protected List<string> PlayList { get; } = new List<string>();
        private readonly object _lock = new object();

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MediaPlayer()
        {
            // The GUID prefix keeps the MCI aliases of two players distinct.
            ALIAS = $"{Guid.NewGuid()}_{BASE_ALIAS}";
        }

        /// <summary>
        /// 再生ウィンドウファイルパスリストの追加
        /// </summary>
        /// <param name="playFilePathList">再生ファイルパスリスト</param>
        public void AddPlayFilePathList(List<string> playFilePathList, bool clearFile = true)
        {
            // Stop empties PlayList and deletes the previously registered files, so each call
            // replaces the queue rather than appending to it; an empty list still stops playback.
            Stop();

            if (playFilePathList.Count <= 0)
            {
                return;
            }

            lock (_lock)
            {
                // With clearFile true, every path is registered for deletion on the next Stop;
                // with false, none is.
                foreach (var playFilePath in playFilePathList.Where(filePath => clearFile))
                {
                    GarbagFilePaths.Add(playFilePath);
                }
            }

            foreach (var playFilePath in playFilePathList)
            {
                PlayList.Add(playFilePath);
            }
        }

        /// <summary>
        /// 再生ファイルパスの追加
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        public void AddPlayFilePath(string filePath, bool clearFile = true)
        {
            AddPlayFilePathList(new List<string> {filePath}, clearFile);
        }

        /// <summary>
        /// プレイリストの件数
        /// </summary>
        public int PlaylistCount => PlayList.Count;
        /// <summary>
        /// プレイリストのインデックス
        /// </summary>
        public int PlayIndex { get; private set; }

        /// <summary>プレイステートの状態</summary>
        public PlayState State {
            // Maps the MCI mode reply to the PlayState whose description equals it; an unknown
            // reply, or none because no file is open, gives Undefined.
            get {
                var retVal = new StringBuilder(128);
                mciSendString("status " + ALIAS + " mode", retVal, retVal.Capacity, IntPtr.Zero);

                var modeText = $"{retVal}";
                return (from PlayState state in Enum.GetValues(typeof(PlayState))
                    where state.GetDescription() == modeText select state)
                    .DefaultIfEmpty(PlayState.Undefined).First();
            }
        }
        #endregion

        #region 再生
        public void Play(bool loop = false)
        {
            switch (State)
            {
            case PlayState.Undefined:
            case PlayState.Stopped:
                // Nothing starts when PlayIndex is not below the queue length, for example with an
                // empty queue.
                if (PlayList.Count <= PlayIndex)
                {
                    break;
                }

                StopNotifyThread();

                // The first timer tick finds no file playing and opens PlayList[0].
                PlayIndex = 0;
                Repeat = loop;
                StartNotifyThread();
                break;

            case PlayState.Playing:
                break;

            case PlayState.Paused:
                StartNotifyThread();
                Dispatcher?.Invoke(
                    DispatcherPriority.Background,
                    (System.Action)(() => mciSendString("resume " + ALIAS, null, 0, IntPtr.Zero)));
                break;
            }
        }

        /// <summary> ワーカースレッドの開始 </summary>
        private void StartNotifyThread()
        {
            StopNotifyThread();

            // AutoReset false makes the timer fire once; DetectionPosition restarts it, so a slow
            // tick delays the next one instead of overlapping it.
            NotifyThread = new Timer {
                Interval = InterruptTime,
                AutoReset = false
            };
            NotifyThread.Elapsed += (sender, args) => DetectionPosition();
            NotifyThread?.Start();
        }
        protected Dispatcher Dispatcher => Application.Current?.Dispatcher;
        /// <summary> 再生機能の開始 </summary>
        private void DetectionPosition()
        {
            try
            {
                // The whole tick runs synchronously on the WPF dispatcher; with no Application,
                // nothing runs, but the timer is still restarted.
                Dispatcher?.Invoke(DispatcherPriority.Background, (System.Action)(() => {
                    if (new[] {
                            PlayState.Stopped, PlayState.Undefined
                        }.Any(state => state == State))
                    {
                        // Trace for [a, b] without repeat: the first tick opens a and PlayIndex
                        // becomes 1. When a ends, 2 > 1 opens b and PlayIndex becomes 2. When b
                        // ends, 2 > 2 fails and the else branch reports Stopped. With Repeat,
                        // PlayIndex never advances, so PlayList[PlayIndex] is reopened each time
                        // it stops.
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
                            // Stop sets NotifyThread to null, so the finally block does not
                            // restart the timer and polling ends.
                            Stop();
                            CommandManager.InvalidateRequerySuggested();
                        }
                    }

                    var retVal = new StringBuilder(256);
                    mciSendString("status " + ALIAS + " position", retVal, retVal.Capacity, IntPtr.Zero);
                    // Positions are in milliseconds because OpenFile sets that time format. With
                    // _previousTime at 120, a reading of 127 is skipped and 131 raises (120, 131).
                    // After an open the value is -1, so the first reading reported is 9 or later.
                    if (long.TryParse($"{retVal}", NumberStyles.Any, new CultureInfo("en-US"), out var newTime)
                        && Math.Abs(_previousTime - newTime) >= ChangeTimeOffset)
                    {
                        var oldTime = _previousTime;
                        _previousTime = newTime;
                        PositionChange?.Invoke(oldTime, newTime);
                    }
                }));
            }
            catch
            {
                // ignored
            }
            finally
            {
                // The timer is restarted after every tick, even one that failed, unless it has been
                // released; after Stop or Pause the timer is null, so nothing restarts.
                if (NotifyThread != null)
                {
                    NotifyThread?.Start();
                }
            }
        }

        private void PlayFile()
        {
            Dispatcher?.Invoke(
                DispatcherPriority.Background,
                (System.Action)(() => mciSendString("play " + ALIAS, null, 0, IntPtr.Zero)));
        }

        private void OpenFile(string filePath)
        {
            Dispatcher?.Invoke(DispatcherPriority.Background, (System.Action)(() => {
                // The path is wrapped in quotes so that a path with spaces stays a single MCI
                // argument.
                mciSendString("open \"" + filePath + "\" alias " + ALIAS, null, 0, IntPtr.Zero);
                mciSendString("set " + ALIAS + " time format milliseconds", null, 0, IntPtr.Zero);
                var retVal = new StringBuilder(256);
                mciSendString("status " + ALIAS + " samplespersec", retVal, retVal.Capacity, IntPtr.Zero);
                SampleRate = int.TryParse($"{retVal}", NumberStyles.Any, new CultureInfo("en-US"), out var value) ? value : 1;
                // Resetting to -1 makes the next position reading compare against a fresh start.
                _previousTime = -1;
            }));
        }

        private void CloseFile()
        {
            Dispatcher?.Invoke(DispatcherPriority.Background, (System.Action)(() => {
                // Closing frees the alias so that OpenFile can bind it to the next file.
                mciSendString("stop " + ALIAS, null, 0, IntPtr.Zero);
                mciSendString("close " + ALIAS, null, 0, IntPtr.Zero);
            }));
        }
        #endregion

        #region ストップ
        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            // The timer is released first, so no new tick is scheduled while the device and the
            // queue are torn down.
            StopNotifyThread();
            CloseFile();
            PlayList.Clear();
            ClearTempFile();
            _previousTime = -1;
            PlayIndex = 0;
            Repeat = false;
        }
        #endregion

        #region ポーズ
        /// <summary>
        /// ポーズ
        /// </summary>
        public void Pause()
        {
            // Pauses the device before releasing the timer; Play in the Paused state creates a new
            // timer and resumes.
            Application.Current?.Dispatcher?.Invoke(
                DispatcherPriority.Background,
                (System.Action)(() => mciSendString("pause " + ALIAS, null, 0, IntPtr.Zero)));
            StopNotifyThread();
        }
        #endregion

        #region ワーカースレッドの終了
        /// <summary>
        /// ワーカースレッドの終了
        /// </summary>
        private void StopNotifyThread()
        {
            if (NotifyThread == null)
            {
                return;
            }
            NotifyThread.Stop();
            NotifyThread.Dispose();
            NotifyThread = null;
        }
        #endregion

        #region 一時ファイルの削除
        /// <summary> プレイリストファイルの削除 </summary>
        private void ClearTempFile()
        {
            lock (_lock)
            {
                // Each existing file gets its own background worker, which tries up to five
                // deletes and then drops the path from GarbagFilePaths if the file is gone. Paths
                // whose file is already missing are not removed here. The workers'
                // ClearGarbagFiles takes the same lock, so they wait until this enumeration ends.
                foreach (var filePath in GarbagFilePaths.Where(File.Exists))
                {
                    var backgroundWorker = new BackgroundWorker();
                    backgroundWorker.DoWork += (sender, args) => {
                        for (var index = 0; File.Exists(filePath) && index < 5; index++)
                        {
                            try
                            {
                                File.Delete(filePath);
                            }
                            catch
                            {
                                // ignored
                            }
                        }

                        if (!File.Exists(filePath))
                        {
                            ClearGarbagFiles(filePath);
                        }
                    };
                    backgroundWorker.RunWorkerAsync();
                }
            }
        }

        /// <summary> ガベージファイルをクリアする </summary>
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
        #endregion
    }
}
