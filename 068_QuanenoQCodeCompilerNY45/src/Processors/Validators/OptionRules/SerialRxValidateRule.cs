/*
 * Checks that the serial control options fit together, branching on whether SERIAL_CONTROL_MODE is
 * set and, if it is, on whether its value is I2C or SPI. With no mode set, each dependent serial
 * option that is set is reported as missing the mode. In I2C, IR selections that turn IR on
 * conflict with the mode, and BIT_DATA_LENGTH is required. In SPI, BIT_DATA_LENGTH and
 * SERIAL_CLOCK_IO_MODE are required, and a FALLING trigger on SPI TX is rejected.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules {
    class SerialRxValidateRule: IOptionValidateRule {
        public void Validate(IErrorCollect ec, QCodeOption option) {
            // case: serial rx isn't set
            if (!option.IsOptionSet(OptionId.SERIAL_CONTROL_MODE)) {
                // check SERIAL_CLOCK_IO_MODE
                if (option.IsOptionSet(OptionId.SERIAL_CLOCK_IO_MODE)) {
                    // Each error sits on the dependent option's own location, so every orphan
                    // option gets its own error, all naming SERIAL_CONTROL_MODE.
                    ec.Add(option.GetOptionLocation(OptionId.SERIAL_CLOCK_IO_MODE),
                        QCodeErrorId.MISSING_OPTION, OptionId.SERIAL_CONTROL_MODE.QcText());
                }
                // check BIT_DATA_LENGTH
                if (option.IsOptionSet(OptionId.BIT_DATA_LENGTH)) {
                    ec.Add(option.GetOptionLocation(OptionId.BIT_DATA_LENGTH),
                        QCodeErrorId.MISSING_OPTION, OptionId.SERIAL_CONTROL_MODE.QcText());
                }
                // check SERIAL_CLOCK_TRIGGER_ON_SPI_TX
                if (option.IsOptionSet(OptionId.SERIAL_CLOCK_TRIGGER_ON_SPI_TX)) {
                    ec.Add(option.GetOptionLocation(OptionId.SERIAL_CLOCK_TRIGGER_ON_SPI_TX),
                        QCodeErrorId.MISSING_OPTION, OptionId.SERIAL_CONTROL_MODE.QcText());
                }

                // Without a mode there is nothing more to check.
                return;
            }

            // case : SERIAL_CONTROL_MODE = I2C
            if (SerialControlMode.I2C.Equals(option.GetValue(OptionId.SERIAL_CONTROL_MODE))) {
                var ir = option.GetValue(OptionId.SELECT_IR);
                // Both IR.ON and IR.ON_WITH_SPILL_PRT1_TO_PRT0 conflict with I2C; the error, which
                // has no message arguments, is placed on both options so each statement is marked.
                if (IR.ON.Equals(ir) || IR.ON_WITH_SPILL_PRT1_TO_PRT0.Equals(ir)) {
                    ec.Add(option.GetOptionLocation(OptionId.SELECT_IR), 
                        QCodeErrorId.CONFLICT_OPTION, new object[]{  });
                    ec.Add(option.GetOptionLocation(OptionId.SERIAL_CONTROL_MODE), 
                        QCodeErrorId.CONFLICT_OPTION, new object[] { });
                }

                if (!option.IsOptionSet(OptionId.BIT_DATA_LENGTH)) {
                    // The missing-option error is placed on the mode, because the absent
                    // BIT_DATA_LENGTH has no location of its own.
                    ec.Add(option.GetOptionLocation(OptionId.SERIAL_CONTROL_MODE), 
                        QCodeErrorId.MISSING_OPTION, OptionId.BIT_DATA_LENGTH.QcText());
                }

                return;
            }

            // Any mode value other than I2C or SPI passes without further checks.
            if (SerialControlMode.SPI.Equals(option.GetValue(OptionId.SERIAL_CONTROL_MODE))) {
                if (!option.IsOptionSet(OptionId.BIT_DATA_LENGTH)) {
                    ec.Add(option.GetOptionLocation(OptionId.SERIAL_CONTROL_MODE), 
                        QCodeErrorId.MISSING_OPTION, OptionId.BIT_DATA_LENGTH.QcText());
                }
                if (!option.IsOptionSet(OptionId.SERIAL_CLOCK_IO_MODE)) {
                    ec.Add(option.GetOptionLocation(OptionId.SERIAL_CONTROL_MODE),
                        QCodeErrorId.MISSING_OPTION, OptionId.SERIAL_CLOCK_IO_MODE.QcText());
                }

                if (option.IsOptionSet(OptionId.SERIAL_CLOCK_TRIGGER_ON_SPI_TX)) {
                    // A set trigger is rejected only when its value is FALLING; the message names
                    // the option and that value.
                    if (SerialControlSpiClockTrigger.FALLING.Equals(
                            option.GetValue(OptionId.SERIAL_CLOCK_TRIGGER_ON_SPI_TX)
                        )) {
                        ec.Add(option.GetOptionLocation(OptionId.SERIAL_CLOCK_TRIGGER_ON_SPI_TX),
                            QCodeErrorId.INVALID_OPTION_VALUE, 
                            OptionId.SERIAL_CLOCK_TRIGGER_ON_SPI_TX.QcText(), 
                            SerialControlSpiClockTrigger.FALLING.QcText());
                    }
                }
            }

        }
    }
}
