// Stand-in for the Windows Media Player ActiveX control (AxWMPLib.AxWindowsMediaPlayer): it renders no
// sound; it keeps the play state and the position of the media set in URL, so callers can follow it.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using WMPLib;

namespace AxWMPLib
{
    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        private readonly Stopwatch clock = new Stopwatch();
        private double startPosition;
        private string url = string.Empty;

        public AxWindowsMediaPlayer()
        {
            settings = new WMPSettings();
            Ctlcontrols = new WMPControls(this);
        }

        public IWMPSettings settings { get; }

        /// <summary>
        /// Raised each time the play state changes, with the new state.
        /// </summary>
        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;

        public IWMPControls Ctlcontrols { get; }

        /// <summary>
        /// Setting a media starts it from the beginning when autoStart is on, as the real control does.
        /// </summary>
        public string URL
        {
            get { return url; }
            set
            {
                Stop();
                url = value ?? string.Empty;
                Duration = MediaDuration(url);
                if (settings.autoStart && url.Length > 0)
                {
                    Play();
                }
            }
        }

        /// <summary>
        /// Length in seconds of the current media (a wave file), 0 when it cannot be read.
        /// </summary>
        internal double Duration { get; private set; }

        public WMPPlayState playState
        {
            get
            {
                // The state is brought up to date when it is read: a media that has played to its end
                // stops, or starts over in loop mode.
                if (state == WMPPlayState.wmppsPlaying && Position >= Duration)
                {
                    if (settings.getMode("loop") && Duration > 0)
                    {
                        startPosition = 0;
                        clock.Restart();
                    }
                    else
                    {
                        Stop();
                    }
                }
                return state;
            }
        }

        private WMPPlayState state = WMPPlayState.wmppsUndefined;

        internal double Position
        {
            get { return Math.Min(startPosition + clock.Elapsed.TotalSeconds, Duration); }
            set
            {
                startPosition = Math.Max(0, Math.Min(value, Duration));
                if (clock.IsRunning)
                {
                    clock.Restart();
                }
                else
                {
                    clock.Reset();
                }
            }
        }

        internal void Play()
        {
            if (url.Length == 0 || state == WMPPlayState.wmppsPlaying)
            {
                return;
            }
            clock.Start();
            SetState(WMPPlayState.wmppsPlaying);
        }

        internal void Pause()
        {
            if (state != WMPPlayState.wmppsPlaying)
            {
                return;
            }
            startPosition = Position;
            clock.Reset();
            SetState(WMPPlayState.wmppsPaused);
        }

        internal void Stop()
        {
            clock.Reset();
            startPosition = 0;
            if (state != WMPPlayState.wmppsUndefined)
            {
                SetState(WMPPlayState.wmppsStopped);
            }
        }

        private void SetState(WMPPlayState value)
        {
            if (state == value)
            {
                return;
            }
            state = value;
            PlayStateChange?.Invoke(this, new _WMPOCXEvents_PlayStateChangeEvent((int)value));
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// Reads the byte rate of the "fmt " chunk and the size of the "data" chunk of a RIFF wave file.
        /// </summary>
        private static double MediaDuration(string path)
        {
            try
            {
                if (!File.Exists(path))
                {
                    return 0;
                }
                using (var reader = new BinaryReader(File.OpenRead(path)))
                {
                    if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF")
                    {
                        return 0;
                    }
                    reader.ReadInt32();
                    if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE")
                    {
                        return 0;
                    }
                    int byteRate = 0;
                    while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                    {
                        string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                        int size = reader.ReadInt32();
                        long next = reader.BaseStream.Position + size + (size & 1);
                        if (id == "fmt ")
                        {
                            reader.ReadInt16();
                            reader.ReadInt16();
                            reader.ReadInt32();
                            byteRate = reader.ReadInt32();
                        }
                        else if (id == "data")
                        {
                            // A writer that was not closed leaves the size 0: the rest of the file is data.
                            long length = size > 0 ? size : reader.BaseStream.Length - reader.BaseStream.Position;
                            return byteRate > 0 ? (double)length / byteRate : 0;
                        }
                        reader.BaseStream.Position = next;
                    }
                }
            }
            catch (IOException)
            {
            }
            return 0;
        }
    }

    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);

    public class _WMPOCXEvents_PlayStateChangeEvent
    {
        public int newState;

        public _WMPOCXEvents_PlayStateChangeEvent(int newState)
        {
            this.newState = newState;
        }
    }
}
