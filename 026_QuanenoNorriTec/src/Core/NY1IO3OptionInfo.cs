/*
 * Chip-specific option sets for IO and OKY pins, all plain auto-properties. The IO3 and IO4
 * classes extend DefaultIo with a second pull-low flag, and IO3 also gets an active-low flag,
 * while the IO5 class stands alone with its own defaults. The OKY1 and OKY2 classes extend
 * DefaultOky with further flags, their own DisCc and a per-instance DefaultTriggerOption. OKY1
 * also adds IsOnlyOky2, IsLowActive and IsPullLow2.
 */
namespace Quaneno.NorriTec.Core
{
    public class NY1IO3OptionInfo : DefaultIo
    {
        /// <summary>
        /// 低为有效
        /// </summary>
        public bool IsLowActive { get; set; }

        public bool IsPullLow2 { get; set; }
    }

    public class NY1IO4OptionInfo : DefaultIo
    {
        public bool IsPullLow2 { get; set; }
    }

    /// <summary>
    /// Not derived from DefaultIo, so it has no input, trigger or connection settings. Its
    /// IsPullLow starts false, whereas DefaultIo's starts true, and low-latch and output start
    /// disabled with normal mode on.
    /// </summary>
    public class NY1IO5OptionInfo
    {
        public int PercentCc { get; set; }

        public bool DisCc { get; set; }

        public bool IsNormalMode { get; set; } = true;

        /// <summary>
        /// 是否为Drive属性
        /// </summary>
        public bool IsDrive { get; set; }

        public bool DisLowLatch { get; set; } = true;

        public bool DisOutput { get; set; } = true;

        public bool IsPullLow { get; set; }

        public bool IsPullLow2 { get; set; }
    }

    /// <summary>
    /// OKY1
    /// </summary>
    public class NY1Oky1OptionInfo : DefaultOky
    {
        public bool Reset { get; set; }

        /// <summary>
        /// Apart from this flag and IsOnlyOky2, every boolean declared in this class starts false.
        /// </summary>
        public bool DisPause { get; set; } = true;

        public ITriggerOption TriggerMode2 { get; set; } = new DefaultTriggerOption();

        public bool IsOnlyOky2 { get; set; } = true;

        public bool EnLevelSequential { get; set; }

        /// <summary>
        /// 低为有效
        /// </summary>
        public bool IsLowActive { get; set; }

        /// <summary>
        /// 有源为低
        /// </summary>
        public bool IsPullLow2 { get; set; }

        public bool EnRandom { get; set; }

        public bool IsSqOff { get; set; }

        public bool DisCc { get; set; }

        public bool EnRepeatPlayStop { get; set; }

        public bool EnEdgeLoop { get; set; }

        public bool EnToggle { get; set; }
    }

    public class NY1Oky2OptionInfo : DefaultOky
    {
        public bool IsSqOff { get; set; }

        public bool Reset { get; set; }

        /// <summary>
        /// As in the OKY1 class, pause starts disabled and the other booleans declared here start
        /// false.
        /// </summary>
        public bool DisPause { get; set; } = true;

        public ITriggerOption TriggerMode2 { get; set; } = new DefaultTriggerOption();

        public bool EnLevelSequential { get; set; }

        public bool EnRandom { get; set; }

        public bool DisCc { get; set; }

        public bool EnRepeatPlayStop { get; set; }

        public bool EnEdgeLoop { get; set; }

        public bool EnToggle { get; set; }
    }
}
