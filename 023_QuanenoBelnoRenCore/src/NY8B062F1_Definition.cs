/*
 * Extends the NY8B062E transfer with rules that depend on whether the source is an NY8B062F.
 * Use_TMx_HRC survives only from that source. PA0 and PA3 pins from any other source lose PWM
 * output.
 */
using Quaneno.Core;
using System.Linq;

namespace Quaneno.BelnoRen.Core
{
    class NY8B062F1_Definition : NY8B062E_Definition
    {
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom)
        {
            // For example, an NY8B062F source passes its own value, while an NY8B062E source
            // yields Disable.
            targetMaskRom.Use_TMx_HRC = sourceMaskRom.Id == MaskRomId.NY8B062F ? sourceMaskRom.Use_TMx_HRC : OptionSwitch.Disable;
            base.OptionSetting(sourceMaskRom, targetMaskRom);
            AddCompatibleBody(sourceMaskRom, targetMaskRom, MaskRomId.NY8B062F);
        }
        public override void PinOptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom, NY8MicronPin sourcePin, NY8MicronPin targetPin)
        {
            //Only NY8B062F can let PA0 and PA3 output TM0 TM1 pin.
            //因為他有包含PWM，所以原先的轉換機制會判斷成PWM，其他腳位都不會有這個問題
            //需要因為此bug把Pwm開關關掉
            if (sourceMaskRom.Id != MaskRomId.NY8B062F)
            {
                // For example, with an NY8B062E source, target pin PA3 is disabled, while PA1 is
                // left as it was.
                if (targetPin.Port == MicronPort.PA && new[] { 0, 3 }.Any(feet => targetPin.Feet == feet))
                {
                    targetPin.PwmOutput = OptionSwitch.Disable;
                }
            }
        }
    }
}
