/*
 * Checks that the I2C options agree with the I2C mode. In modes without an active bus, any pin or
 * address option is an error. In master and slave modes both pins are required and must share a
 * port, and the slave address is allowed, and range-checked, only in slave mode.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Validators.OptionRules
{
    using System.Linq;
    using Quaneno.QCode.Compiler.IxbeZo.Model;
    using Quaneno.QCode.Compiler.Util;

    internal class I2cRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            var mode = (I2cMode)option.GetValue(OptionId.I2cMode);
            if (mode == I2cMode.DISABLE || mode == I2cMode.NONE || mode == I2cMode.SUPERIO)
            {
                // Each stray option is reported at its own location, and the message names the
                // mode option as the one it depends on.
                foreach(var id in new OptionId[] {OptionId.I2cSdaPin, OptionId.I2cSclPin, OptionId.I2cSlaveAddress}.Where(id => option.IsOptionSet(id)))
                {
                    ec.Add(option.GetOptionLocation(id), QCodeErrorId.NECESSARY_OPTION_MISSING, OptionId.I2cMode.QcText());
                }
                return;
            }

            // Missing pins are reported at the mode option's location, since an unset pin option
            // has no location of its own to point at.
            if(!option.IsOptionSet(OptionId.I2cSdaPin))
            {
                ec.Add(option.GetOptionLocation(OptionId.I2cMode), QCodeErrorId.NECESSARY_OPTION_MISSING, OptionId.I2cSdaPin.QcText());
            }
            if (!option.IsOptionSet(OptionId.I2cSclPin))
            {
                ec.Add(option.GetOptionLocation(OptionId.I2cMode), QCodeErrorId.NECESSARY_OPTION_MISSING, OptionId.I2cSclPin.QcText());
            }

            // The port comparison needs both pins; when the ports differ, both options are marked
            // so that each line shows the error.
            if(option.IsOptionSet(OptionId.I2cSdaPin) && option.IsOptionSet(OptionId.I2cSclPin))
            {
                PinName sda = (PinName)option.GetValue(OptionId.I2cSdaPin);
                PinName scl = (PinName)option.GetValue(OptionId.I2cSclPin);
                if(sda.Port != scl.Port)
                {
                    ec.Add(option.GetOptionLocation(OptionId.I2cSdaPin), QCodeErrorId.I2C_PIN_MUST_WITH_IN_SAME_PORT);
                    ec.Add(option.GetOptionLocation(OptionId.I2cSclPin), QCodeErrorId.I2C_PIN_MUST_WITH_IN_SAME_PORT);
                }
            }

            if (mode == I2cMode.SLAVE)
            {
                if (option.IsOptionSet(OptionId.I2cSlaveAddress))
                {
                    int address = (int)option.GetValue(OptionId.I2cSlaveAddress);
                    // Slave addresses are 7-bit: 127 (0x7f) passes, while 128 is reported together
                    // with the allowed range text.
                    if (address < 0 || address > 0x7f)
                    {
                        ec.Add(option.Locations[OptionId.I2cSlaveAddress], QCodeErrorId.INVALID_VALUE, "0 ~ 127");
                    }
                }
            }
            else if (mode == I2cMode.MASTER)
            {
                if (option.IsOptionSet(OptionId.I2cSlaveAddress))
                {
                    ec.Add(option.Locations[OptionId.I2cSlaveAddress], QCodeErrorId.OPTION_MUST_WRITE_IN_SLAVE_MODE);
                }
            }
        }
    }
}
