/*
 * Internal feedback routes: None is 0 and the seven described routes take 1 to 7. The undescribed
 * members follow by implicit numbering, from Clean at 8 to Yes at 80, so inserting or moving one
 * shifts every later value.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum InternalFeedbackType
    {
        [Description("No Internal Feedback")]
        None,
        /// <summary>
        /// The labels drop the 1 from OKY1 where only one OKY is involved, so OKY1_To_IO1 reads OKY
        /// Internal Feedback To IO1.
        /// </summary>
        [Description("OKY Internal Feedback To OKY")]
        OKY1_To_OKY1,
        [Description("OKY Internal Feedback To IO1")]
        OKY1_To_IO1,
        [Description("OKY Internal Feedback To IO2")]
        OKY1_To_IO2,
        [Description("OKY1 Internal Feedback To OKY2")]
        OKY1_To_OKY2,
        [Description("IO1 Internal Feedback To OKY")]
        IO1_To_OKY1,
        [Description("IO2 Internal Feedback To OKY")]
        IO2_To_OKY1,
        [Description("OKY2 Internal Feedback To OKY1")]
        OKY2_To_OKY1,
        // Further values that the tools use.
        Clean,
        Control_QIO1,
        Control_QIO4,
        Control_QIO7,
        DISABLE,
        DISABLEB,
        Debounce,
        DeviceDefault,
        Disable_Standby_Mode_EOS,
        Enable,
        EnableWithSpecialSentence_External,
        EnableWithoutWithSS_External,
        External,
        IF1,
        IF2,
        IF3,
        IO1,
        IO2,
        IO2To1,
        Idle_Back,
        Idle_BasyBack,
        Invalid,
        L00_01,
        L1,
        LessClean,
        Lock,
        MaskAll,
        NonFeedback,
        OFF,
        OKY1EOS_HighPrecedence,
        OKY1EOS_LowPrecedence,
        /// <summary>
        /// OKY1To1 (39) is a separate member, not an alias of OKY1_To_OKY1 (1), and it does not
        /// compare equal to it.
        /// </summary>
        OKY1To1,
        OKY2EOS_LowPrecedence,
        OKY2PlayingToOKY1,
        OKY2ToOKY2,
        ON,
        Off_1,
        Off_2,
        Off_3,
        Opp,
        P17,
        P2,
        P26,
        P27,
        PBask_Idle,
        Pause,
        Pin1,
        Pin4,
        Retrigger,
        Reverse_2,
        S03_04,
        S16,
        SelectK2,
        SelectK3,
        Setting_1,
        Setting_6,
        Single,
        Step1,
        Step100,
        Step1024,
        Step200,
        T1,
        T4,
        T6,
        T7,
        TableEnd1,
        TableEnd2,
        TableEnd3,
        Three,
        Two,
        UH2,
        Whole,
        Yes,
        // Other names of the values above.
        Disable = DISABLE,
        /// <summary>
        /// Each alias shares its target's value: NONE is 0, Disable is 12, Off is 36 and On is 43.
        /// After a cast, an alias and its target cannot be told apart.
        /// </summary>
        NONE = None,
        /// <summary>
        /// OKY1ToOKY1, OKY1ToOKY2 and OKY2ToOKY1 equal 1, 4 and 7, the values of the described
        /// routes they rename.
        /// </summary>
        OKY1ToOKY1 = OKY1_To_OKY1,
        OKY1ToOKY2 = OKY1_To_OKY2,
        OKY2ToOKY1 = OKY2_To_OKY1,
        Off = OFF,
        On = ON,
    }
}
