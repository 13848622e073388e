// Stand-in for the Windows Media Player type library (WMPLib): the play states and the settings and
// controls objects of the player stand-in.
using System.Collections.Generic;
using AxWMPLib;

namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3,
        wmppsScanForward = 4,
        wmppsScanReverse = 5,
        wmppsBuffering = 6,
        wmppsWaiting = 7,
        wmppsMediaEnded = 8,
        wmppsTransitioning = 9,
        wmppsReady = 10,
        wmppsReconnecting = 11,
        wmppsLast = 12
    }

    public interface IWMPSettings
    {
        int volume { get; set; }
        bool autoStart { get; set; }
        void setMode(string bstrMode, bool varfMode);
        bool getMode(string bstrMode);
    }

    public interface IWMPControls
    {
        double currentPosition { get; set; }
        void play();
        void stop();
        void pause();
    }

    internal class WMPSettings : IWMPSettings
    {
        private readonly Dictionary<string, bool> modes = new Dictionary<string, bool>();

        public int volume { get; set; } = 50;

        public bool autoStart { get; set; } = true;

        public void setMode(string bstrMode, bool varfMode)
        {
            // Unlike Windows Media Player, where a mode such as "loop" changes playback, this stub
            // only stores the mode so that getMode can read it back.
            modes[bstrMode] = varfMode;
        }

        public bool getMode(string bstrMode)
        {
            return modes.TryGetValue(bstrMode, out var value) && value;
        }
    }

    internal class WMPControls : IWMPControls
    {
        private readonly AxWindowsMediaPlayer player;

        internal WMPControls(AxWindowsMediaPlayer player)
        {
            this.player = player;
        }

        public double currentPosition
        {
            get { return player.Position; }
            set { player.Position = value; }
        }

        public void play()
        {
            player.Play();
        }

        public void stop()
        {
            player.Stop();
        }

        public void pause()
        {
            player.Pause();
        }
    }
}
