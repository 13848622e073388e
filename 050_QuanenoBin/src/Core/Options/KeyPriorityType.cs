/*
 * FirstKey (0) and LastKey (1) are described, and the rest follow implicitly from High at 2 to
 * 下降觸發 at 21; with no aliases, each name here has its own value, so On and Off differ.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum KeyPriorityType
    {
        [Description("First Key")]
        FirstKey,
        [Description("Last Key")]
        LastKey,
        // Further values that the tools use.
        High,
        HighPriority,
        IO1,
        In_Sentence_0,
        InterruptImmediately,
        LongSignal,
        Low,
        Lower,
        None,
        Normal,
        OKY,
        Off,
        On,
        PRIORITY0,
        PWMKey,
        PowerOn,
        RestartOnly,
        ResumeFrameModel,
        T1,
        下降觸發,
    }
}
