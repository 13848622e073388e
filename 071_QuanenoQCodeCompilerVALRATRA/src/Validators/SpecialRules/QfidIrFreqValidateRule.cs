/*
 * When both the IR option and the QFID protocol option are set, checks that an explicitly set
 * script frequency is the 75 kHz value and an explicitly set carrier frequency is the 7 kHz value.
 * An option that is not set is not checked. Each error points at the source location where that
 * option was set, read from Locations.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators.SpecialRules
{
    class QfidIrFreqValidateRule : INy7Validator
    {
        #region INy7Validator 成员

        public void Validate(IErrorCollect ec, Model.QCodeProgram prog)
        {
            if (prog.Option.IsOptionSet(OptionId.IR) && prog.Option.IsOptionSet(OptionId.ProtocolQFID))
            {
                if (prog.Option.IsOptionSet(OptionId.ScriptFreq))
                {
                    if (!IrFreq._75_00_KHz.Equals(prog.Option.GetValue(OptionId.ScriptFreq)))
                    {
                        ec.Add(prog.Option.Locations[OptionId.ScriptFreq], QCodeErrorId.RCC_QFID_IR_FREQ_ONLY_SUPPORTS_75KHZ);
                    }
                }
                if (prog.Option.IsOptionSet(OptionId.CarryFreq))
                {
                    if (!IrCarry._7_00_KHz.Equals(prog.Option.GetValue(OptionId.CarryFreq)))
                    {
                        ec.Add(prog.Option.Locations[OptionId.CarryFreq], QCodeErrorId.RCC_QFID_IR_FREQ_ONLY_SUPPORTS_75KHZ);
                    }
                }
            }
        }

        #endregion
    }
}
