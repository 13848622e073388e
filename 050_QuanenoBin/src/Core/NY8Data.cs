/*
 * Declares two per-body constant contracts. One gives the Lvr register chosen by OTP id, version
 * and clocks, special registers, option lists and a hook that adjusts a bin file's options. The
 * other gives a voltage register, options, tone patch support and an option address.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;

namespace Quaneno.Bin.Core
{
    internal interface INY8BodyConstants
    {
        Register<VoltageType> GetLvrRegister(OtpId otpId, int ver, OscillatorClockType osc, InstructionClockType instruction);

        Tuple<OptionItem, BaseRegister>[] GetSpecialRegister { get; }

        /// <summary>
        /// Each entry pairs an integer configuration version with the special registers listed for
        /// it.
        /// </summary>
        Tuple<int, Tuple<OptionItem, BaseRegister>[]>[] GetConfigurationVersionSpecialRegister { get; }

        OptionItem[] Options { get; }

        OptionItem[] PinOptions { get; }

        void SpecialOptionSetting(IBinFile binFile);

        bool ChangeInputHighVoltageDisplay { get; }
    }

    /// <summary>
    /// Constants for the TELTENIX image body.
    /// </summary>
    internal interface INY8LBodyConstants
    {
        BaseRegister GetVoltageRegister { get; }

        OptionItem[] Options { get; }

        bool SupportTonePatch { get; }

        int OptionAddress { get; }
    }
}
