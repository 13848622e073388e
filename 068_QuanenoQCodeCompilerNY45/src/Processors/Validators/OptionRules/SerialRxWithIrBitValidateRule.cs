/*
 * In I2C mode, rejects an IR_BIT set to anything other than bit4, placing
 * IR_BIT_MUST_BE_4BIT_IN_I2C_MODE on both the serial mode option and the IR_BIT option.
 */
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules {
    class SerialRxWithIrBitValidateRule: IOptionValidateRule {
        public void Validate(IErrorCollect ec, QCodeOption option) {
            if (!SerialControlMode.I2C.Equals(option.SerialControlMode)) {
                return;
            }

            // An unset IR_BIT passes, so the rule restricts only an explicit value.
            if (!option.IsOptionSet(OptionId.IR_BIT) || IrBit.bit4.Equals(option.GetValue(OptionId.IR_BIT))) {
                return;
            }

            ec.Add(option.GetOptionLocation(OptionId.SERIAL_CONTROL_MODE),
                QCodeErrorId.IR_BIT_MUST_BE_4BIT_IN_I2C_MODE
                );
            ec.Add(option.GetOptionLocation(OptionId.IR_BIT),
                QCodeErrorId.IR_BIT_MUST_BE_4BIT_IN_I2C_MODE
                );

        }
    }
}
