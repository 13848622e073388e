/*
 * Timer clock sources: Internal is 0, External is 1, UNKNOWN is -1 and InstructionCounter is 2.
 * Tool names follow from 3 to 10, or they share an earlier value.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum TimerSource
    {
        [Description("Internal")]
        Internal,
        [Description("External")]
        External,
        [Description("Not set")]
        UNKNOWN = -1,
        [Description("InstructionCounter")]
        InstructionCounter = 2,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("EX_INSTC_XTL")]
        EX_INSTC_XTL = 3,
        [Description("ExCKI")]
        ExCKI = 4,
        /// <summary>
        /// ExCki and Ex_Cki share ExCKI's 4. ExCki0 (5), Exclk (6), ExtClk (7) and ExternalCki (8)
        /// each hold their own value.
        /// </summary>
        ExCki = ExCKI,
        [Description("ExCki0")]
        ExCki0 = 5,
        Ex_Cki = ExCKI,
        [Description("Exclk")]
        Exclk = 6,
        [Description("ExtClk")]
        ExtClk = 7,
        [Description("ExternalCki")]
        ExternalCki = 8,
        [Description("InternalInstruction")]
        InternalInstruction = 9,
        [Description("ceckp")]
        ceckp = 10
    }
}
