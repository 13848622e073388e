/*
 * Plays a queue of audio files through the Windows MCI string interface, under a device alias
 * unique to each instance. Play arms a one-shot 10 ms timer whose handler runs on the WPF
 * dispatcher. Whenever the device is stopped, that handler opens and plays the next file; it
 * raises PositionChange with millisecond positions, and PlayStateChange once the queue is done.
 * Stop tears down the timer, closes the device, clears the queue and deletes marked files on
 * background workers.
 */
using Quaneno.Util;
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
using System.Windows.Threading;

namespace Quaneno.Quick_IO.Core
{
  public class MediaPlayer
  {
    #region MediaDevice

    [DllImport("winmm.dll")]
    static extern long mciSendString(string strCommand, StringBuilder strReturn, int iReturnLength, IntPtr hwndCallback);

    #endregion

    public event Action<double, double> PositionChange;

    public event Action<PlayState> PlayStateChange;

    private const string BASE_ALIAS = "Quaneno_QuickIO_Media_Player";
    protected string ALIAS { get; }

    protected Timer NotifyThread { get; set; }

    /// <summary>
    /// Files to delete on Stop; the background delete workers share this list, so access goes
    /// through _lock.
    /// </summary>
    protected List<string> GarbagFilePaths { get; } = new List<string>();
    protected List<string> PlayList { get; } = new List<string>();

    private long _previousTime = -1;

    protected const int InterruptTime = 10;
    protected int SampleRate { get; private set; } = 1;
    protected const long ChangeTimeOffset = 10;

    protected bool Repeat { get; private set; }

    private readonly object _lock = new object();

    public MediaPlayer()
    {
      ALIAS = $"{Guid.NewGuid()}_{BASE_ALIAS}";
    }

    /// <summary>
    /// 再生リストに追加
    /// </summary>
    /// <param name="playFilePathList"></param>
    public void AddPlayFilePathList(List<string> playFilePathList, bool clearFile = true)
    {
      // Stop runs first, so adding replaces the queue and deletes earlier marked files instead of
      // appending; an empty list leaves the player stopped.
      Stop();
      if (playFilePathList.Count == 0)
        return;
      lock (_lock)
        foreach (string filePath in playFilePathList.Where(_ => clearFile))
          GarbagFilePaths.Add(filePath);

      foreach (string playFilePath in playFilePathList)
        PlayList.Add(playFilePath);
    }

    public void AddPlayFilePath(string filePath, bool clearFile = true)
    {
      AddPlayFilePathList(new List<string>() { filePath }, clearFile);
    }

    /// <summary>
    /// プレイリスト件数
    /// </summary>
    public int PlaylistCount => PlayList.Count;

    /// <summary>
    /// 再生中の曲の番号
    /// </summary>
    public int PlayIndex { get; private set; }

    /// <summary>
    /// プレイヤーの状態
    /// </summary>
    public PlayState State
    {
      get
      {
        StringBuilder _rtn = new StringBuilder(128);
        // The device's mode text is matched against each PlayState's description; no match, for
        // example with no device open, gives Undefined.
        mciSendString("status " + ALIAS + " mode", _rtn, _rtn.Capacity, IntPtr.Zero);
        string CurrentState = _rtn.ToString();

        foreach (var state in Enum.GetValues(typeof(PlayState)).OfType<PlayState>())
          if (state.GetDescription() == CurrentState)
            return state;

        return PlayState.Undefined;
      }
    }

    public void Play(bool loop = false)
    {
      switch (State)
      {
        case PlayState.Stopped:
        case PlayState.Undefined:
          {
            // Nothing is opened here: the index and repeat flag are reset, and the first timer
            // tick opens and plays PlayList[0].
            if (PlayList.Count > PlayIndex)
            {
              StopNotifyThread();
              PlayIndex = 0;
              Repeat = loop;
              StartNotifyThread();
            }

            break;
          }
        case PlayState.Paused:
          StartNotifyThread();
          mciSendString("resume " + ALIAS, null, 0, IntPtr.Zero);
          break;
        case PlayState.Playing:
        default:
          break;
      }
    }

