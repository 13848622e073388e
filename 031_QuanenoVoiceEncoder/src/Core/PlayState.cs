namespace Quaneno.VoiceEncoder.Core
{
    using System.ComponentModel;

    public enum PlayState
    {
        /// <summary>
        /// Undefined is -1 so Stopped keeps the value 0.
        /// </summary>
        [Description("")]
        Undefined = -1,

        [Description("stopped")]
        Stopped,

        [Description("playing")]
        Playing,

        [Description("paused")]
        Paused,

        /// <summary>
        /// The MCI mode text of a device that is open and not yet playing.
        /// </summary>
        [Description("open")]
        Opened,
    }
}
