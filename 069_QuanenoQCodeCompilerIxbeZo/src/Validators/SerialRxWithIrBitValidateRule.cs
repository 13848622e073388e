/*
 * Reports both SERIAL_OUT and INTERRUPT_INFRARED when serial output is IntByte and the interrupt
 * infrared option is set with an IR mode other than Bit4.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    class SerialRxWithIrBitValidateRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (!SerialControlMode.IntByte.Equals(option.GetValue(OptionId.QOP_SERIAL_OUT))) return;
            if (!option.IsOptionSet(OptionId.QOP_INTERRUPT_INFRARED) || option.IrMode == IrBit.Bit4) return;
            ec.Add(option.Locations[OptionId.QOP_SERIAL_OUT], QCodeErrorId.SerialRxWorksIn4Bit_E);
            ec.Add(option.Locations[OptionId.QOP_INTERRUPT_INFRARED], QCodeErrorId.SerialRxWorksIn4Bit_E);
        }
    }
}
