using System.ComponentModel;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// State of the media player; the description is the mode text the MCI device answers.
    /// Undefined is any other answer.
    /// </summary>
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
