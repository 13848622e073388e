/*
 * Flags a conflict when the serial control mode carries IR and LV codes in RX while an IR mode
 * other than I_None is also set. The error is reported at both options so each line is marked.
 */
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    internal class SerialRxWithIrBitValidateRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (!SerialControlMode.IrAndLvCodeInRx.Equals(option.GetValue(OptionId.SerialControlMode)))
            {
                return;
            }
            // An unset IR mode, or I_None, means there is no clash.
            if (!option.IsOptionSet(OptionId.IrMode) || option.IrMode == IrBit.I_None)
            {
                return;
            }
            ec.Add(option.Locations[OptionId.SerialControlMode], QCodeErrorId.IrConflict, new object[0]);
            ec.Add(option.Locations[OptionId.IrMode], QCodeErrorId.IrConflict, new object[0]);
        }
    }
}
