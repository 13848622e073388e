/*
 * Builds the NX1EF OTP image. It starts an OtpBuffer from the view's OTP bytes and the OTP body
 * found by Id and Revision, then patches fixed offsets near the end of the image. It writes the
 * bin checksum, a PWM level nibble and a two-byte speaker value, each picked from tables by chip
 * group and options. It then ORs in the download option masks and finally lets OptionFactory apply
 * the trim offset and VDD from Config. Execute reads Id, Revision and Config, so they must be set
 * before it runs.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class NX1EFOtpModify : absOtpModify
    {
        /// <summary>
        /// The as cast yields null when BinFile is not an NX1EFViewBinFile, and Execute
        /// dereferences it without a check.
        /// </summary>
        NX1EFViewBinFile ViewBinFile => BinFile as NX1EFViewBinFile;

        public NX1EFOtpModify(IBinFile binFile) : base(binFile) { }

        internal override void Execute()
        {
            Otp otp = OtpManager.GetBody(Id, Revision);
            OtpBuffer = new NX1EFOtpBuffer(ViewBinFile.OtpBuffer, BinFile.Chip.OtpPN, otp, 4, 0xFF);
            int checksum;
            // The checksum text gets a 0x prefix before parsing. Only its low three bytes are
            // stored, low byte first: a parsed value of 0x123456 writes 0x56, 0x34 and 0x12 to
            // 0x5FC, 0x5FD and 0x5FE. If parsing fails, those bytes keep what the buffer already
            // held.
            if (StringUtils.TryParseInteger("0x" + BinFile.Checksum, out checksum))
            {
                OtpBuffer[0x5FC + 0] = (byte)(checksum & 0xFF);
                OtpBuffer[0x5FC + 1] = (byte)((checksum >> 8) & 0xFF);
                OtpBuffer[0x5FC + 2] = (byte)((checksum >> 16) & 0xFF);
            }

            // Each PWM table maps a PWMTypes value to a level from 0x0 to 0xF, which is later
            // shifted into the high nibble of byte 0x5E7.
            var PWM_DEFAULT = new Dictionary<Options.PWMTypes, byte>()
            {
                { Options.PWMTypes.Normal, 0x4},
                { Options.PWMTypes.Large, 0xa },
                { Options.PWMTypes.Ultra, 0xf},
            };
            var PWM_MSOP10 = new Dictionary<Options.PWMTypes, byte>()
            {
                { Options.PWMTypes.Normal, 0x7},
                { Options.PWMTypes.Large, 0xb },
                { Options.PWMTypes.Ultra, 0xf},
            };
            var PWM_LF33A08 = new Dictionary<Options.PWMTypes, byte>()
            {
                { Options.PWMTypes.Normal, 0x8},
                { Options.PWMTypes.Large, 0xb },
                { Options.PWMTypes.Ultra, 0xf},
            };
            var PWM_LF24A10 = new Dictionary<Options.PWMTypes, byte>()
            {
                { Options.PWMTypes.Normal, 0x9},
                { Options.PWMTypes.Large, 0xc },
                { Options.PWMTypes.Ultra, 0xf},
            };
            // The group checks run in order, and a later match replaces an earlier one. If no
            // group matches, the table stays null and the PWM nibble is left untouched.
            Dictionary<Options.PWMTypes, byte> otp_pwm = null;
            if(new[] { OtpId.NX1FE3950, OtpId.NX1FE3920 }.Any(id => OtpManager.GetRealSameGroup(id).Contains(Id)))
            {
                otp_pwm = PWM_MSOP10;
            }
            if(OtpManager.GetRealSameGroup(OtpId.NX1FE3920_KD27A10).Contains(Id))
            {
                otp_pwm = PWM_LF33A08;
            }
            // NX1FE3910 only gets a table on revision A01. On other revisions it keeps whatever an
            // earlier check chose, or null.
            if(OtpManager.GetRealSameGroup(OtpId.NX1FE3910).Contains(Id) && Revision == ChipRevision.A01)
            {
                otp_pwm = PWM_DEFAULT;
            }
            if (OtpManager.GetRealSameGroup(OtpId.NX1FE3911).Contains(Id))
            {
                otp_pwm = Revision > ChipRevision.A01 ? PWM_LF24A10 : PWM_LF33A08;
            }
            if (OtpManager.GetRealSameGroup(OtpId.NX1FE3912).Contains(Id))
            {
                otp_pwm = PWM_LF24A10;
            }
            // The null-conditional compared with true skips the write when the option is absent,
            // no table was chosen, or the table lacks that PWM value.
            if(BinFile.TryGetOption(OptionItem.PWM,out Option<PWMTypes> PWM) && otp_pwm?.ContainsKey(PWM.Value) == true)
            {
                // Clearing the high nibble first keeps the low nibble intact. For example, 0x5E7 =
                // 0x93 with Large on the MSOP10 table (0xb) becomes 0x03 | 0xB0 = 0xB3.
                OtpBuffer[0x5E7] &= 0x0F;
                OtpBuffer[0x5E7] |= (byte)(otp_pwm[PWM.Value] << 4);
            }

            var BAD_APPLE_MODE_DEFAULT = new Dictionary<SpeakerImpedance, ushort>()
            {
                { SpeakerImpedance.Ohm_8,  0x10C9 },
                { SpeakerImpedance.Ohm_4,  0x1077 },
                { SpeakerImpedance.Ohm_2,  0x1052 },
            };
            var BAD_APPLE_MODE_NORMAL = new Dictionary<SpeakerImpedance, ushort>()
            {
                { SpeakerImpedance.Ohm_8,  0x10A0},
                { SpeakerImpedance.Ohm_4,  0x1077 },
                { SpeakerImpedance.Ohm_2,  0x1052 },
            };
            // If a PWM option exists, Ultra picks the DEFAULT table and any other value picks
            // NORMAL. With no option, DEFAULT is used.
            var BAD_APPLE_MODE = BinFile.TryGetOption(OptionItem.PWM, out PWM) ? 
                PWM.Value == PWMTypes.Ultra ?
                BAD_APPLE_MODE_DEFAULT : 
                BAD_APPLE_MODE_NORMAL :
                BAD_APPLE_MODE_DEFAULT;
            var LOUD_APPLE_MODE_DEFAULT = new Dictionary<SpeakerImpedance, ushort>()
            {
                { SpeakerImpedance.Ohm_8,  0x10A0},
                { SpeakerImpedance.Ohm_4,  0x1077 },
                { SpeakerImpedance.Ohm_2,  0x1052 },
            };
            var LOUD_APPLE_MODE_ISD27A10 = new Dictionary<SpeakerImpedance, ushort>()
            {
                { SpeakerImpedance.Ohm_8,  0x1077 },
                { SpeakerImpedance.Ohm_4,  0x1052 },
                { SpeakerImpedance.Ohm_2,  0x1029 },
            };
            // Ultra or an absent PWM option selects the DEFAULT table. Any other PWM value selects
            // the ISD27A10 table.
            var LOUD_APPLE_MODE = BinFile.TryGetOption(OptionItem.PWM, out PWM) ?
                PWM.Value == PWMTypes.Ultra ?
                LOUD_APPLE_MODE_DEFAULT :
                LOUD_APPLE_MODE_ISD27A10 :
                LOUD_APPLE_MODE_DEFAULT;
            var KNOCKOUT_MODE_DEFAULT = new Dictionary<SpeakerImpedance, ushort>()
            {
                { SpeakerImpedance.Ohm_8,  0x111F},
                { SpeakerImpedance.Ohm_4,  0x1231 },
                { SpeakerImpedance.Ohm_2,  0x1231 },
            };
            var KNOCKOUT_MODE_NORMAL = new Dictionary<SpeakerImpedance, ushort>()
            {
                {SpeakerImpedance.Ohm_8,    0x1052 },
                {SpeakerImpedance.Ohm_4,    0x10A0 },
                {SpeakerImpedance.Ohm_2,    0x1052 },
            };
            var KNOCKOUT_MODE_ULTRA = new Dictionary<SpeakerImpedance, ushort>()
            {
                { SpeakerImpedance.Ohm_8,   0x1168 },
                { SpeakerImpedance.Ohm_4,   0x1117 },
                { SpeakerImpedance.Ohm_2,   0x10A0 },
            }; 
            var KNOCKOUT_MODE_NON_ULTRA = new Dictionary<SpeakerImpedance, ushort>()
            {
                { SpeakerImpedance.Ohm_8,   0x1168 },
                { SpeakerImpedance.Ohm_4,   0x10F2 },
                { SpeakerImpedance.Ohm_2,   0x10A0 },
            };
            var KNOCKOUT_MODE_ISD27A10 = new Dictionary<SpeakerImpedance, ushort>()
            {
                { SpeakerImpedance.Ohm_8,  0x113F },
                { SpeakerImpedance.Ohm_4,  0x10F2 },
                { SpeakerImpedance.Ohm_2,  0x10A0 },
            };
            // Ultra or an absent PWM option selects ULTRA. Any other PWM value selects NON_ULTRA.
            // This result is used only by the NX1FE3911 and NX1FE3912 groups below.
            var KNOCKOUT_SEL = BinFile.TryGetOption(OptionItem.PWM, out PWM) ? 
                PWM.Value == PWMTypes.Ultra ? 
                KNOCKOUT_MODE_ULTRA : 
                KNOCKOUT_MODE_NON_ULTRA :
                KNOCKOUT_MODE_ULTRA;

            // BAD_APPLE_MODE is the fallback for ids that match no group. As with PWM, the last
            // matching group check decides the table.
            var SPEAKER_SEL = BAD_APPLE_MODE;
            if(new[] { OtpId.NX1FE3950, OtpId.NX1FE3920 }.Any(id => OtpManager.GetRealSameGroup(id).Contains(Id)))
            {
                SPEAKER_SEL = BAD_APPLE_MODE;
            }
            if(OtpManager.GetRealSameGroup(OtpId.NX1FE3920_KD27A10).Contains(Id))
            {
                SPEAKER_SEL = LOUD_APPLE_MODE;
            }
            if(OtpManager.GetRealSameGroup(OtpId.NX1FE3910).Contains(Id))
            {
                SPEAKER_SEL = Revision > ChipRevision.A01 ? KNOCKOUT_MODE_NORMAL : KNOCKOUT_MODE_DEFAULT;
            }
            if (OtpManager.GetRealSameGroup(OtpId.NX1FE3930).Contains(Id))
            {
                SPEAKER_SEL = KNOCKOUT_MODE_NORMAL;
            }
            if (OtpManager.GetRealSameGroup(OtpId.NX1FE3911).Contains(Id))
            {
                SPEAKER_SEL = Revision > ChipRevision.A01 ? KNOCKOUT_SEL : KNOCKOUT_MODE_ISD27A10;
            }
            if (OtpManager.GetRealSameGroup(OtpId.NX1FE3912).Contains(Id))
            {
                SPEAKER_SEL = KNOCKOUT_SEL;
            }
            if(BinFile.TryGetOption(OptionItem.Speaker, out Option<SpeakerImpedance> Speaker))
            {
                // An impedance missing from the table falls back to Ohm_4. The 16-bit value is
                // split: 0x10C9 puts 0xC9 at 0x5FB and 0x10 at 0x5FF.
                ushort sel = SPEAKER_SEL[SPEAKER_SEL.ContainsKey(Speaker.Value) ? Speaker.Value : SpeakerImpedance.Ohm_4];
                OtpBuffer[0x5FB] = (byte)(sel & 0xFF);
                OtpBuffer[0x5FF] = (byte)((sel >> 8) & 0xFF);
            }

            if(otp.OtpDownloadInformation != null)
            {
                // Masks are ORed in, so download options can only set bits and never clear any bit
                // already in the buffer.
                foreach (IOtpOption option in otp.OtpDownloadInformation.Options)
                {
                    OtpBuffer[option.Address] |= (byte)option.Mask;
                }
            }
            // The trim adjustments run last, on the buffer after every patch above.
            OptionFactory.ChangeTrimOffset(OtpBuffer, Config);
            OptionFactory.ChangeTrimVDD(OtpBuffer, Config);
        }
    }
}