    private void StartNotifyThread()
    {
      StopNotifyThread();

      // AutoReset is false, so each tick fires once and DetectionPosition rearms it, which keeps
      // ticks from overlapping.
      NotifyThread = new Timer() { Interval = InterruptTime, AutoReset = false };
      NotifyThread.Elapsed += (sender, args) => { DetectionPosition(); };
      NotifyThread?.Start();
    }

    private void DetectionPosition()
    {
      try
      {
        // Elapsed runs on a pool thread, so the MCI calls, events and command requery are
        // marshalled to the UI thread.
        Application.Current?.Dispatcher?.Invoke(DispatcherPriority.Background, new System.Action(() =>
        {
          if (new[] { PlayState.Stopped, PlayState.Undefined }.Any(state => state == State)) // 終了処理
          {
            // With Repeat the index never advances, so PlayList[0] replays. Without it, two files
            // play as index 0 then index 1; the tick after the second ends finds 2 > 2 false and
            // stops.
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
              // Stop disposes the timer, so the finally below does not rearm it.
              Stop();
              CommandManager.InvalidateRequerySuggested();
            }
          }

          StringBuilder reValue = new StringBuilder(256);
          // 再生中
          mciSendString("status " + ALIAS + " position", reValue, reValue.Capacity, IntPtr.Zero);

          // Positions are in milliseconds, and an event fires only on a change of at least 10.
          // Starting from -1, a first reading of 0 is held back while a reading of 9 is reported.
          if (long.TryParse(reValue.ToString(), NumberStyles.Any, new CultureInfo("en-US"), out var postion) && Math.Abs(this._previousTime - postion) >= ChangeTimeOffset)
          {
            var oldPostion = this._previousTime;
            this._previousTime = postion;
            PositionChange?.Invoke(oldPostion, postion);
          }

        }));
      }
      catch { }
      finally
      {
        // Polling continues until the timer is released by Stop or Pause, even when the dispatch above failed.
        if (NotifyThread != null)
          NotifyThread?.Start();
      }
    }

    private void PlayFile()
    {
      mciSendString("play " + ALIAS, null, 0, IntPtr.Zero);
    }

    private void OpenFile(string filePath)
    {
      mciSendString("open \"" + filePath + "\" alias " + ALIAS, null, 0, IntPtr.Zero);
      mciSendString("set " + ALIAS + " time format milliseconds", null, 0, IntPtr.Zero);

      StringBuilder reValue = new StringBuilder(256);
      mciSendString("status " + ALIAS + " samplespersec", reValue, reValue.Capacity, IntPtr.Zero);
      SampleRate = int.TryParse(reValue.ToString(), NumberStyles.Any, new CultureInfo("en-US"), out var rate) ? rate : 1;

      _previousTime = -1;
    }

    private void CloseFile()
    {
      mciSendString("stop " + ALIAS, null, 0, IntPtr.Zero);
      mciSendString("close " + ALIAS, null, 0, IntPtr.Zero);
    }

    public void Stop()
    {
      // The timer goes first so that a tick cannot reopen a file after the close.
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
      mciSendString("pause " + ALIAS, null, 0, IntPtr.Zero);
      StopNotifyThread();
    }

    private void StopNotifyThread()
    {
      if (NotifyThread != null)
      {
        //ポーリング中断
        NotifyThread.Stop();
        NotifyThread.Dispose();
        NotifyThread = null;
      }
    }

    private void ClearTempFile()
    {
      // Workers call ClearGarbagFiles, which takes the same lock, so they cannot change the list
      // while this loop enumerates it. Each worker tries up to five deletes and drops the path
      // only once the file is gone.
      lock (_lock)

        foreach (string filePath in GarbagFilePaths.Where(File.Exists))
        {
          var worker = new BackgroundWorker();
          worker.DoWork += (sender, args) =>
          {
            for (int i = 0; File.Exists(filePath) && i < 5; i++)
            {
              try
              {
                File.Delete(filePath);
              }
              catch { }
            }

            if (!File.Exists(filePath))
              ClearGarbagFiles(filePath);
          };
          worker.RunWorkerAsync();
        }
    }
    private void ClearGarbagFiles(string filePath)
    {
      lock (_lock)
      {
        if (GarbagFilePaths.Contains(filePath))
          GarbagFilePaths.Remove(filePath);
      }
    }
  }
}
