/*
 * Plays audio through one hidden Windows Media Player control shared by the whole application,
 * either from a path or from a slice of a sound file's samples written to a temporary WAV file.
 * JoinToControl must run before any Play call, because it hosts the player in a form and creates
 * the timer that both Play overloads start. While playback runs, the timer turns the player's
 * position in seconds into a sample index in the whole file and raises OnPlayerPositionChanged.
 * When playback stops it raises OnPlayerStop with the end of the played slice. The start, count
 * and currentFile fields remember the last slice for these calculations.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaneno.QSound.Core;
using System.Windows.Forms;
using Quaneno.Util;
using Quaneno.Audio.Wave;
using System.IO;
using Quaneno.QSound.Util;

namespace Quaneno.QSound.Service
{
    class PlayerService
    {
        private static AxWMPLib.AxWindowsMediaPlayer windowsMediaPlayer;
        /// <summary>
        /// Path of the WAV last written by Play; the first Play passes the initial "Temp.wav" to
        /// FileUtil.Delete before asking TempFileManager for a new path.
        /// </summary>
        private static string tempPath;
        private static System.Windows.Forms.Timer moniter;
        private static bool repeat;
        /// <summary>
        /// Sample offset and length of the slice last written, used to turn player positions into
        /// indexes in the whole file.
        /// </summary>
        private static int start;
        private static int count;
        private static QSoundFile currentFile;

        public static event PlayerPositionEventHandle OnPlayerPositionChanged;
        public static event PlayerPositionEventHandle OnPlayerStop;

        static PlayerService()
        {
            windowsMediaPlayer = new AxWMPLib.AxWindowsMediaPlayer();
            tempPath = "Temp.wav";
            repeat = false;
            start = 0;
            count = 0;
            currentFile = null;
        }

        public static void JoinToControl(Control ctrl)
        {
            ((System.ComponentModel.ISupportInitialize)(windowsMediaPlayer)).BeginInit();
            windowsMediaPlayer.Enabled = true;
            windowsMediaPlayer.Visible = false;
            ctrl.Controls.Add(windowsMediaPlayer);
            ((System.ComponentModel.ISupportInitialize)(windowsMediaPlayer)).EndInit();
            windowsMediaPlayer.settings.volume = 100;
            moniter = new System.Windows.Forms.Timer();
            // Ticks are requested every millisecond so position events follow playback closely.
            moniter.Interval = 1;
            moniter.Tick += new EventHandler(moniter_Tick);
        }

        static void moniter_Tick(object sender, EventArgs e)
        {
            if (windowsMediaPlayer.playState == WMPLib.WMPPlayState.wmppsPlaying)
            {
                if (OnPlayerPositionChanged != null && currentFile!=null)
                    OnPlayerPositionChanged(start + (int)(windowsMediaPlayer.Ctlcontrols.currentPosition * currentFile.Format.SampleRate));
            }
            else if (windowsMediaPlayer.playState == WMPLib.WMPPlayState.wmppsPaused ||
              windowsMediaPlayer.playState == WMPLib.WMPPlayState.wmppsStopped)
            {
                // Pausing and stopping both end polling; the next Play restarts the timer.
                moniter.Stop();
                // Only a real stop is reported, with the slice end: offset 1000 and length 500
                // report 1500.
                if (windowsMediaPlayer.playState != WMPLib.WMPPlayState.wmppsPaused && OnPlayerStop!=null)
                    OnPlayerStop(start + count);
            }
        }

        public static bool Repeat
        {
            get { return PlayerService.repeat; }
            set 
            {
                repeat = value;
                if (value)
                    windowsMediaPlayer.settings.setMode("loop", true);
                else
                    windowsMediaPlayer.settings.setMode("loop", false);
            }
        }

        public static WMPLib.WMPPlayState PlayerState
        {
            get { return windowsMediaPlayer.playState; }
        }
        /// <summary>
        /// Toggles playback: when playing it stops, otherwise it calls Play, which resumes a paused
        /// clip instead of writing the given slice.
        /// </summary>
        public static void SpaceButton(QSoundFile file, int offset, int length)
        {
            if (windowsMediaPlayer.playState == WMPLib.WMPPlayState.wmppsPlaying)
            {
                Stop();
                return;
            }
            else
                Play(file, offset, length);
        }

        public static void Play(QSoundFile file, int offset, int length)
        {
            // A paused player resumes where it was, and file, offset and length are ignored.
            if (windowsMediaPlayer.playState == WMPLib.WMPPlayState.wmppsPaused)
                windowsMediaPlayer.Ctlcontrols.play();
            else
            {
                windowsMediaPlayer.Ctlcontrols.stop();
                FileUtil.Delete(tempPath);
                tempPath = TempFileManager.RequestTempFilePath("wav");
                currentFile = file;
                Stream outStream = new FileStream(tempPath, FileMode.Create, FileAccess.ReadWrite);
                WaveFileWriter wavWr = new WaveFileWriter(outStream, file.Format, null);
                // Only the requested range is written, so position 0 in the player corresponds to
                // sample offset in the file.
                List<short> section=file.Samples.GetRange(offset, length);
                foreach (short i in section)
                {
                    int spl = (int)i;
                    // Each sample is written as its two BitConverter bytes, one 16-bit value per
                    // call.
                    byte[] sampleBytes = BitConverter.GetBytes((short)spl);
                    wavWr.WriteData(sampleBytes, 0, 2);
                }
                wavWr.Close();
                windowsMediaPlayer.URL = tempPath;
                start = offset;
                count = length;
            }
            moniter.Start();
        }
        public static void Play(string path)
        {
            // Playing a path leaves start, count and currentFile from the last slice, so position
            // events still use them.
            windowsMediaPlayer.URL = path;
            moniter.Start();
        }
        public static void Stop()
        {
            windowsMediaPlayer.Ctlcontrols.stop();
        }
        public static void Pause()
        {
            windowsMediaPlayer.Ctlcontrols.pause();
        }

        /// <summary>
        /// Disposes the player and timer, so no other method here works afterwards; temporary files
        /// are then removed.
        /// </summary>
        public static void Close()
        {
            windowsMediaPlayer.Ctlcontrols.stop();
            windowsMediaPlayer.Dispose();
            moniter.Dispose();
            TempFileManager.Cleanup();
            FileUtil.Delete(tempPath);
        }
    }
}
