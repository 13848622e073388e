/*
 * Gives VALRATRA chips their board names, word-wide data mode, fixed trim option defaults and the
 * VALRATRA-specific VerC writer command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Quaneno.USBClassLibrary.Core;

using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.USBClassBase;

internal class NY7ChipConstant: MicronsChipConstant
{
    public override DataMode DataMode { get; } = DataMode.WORD;

    public NY7ChipConstant(): base("VALRATRA_FDB", "VALRATRA_EV_Board", "VALRATRA_COB"){}

    /// <summary>
    /// Each read builds a new dictionary, so changes made by a caller do not carry over to later
    /// reads.
    /// </summary>
    public override Dictionary<Bin.Core.TrimOptionItem, TrimOption> TrimOptionSetting
    {
        get
        {
            return new Dictionary<Bin.Core.TrimOptionItem, TrimOption>
            {
                { Bin.Core.TrimOptionItem.LowVolTemp, new((byte)8) },
                { Bin.Core.TrimOptionItem.FR, new((byte)0) },
            };
        }
    }

    public override CSIOTPCommand_VerC GetCommandOtpWriterVerC(Quaneno.Core.Otp otp, USBKernel kernel)
    {
        return new CSIOTPCommand_VerC_VALRATRA(kernel);
    }
}
