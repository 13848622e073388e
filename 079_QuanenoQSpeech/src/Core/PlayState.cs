/*
 * Playback states with explicit values. Undefined is -1 with an empty description and sits below
 * Stopped at 0.
 */
using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    public enum PlayState
    {
        [Description("")]
        Undefined = -1,
        [Description("stopped")]
        Stopped = 0,
        [Description("playing")]
        Playing = 1,
        [Description("paused")]
        Paused = 2
    }
}
