using System.ComponentModel;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    /// <summary>
    /// Mode type.
    /// </summary>
    public enum LEDStripMode
    {
        /// <summary>
        /// Single-String.
        /// </summary>
        [Description("Single-String")]
        Single_String,


        /// <summary>
        /// Sync-Play.
        /// </summary>
        [Description("Sync-Play")]
        Sync_Play,

        /// <summary>
        /// Scrolling-Text.
        /// </summary>
        [Description("Scrolling-Text")]
        Scrolling_Text,

        /// <summary>
        /// Random-Bit.
        /// </summary>
        [Description("Random-Bit")]
        RandomBit,

        /// <summary>
        /// Parallel-Bit.
        /// </summary>
        [Description("Parallel-Bit")]
        ParallelBit,

        /// <summary>
        /// Keep.
        /// </summary>
        [Description("Keep")]
        Keep,

        /// <summary>
        /// LDR.
        /// </summary>
        [Description("LDR")]
        LDR,

        /// <summary>
        /// Decrease.
        /// </summary>
        [Description("Decrease")]
        Decrease,
    }

    /// <summary>
    /// LED type.
    /// </summary>
    public enum LEDType
    {
        /// <summary>
        /// RGB.
        /// </summary>
        [Description("RGB")]
        RGB,

        /// <summary>
        /// RBG.
        /// </summary>
        [Description("RBG")]
        RBG,

        /// <summary>
        /// BRG.
        /// </summary>
        [Description("BRG")]
        BRG,

        /// <summary>
        /// BGR.
        /// </summary>
        [Description("BGR")]
        BGR,

        /// <summary>
        /// GBR.
        /// </summary>
        [Description("GBR")]
        GBR,

        /// <summary>
        /// GRB.
        /// </summary>
        [Description("GRB")]
        GRB
    }

    /// <summary>
    ///  Sequence mode.
    /// </summary>
    [DefaultValue("Normal")]
    public enum LedSequenceMode
    {
        /// <summary>
        /// Normal.
        /// </summary>
        [Description("Normal")]
        Normal,

        /// <summary>
        /// Reverse.
        /// </summary>
        [Description("Reverse")]
        Reverse,

        /// <summary>
        /// In order.
        /// </summary>
        [Description("In Order")]
        InOrder = Normal,

        /// <summary>
        /// Odd-even alternating.
        /// </summary>
        [Description("Odd-Even Alternating")]
        OddEvenAlternating = Reverse,
    }


    /// <summary>
    ///  Polarity.
    /// </summary>
    [DefaultValue("Positive")]
    public enum PolarityType
    {
        /// <summary>
        /// Disable.
        /// </summary>
        [Description("Disable")]
        Disable,

        /// <summary>
        /// Negative.
        /// </summary>
        [Description("Negative")]
        Negative,

        /// <summary>
        /// Positive.
        /// </summary>
        [Description("Positive")]
        Positive,

        /// <summary>
        /// Positive-Negative.
        /// </summary>
        [Description("Positive-Negative")]
        PositiveNegative

    }
}
