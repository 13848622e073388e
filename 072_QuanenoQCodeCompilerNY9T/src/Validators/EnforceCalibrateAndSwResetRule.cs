/*
 * Reports an error at the force-calibrate option when forced calibration is switched on and the
 * sleep software reset toff value is zero.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY9T.Model;
namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    internal class EnforceCalibrateAndSwResetRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (option.IsOptionSet(OptionId.ForceCalibrate))
            {
                if (OptionSwitch.On.Equals(option.GetValue(OptionId.ForceCalibrate)))
                {
                    // The unboxing cast throws if the stored toff value is not an int; the message
                    // names the toff option by its QCode text.
                    if ((int)option.GetValue(OptionId.SleepSwResetToff) == 0)
                    {
                        ec.Add(option.Locations[OptionId.ForceCalibrate],
                            QCodeErrorId.NoteQCodeToffZero,
                            OptionId.SleepSwResetToff.QcText());
                    }
                }
            }
        }
    }
}
