using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    /// <summary>
    /// 割込みを許可する機能を指します。
    /// </summary>
    internal enum InterruptService
    {
        /// <summary>アクション INT 機能</summary>
        [QcText("action")]
        ACTION,

        /// <summary>QIO INT 機能</summary>
        [QcText("qio")]
        QIO,

        /// <summary>M-INT 機能</summary>
        [QcText("melody")]
        MELODY,

        /// <summary>タイマ INT 機能</summary>
        [QcText("timer")]
        TIMER,

        /// <summary>
        /// Has no script text; marks an unrecognized or unset interrupt service.
        /// </summary>
        UNKNOWN,
        // Names the chip compilers (068-072) and the editor (076) use.
        EachClock,
        First,
        FTimer,
        Interrupt,
        InterruptServiceAction,
        InterruptServiceBios,
        InterruptServiceMelody,
        MixService,
        NO,
        SERIAL,
        Touch,
        [QcText("action")] Action = ACTION,
        [QcText("melody")] Melody = MELODY,
        [QcText("qio")] Qio = QIO,
    }
}
