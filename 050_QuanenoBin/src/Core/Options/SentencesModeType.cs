/*
 * Lists sentence modes: First (0) and Second (1) carry the Descriptions 1st and 2nd, and 2 to 20
 * are bare values.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum SentencesModeType
{
    [Description("1st")]
    First = 0,

    [Description("2nd")]
    Second = 1,
    // Further values that the tools use.
    Control = 2,
    /// <summary>
    /// None is a value of its own here, 6, not 0.
    /// </summary>
    Fast = 3,
    Mode1 = 4,
    Mode2 = 5,
    None = 6,
    Normal0 = 7,
    Page1 = 8,
    Page2 = 9,
    RepeatHold = 10,
    SaxMusic = 11,
    Sentences1 = 12,
    Sentences2 = 13,
    SentencesMode = 14,
    SingleRepeatMode = 15,
    Slow = 16,
    Step1Step = 17,
    Step2Step = 18,
    StepA = 19,
    Trigger = 20,
}
