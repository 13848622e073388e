/*
 * Converts an NY8F2241-family mask ROM model to and from its configuration-block bytes by layering
 * extra register fields on top of the NY8BM84A layout. The generator starts from the NY8BM84A byte
 * image and records the PWM pin mapping body through three option bits and a pad bit. It then
 * routes each PWM channel to a pin according to which pins have PWM output enabled. The reader
 * runs the NY8BM84A reader first, rewinds the stream and reads the raw block again, decoding the
 * mapping body before anything else and using it to turn channel select values back into per-pin
 * flags. Pins are looked up by names such as "PA.5", split into a port letter and a pin number.
 */
namespace Quaneno.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    internal partial class NY8ConfigBlockConverter : IConfigBlockConverter
    {
        /// <summary>
        /// Each PWM output register holds one select value, so when several pins for the same
        /// channel are enabled the last matching check wins. For example, with PB.1 and PA.5 both
        /// enabled, the channel 1 select ends at 3 and the reader then reports only PA.5. A channel
        /// with no enabled pin keeps whatever value the NY8BM84A image put there.
        /// </summary>
        private byte[] NY8F2241CbFileGenerator(NY8MaskRom maskRom)
        {
            // Starting from the NY8BM84A bytes keeps every field this method does not touch at the
            // base generator's value.
            var helper = new RegisterHelper(NY8BM84ACbFileGenerator(maskRom), 0, 0, true);
            // NY8BE62D is marked by clearing the option bit. The reader tests this bit first, so
            // this bit alone decides NY8BE62D on read-back.
            if (maskRom.PwmMappingBody == MaskRomId.NY8BE62D)
            {
                helper.Set(f2481OptReg, 0);
                helper.Set(e62DP1DReg, 0);
                helper.Set(e62DIHrcReg, 1);
                helper.Set(m62DPadReg, 1);
            }
            else
            {
                // The pad bit is 1 only for NY8BM62D. The reader maps pad 0 to NY8BE64A, so any
                // other non-NY8BE62D body reads back as NY8BE64A.
                helper.Set(m62DPadReg, maskRom.PwmMappingBody == MaskRomId.NY8BM62D ? (uint)1 : 0);
                helper.Set(f2481OptReg, 1);
                helper.Set(e62DP1DReg, 1);
                helper.Set(e62DIHrcReg, 0);
            }

            // Channel 1 select: PB.4 gives 0 except on NY8BE62D, where PB.5 gives 0 instead. PB.1,
            // PA.3 and PA.5 give 1, 2 and 3 on every body.
            var pinSetting = GetPinSettingByName("PB.4", maskRom);
            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE
                && maskRom.PwmMappingBody != MaskRomId.NY8BE62D)
            {
                helper.Set(pwm1OutputM84AReg, 0);
            }

            pinSetting = GetPinSettingByName("PB.5", maskRom);
            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE
                && maskRom.PwmMappingBody == MaskRomId.NY8BE62D)
            {
                helper.Set(pwm1OutputM84AReg, 0);
            }

            pinSetting = GetPinSettingByName("PB.1", maskRom);
            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                helper.Set(pwm1OutputM84AReg, 1);
            }

            pinSetting = GetPinSettingByName("PA.3", maskRom);
            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                helper.Set(pwm1OutputM84AReg, 2);
            }

            pinSetting = GetPinSettingByName("PA.5", maskRom);
            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                helper.Set(pwm1OutputM84AReg, 3);
            }

            // Channel 2 select: value 0 belongs to PB.4 on NY8BE62D and to PB.5 elsewhere, and
            // value 1 to PB.3 on NY8BE64A and to PA.4 elsewhere. Value 3 belongs to PA.7, but PA.4
            // is checked after it, so on a non-NY8BE64A body an enabled PA.4 overrides PA.7.
            pinSetting = GetPinSettingByName("PB.4", maskRom);
            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE
                && maskRom.PwmMappingBody == MaskRomId.NY8BE62D)
            {
                helper.Set(pwm2OutputM84AReg, 0);
            }

            pinSetting = GetPinSettingByName("PB.5", maskRom);
            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE
                && maskRom.PwmMappingBody != MaskRomId.NY8BE62D)
            {
                helper.Set(pwm2OutputM84AReg, 0);
            }

            pinSetting = GetPinSettingByName("PB.3", maskRom);
            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE
                && maskRom.PwmMappingBody == MaskRomId.NY8BE64A)
            {
                helper.Set(pwm2OutputM84AReg, 1);
            }

            pinSetting = GetPinSettingByName("PA.7", maskRom);
            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                helper.Set(pwm2OutputM84AReg, 3);
            }

            pinSetting = GetPinSettingByName("PA.4", maskRom);
            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE
                && maskRom.PwmMappingBody != MaskRomId.NY8BE64A)
            {
                helper.Set(pwm2OutputM84AReg, 1);
            }

            // Channel 4 select: value 1 goes to PA.4 on NY8BE64A and to PB.3 on other bodies, so
            // each of those two pins lands on channel 2 or channel 4 depending on the body. PB.3
            // is checked after PA.1 and overrides its value 2.
            pinSetting = GetPinSettingByName("PA.4", maskRom);
            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE
                && maskRom.PwmMappingBody == MaskRomId.NY8BE64A)
            {
                helper.Set(pwm4OutputM84AReg, 1);
            }

            pinSetting = GetPinSettingByName("PA.1", maskRom);
            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                helper.Set(pwm4OutputM84AReg, 2);
            }

            pinSetting = GetPinSettingByName("PB.3", maskRom);
            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE
                && maskRom.PwmMappingBody != MaskRomId.NY8BE64A)
            {
                helper.Set(pwm4OutputM84AReg, 1);
            }

            // Channel 5 select: PB.2 gives 0 and PA.0 gives 3, with PA.0 winning if both are
            // enabled.
            pinSetting = GetPinSettingByName("PB.2", maskRom);
            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                helper.Set(pwm5OutputM84AReg, 0);
            }

            pinSetting = GetPinSettingByName("PA.0", maskRom);
            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                helper.Set(pwm5OutputM84AReg, 3);
            }

            // These fields are written with fixed values whatever the mask ROM settings are.
            helper.Set(pcPwm5Reg, 1);
            helper.Set(tactvReg, 0);
            helper.Set(ud2LDReg, 0);
            helper.Set(tmT2EqualReg, 0);
            helper.Set(uartBaudozPadenReg, 1);
            helper.Set(uartClockSourceReg, 1);

            // Only NY8F1241 gets the built-in capacitor field. An UNKNOWN setting is written as
            // Pf_24, and any other value is written as its numeric enum value.
            if (new[] { MaskRomId.NY8F1241 }.Any(id => id == maskRom.Id))
                helper.Set(
                    buildInCap1241Reg,
                    (uint)(maskRom.ELxtBuildInCap == ELxtBuildInCap.UNKNOWN
                    ? ELxtBuildInCap.Pf_24
                    : maskRom.ELxtBuildInCap));

            return helper.ToBytes();
        }

        /// <summary>
        /// Writes decoded settings into _ny8MaskRom rather than returning them. The NY8BM84A
        /// reader's results are kept, and only the PWM mapping body, the pin PWM flags and the
        /// capacitor setting are overwritten afterwards.
        /// </summary>
        private void NY8F2241CbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            NY8BM84ACbFileReader(br, config);
            // The NY8BM84A reader has already consumed the stream, so it is rewound to read the
            // block again from the start, which requires a seekable stream.
            br.BaseStream.Seek(0, SeekOrigin.Begin);

            var cfgBytes = new List<byte>();
            // Two bytes are read per configuration word, so a size of 8 words reads 16 bytes.
            // ReadByte throws EndOfStreamException if the stream is shorter.
            for (var i = 0; i < this._ny8MaskRom.ConfigSizeInWord * 2; i++)
                cfgBytes.Add(br.ReadByte());

            var helper = new RegisterHelper(cfgBytes.ToArray(), 0, 0, true);

            // The mapping body must be decoded before the pin flags below, because every
            // body-dependent condition reads _ny8MaskRom.PwmMappingBody.
            uint val = helper.Get(f2481OptReg);
            if (val == 0)
            {
                _ny8MaskRom.PwmMappingBody = MaskRomId.NY8BE62D;
            }
            else
            {
                _ny8MaskRom.PwmMappingBody = helper.Get(m62DPadReg) == 1 ? MaskRomId.NY8BM62D : MaskRomId.NY8BE64A;
            }

            NY8MicronPin pinSetting = this.GetPinSettingByName("PA.5", this._ny8MaskRom),
            pinSetting1 = this.GetPinSettingByName("PA.3", this._ny8MaskRom),
            pinSetting2 = this.GetPinSettingByName("PB.1", this._ny8MaskRom),
            pinSetting3 = this.GetPinSettingByName("PB.4", this._ny8MaskRom),
            pinSetting4 = this.GetPinSettingByName("PB.5", this._ny8MaskRom);

            if (pinSetting != null)
            {
                pinSetting.PwmOutput = helper.Get(pwm1OutputM84AReg) == 3 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (pinSetting1 != null)
            {
                pinSetting1.PwmOutput = helper.Get(pwm1OutputM84AReg) == 2 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (pinSetting2 != null)
            {
                pinSetting2.PwmOutput = helper.Get(pwm1OutputM84AReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            // On NY8BE62D, channel 1 select 0 belongs to PB.5, so PB.4 is left untouched there.
            // The reverse holds for PB.5 on other bodies.
            if (pinSetting3 != null && this._ny8MaskRom.PwmMappingBody != MaskRomId.NY8BE62D)
            {
                pinSetting3.PwmOutput = helper.Get(pwm1OutputM84AReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (pinSetting4 != null && this._ny8MaskRom.PwmMappingBody == MaskRomId.NY8BE62D)
            {
                pinSetting4.PwmOutput = helper.Get(pwm1OutputM84AReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            pinSetting = this.GetPinSettingByName("PA.7", this._ny8MaskRom);
            NY8MicronPin pinSetting5 = this.GetPinSettingByName("PB.4", this._ny8MaskRom),
            pinSetting6 = this.GetPinSettingByName("PB.3", this._ny8MaskRom),
            pinSetting7 = this.GetPinSettingByName("PB.5", this._ny8MaskRom),
            pinSetting8 = this.GetPinSettingByName("PA.4", this._ny8MaskRom);

            if (pinSetting != null)
            {
                pinSetting.PwmOutput = helper.Get(pwm2OutputM84AReg) == 3 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (pinSetting5 != null && this._ny8MaskRom.PwmMappingBody == MaskRomId.NY8BE62D)
            {
                pinSetting5.PwmOutput = helper.Get(pwm2OutputM84AReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            // PB.3 and PA.4 are always assigned in this pass, enabled only when the channel 2
            // select is 1 and the body matches. The channel 4 pass below can then enable them only
            // if they are still DISABLE.
            if (pinSetting6 != null)
            {
                pinSetting6.PwmOutput = this._ny8MaskRom.PwmMappingBody == MaskRomId.NY8BE64A && helper.Get(pwm2OutputM84AReg) == 1
                    ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (pinSetting7 != null && this._ny8MaskRom.PwmMappingBody != MaskRomId.NY8BE62D)
            {
                pinSetting7.PwmOutput = helper.Get(pwm2OutputM84AReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (pinSetting8 != null)
            {
                pinSetting8.PwmOutput = this._ny8MaskRom.PwmMappingBody != MaskRomId.NY8BE64A && helper.Get(pwm2OutputM84AReg) == 1
                    ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            pinSetting = this.GetPinSettingByName("PA.4", this._ny8MaskRom);
            pinSetting1 = this.GetPinSettingByName("PA.1", this._ny8MaskRom);
            pinSetting2 = this.GetPinSettingByName("PB.3", this._ny8MaskRom);

            // Only a pin left DISABLE by the channel 2 pass is reconsidered, so a pin already
            // enabled through channel 2 stays enabled. PA.4 is skipped on NY8BE62D; for example,
            // on NY8BE64A with channel 4 select 1, PA.4 becomes ENABLE here.
            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.DISABLE && this._ny8MaskRom.PwmMappingBody != MaskRomId.NY8BE62D)
            {
                pinSetting.PwmOutput = this._ny8MaskRom.PwmMappingBody == MaskRomId.NY8BE64A && helper.Get(pwm4OutputM84AReg) == 1
                    ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (pinSetting1 != null)
            {
                pinSetting1.PwmOutput = helper.Get(pwm4OutputM84AReg) == 2 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            // On bodies other than NY8BE64A, a channel 4 select of 1 enables PB.3 when channel 2
            // did not already.
            if (pinSetting2 != null && pinSetting2.PwmOutput == OptionSwitch.DISABLE)
            {
                pinSetting2.PwmOutput = this._ny8MaskRom.PwmMappingBody != MaskRomId.NY8BE64A && helper.Get(pwm4OutputM84AReg) == 1
                    ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            pinSetting = this.GetPinSettingByName("PA.0", this._ny8MaskRom);
            pinSetting1 = this.GetPinSettingByName("PB.2", this._ny8MaskRom);

            if (pinSetting != null)
            {
                // Each channel 5 pin is rewritten unconditionally, so a select value other than 0
                // or 3 leaves both PA.0 and PB.2 disabled.
                pinSetting.PwmOutput = helper.Get(pwm5OutputM84AReg) == 3 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (pinSetting1 != null)
            {
                pinSetting1.PwmOutput = helper.Get(pwm5OutputM84AReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (new[] { MaskRomId.NY8F1241 }.Any(id => id == this._ny8MaskRom.Id))
                _ny8MaskRom.ELxtBuildInCap = (ELxtBuildInCap)helper.Get(buildInCap1241Reg);
        }

        /// <summary>
        /// Returns the first NY8MicronPin in maskRom.Pins whose port and number match, skipping
        /// entries of other pin types. Returns null when none matches or when the name does not
        /// have exactly one dot.
        /// </summary>
        private NY8MicronPin GetPinSettingByName(
                string pinName, NY8MaskRom maskRom)
        {
            // The port is read before the format check, so the name must have at least two
            // characters.
            MicronPort port = GetPortByName(pinName);
            var pinNameSplit = pinName.Split('.');
            if (pinNameSplit.Length != 2) return null;
            // The part after the dot must be a decimal integer; Convert.ToInt32 throws
            // FormatException for text such as "PA.x".
            int feet = System.Convert.ToInt32(pinNameSplit[1]);
            foreach (var pin in maskRom.Pins)
            {
                if (!(pin is NY8MicronPin ny8Pin))
                    continue;
                if (ny8Pin.Port == port &&
                        ny8Pin.Feet == feet)
                {
                    return ny8Pin;
                }
            }
            return null;
        }

        private MicronPort GetPortByName(string pinName)
        {
            // Reads the character at index 1, so "PB.4" gives 'B' and MicronPort.PB. A letter
            // outside A to D gives UNKNOWN, which matches only pins whose Port is UNKNOWN.
            switch (pinName[1])
            {
                case 'A':
                    return MicronPort.PA;
                case 'B':
                    return MicronPort.PB;
                case 'C':
                    return MicronPort.PC;
                case 'D':
                    return MicronPort.PD;
            }
            return MicronPort.UNKNOWN;
        }
    }
}
