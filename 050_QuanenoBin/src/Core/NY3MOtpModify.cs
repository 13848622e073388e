/*
 * Builds an OTP buffer from the view's OTP bytes using NY3BOtpBuffer, then patches option bytes
 * between 0x200 and 0x21D. Most steps are limited to NY3PD0x and NY3UD0x bodies, or to NY3MD0x. It
 * chooses an LVR code, sets bit fields and an anti-noise code, and mirrors nibbles when bit 5 of
 * byte 512 is clear. It then ORs in every option mask from the body's download information and
 * applies max ROM size and trim offset last.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY3MOtpModify : absOtpModify
    {
        public NY3MOtpModify(IBinFile binFile) : base(binFile)
        {
        }

        private NY3BViewBinFile ViewBinFile => this.BinFile as NY3BViewBinFile;

        internal override void Execute()
        {
            // Null when Config is not ConfigData. Later reads use ?., so a null config counts as
            // not using the default LVR voltage and as having no anti-noise setting.
            ConfigData config  = this.Config as ConfigData;
            Otp body           = OtpManager.GetBody(this.Id, this.Revision);
            this.OtpBuffer     = new NY3BOtpBuffer(this.ViewBinFile.OtpBuffer, 1, 0, body);
            // Codes for the LVR byte 0x219; the V15 code is the default.
            var lowVoltageLevel = new Dictionary<VoltageType, byte> {
                { 
                    VoltageType.V13,
                    240
                },
                { 
                    VoltageType.V14,
                    0xe0
                },
                { 
                    VoltageType.V15,
                    0xc0
                },
                { 
                    VoltageType.V16,
                    0x80
                },
                { 
                    VoltageType.V17,
                    1
                },
                { 
                    VoltageType.V18,
                    12
                }
            };
            byte lvrLevel = lowVoltageLevel[VoltageType.V15];
            // The LvrLevel option is read only for NY3PD0x and NY3UD0x bodies whose config does
            // not ask for the default LVR voltage. Voltages outside the table keep the V15 code.
            if (new[] { ChipGeneration.NY3PD0x, ChipGeneration.NY3UD0x }.Any(generation => generation == body.Generation) && !(config?.IsDefaultLVRVoltage ?? false))
            {
                Option<VoltageType> option;
                if (base.BinFile.TryGetOption<VoltageType>(OptionItem.LvrLevel, out option) && lowVoltageLevel.ContainsKey(option.Value))
                {
                    lvrLevel = lowVoltageLevel[option.Value];
                }
            }
            // Bit 3 of byte 512 is cleared only when bit 4 is clear.
            if ((this.OtpBuffer[512] & 0x10) == 0)
            {
                this.OtpBuffer[512] = (byte) (this.OtpBuffer[512] & 0xf7);
            }
            if (new[] { ChipGeneration.NY3PD0x, ChipGeneration.NY3UD0x }.Any(generation => generation == body.Generation))
            {
                this.OtpBuffer[0x219] = lvrLevel;
            }
            if (body.Generation == ChipGeneration.NY3MD0x)
            {
                this.OtpBuffer[0x21a] = (byte) (this.OtpBuffer[0x21a] & 0xc3);
                this.OtpBuffer[0x21a] = (byte) (this.OtpBuffer[0x21a] | 0x18);
            }
            if (new[] { ChipGeneration.NY3PD0x, ChipGeneration.NY3UD0x }.Any(generation => generation == body.Generation))
            {
                this.OtpBuffer[0x218] = (byte) (this.OtpBuffer[0x218] & 0xe1);
                this.OtpBuffer[0x218] = (byte) (this.OtpBuffer[0x218] | 0x10);
            }
            // Clears bits 1 to 4 of byte 540 (0x21C) and then sets bit 3, for every generation.
            this.OtpBuffer[540] = (byte) (this.OtpBuffer[540] & 0xe1);
            this.OtpBuffer[540] = (byte) (this.OtpBuffer[540] | 8);
            // Read from the view's bytes, so it reflects bit 0 of byte 512 as loaded.
            bool byte512Bit0Set = (this.ViewBinFile.OtpBuffer[512] & 1) == 1;
            // The low nibble of 0x21D is cleared and then set. Example: with loaded bit 0 set,
            // NY3PD0x and NY3UD0x bodies get 10 and other generations get 5; with it clear they
            // get 4 and 10.
            this.OtpBuffer[0x21d] = (byte) (this.OtpBuffer[0x21d] & 240);
            if (new[] { ChipGeneration.NY3PD0x, ChipGeneration.NY3UD0x }.Any(generation => generation == body.Generation))
            {
                ByteBuffer otpBuffer = this.OtpBuffer;
                otpBuffer[0x21d] = (byte) (otpBuffer[0x21d] | ((byte) (byte512Bit0Set ? 10 : 4)));
            }
            else
            {
                ByteBuffer otpBuffer = this.OtpBuffer;
                otpBuffer[0x21d] = (byte) (otpBuffer[0x21d] | ((byte) (byte512Bit0Set ? 5 : 10)));
            }
            if (new[] { ChipGeneration.NY3PD0x, ChipGeneration.NY3UD0x }.Any(generation => generation == body.Generation))
            {
                // Bits 6 and 7 of four bytes are cleared, and then all four receive the same
                // two-bit anti-noise code shifted into those bits.
                this.OtpBuffer[520] = (byte) (this.OtpBuffer[520] & 0x3f);
                this.OtpBuffer[0x209] = (byte) (this.OtpBuffer[0x209] & 0x3f);
                this.OtpBuffer[0x20b] = (byte) (this.OtpBuffer[0x20b] & 0x3f);
                this.OtpBuffer[0x217] = (byte) (this.OtpBuffer[0x217] & 0x3f);
                byte antiNoiseCode;
                switch (this.Id)
                {
                    case OtpId.NY3PD02_K15PI_SOP14:
                    case OtpId.NY3PD02_K15PI_SOP18:
                        antiNoiseCode = 0;
                        break;

                    // These two ids default to 1 and drop to 0 only for Negative6DB; Negative3DB
                    // keeps 1.
                    case OtpId.NY3PD02_K15P_TSSOP24:
                    case OtpId.NY3PD02_K15PI_IOIO_QFN22:
                        antiNoiseCode = 1;
                        if ((config?.PWMAntiNoise == Decibel.Negative6DB))
                        {
                            antiNoiseCode = 0;
                            break;
                        }
                        break;

                    // Other ids default to 2, with Negative6DB giving 0 and Negative3DB giving 1.
                    // Example: code 1 becomes 0x40 after the shift.
                    default:
                        antiNoiseCode = 2;
                        switch (config?.PWMAntiNoise)
                        {
                            case Decibel.Negative6DB:
                                antiNoiseCode = 0;
                                break;

                            case Decibel.Negative3DB:
                                antiNoiseCode = 1;
                                break;
                        }
                        break;
                }
                antiNoiseCode = (byte) (antiNoiseCode << 6);
                this.OtpBuffer[520] = (byte) (this.OtpBuffer[520] | antiNoiseCode);
                this.OtpBuffer[0x209] = (byte) (this.OtpBuffer[0x209] | antiNoiseCode);
                this.OtpBuffer[0x20b] = (byte) (this.OtpBuffer[0x20b] | antiNoiseCode);
                this.OtpBuffer[0x217] = (byte) (this.OtpBuffer[0x217] | antiNoiseCode);
            }
            // When bit 5 of byte 512 is clear, each byte from 0x20D to 0x211 gets its low nibble
            // copied into its high nibble (0xA3 becomes 0x33), and bit 6 of 0x20C is copied into
            // bit 7.
            if ((this.OtpBuffer[512] & 0x20) == 0)
            {
                for (int i = 0x20d; i <= 0x211; i++)
                {
                    byte nibbles = (byte) (this.OtpBuffer[i] & 15);
                    nibbles = (byte) (nibbles | ((byte) (nibbles << 4)));
                    this.OtpBuffer[i] = nibbles;
                }
                this.OtpBuffer[0x20c] = (byte) (this.OtpBuffer[0x20c] & 0x7f);
                ByteBuffer otpBuffer = this.OtpBuffer;
                // Reads 0x20C after bit 7 was cleared; that clear leaves bit 6 intact, so the copy
                // sees its loaded value.
                otpBuffer[0x20c] = (byte) (otpBuffer[0x20c] | ((this.OtpBuffer[0x20c] & 0x40) == 0 ? 0 : 0x80));
            }
            // Byte 512 is not changed between the two tests, so exactly one of this branch and the
            // one above runs.
            if ((this.OtpBuffer[512] & 0x20) != 0)
            {
                this.OtpBuffer[0x202] = (byte) (this.OtpBuffer[0x202] | 0x10);
            }
            if (new[] { ChipGeneration.NY3PD0x, ChipGeneration.NY3UD0x }.Any(generation => generation == body.Generation))
            {
                this.OtpBuffer[0x200] = (byte) (this.OtpBuffer[0x200] | 0xc0);
            }
            // Every option in the body's download information has its mask ORed in at its address,
            // which only sets bits. A body without download information skips this step.
            if (body.OtpDownloadInformation != null)
            {
                foreach (IOtpOption option in body.OtpDownloadInformation.Options)
                {
                    this.OtpBuffer[option.Address] = (byte) (this.OtpBuffer[option.Address] | ((byte) option.Mask));
                }
            }
            // Max ROM size and trim offset are applied last, after all option bytes are set.
            OptionFactory.ChangeMaxRomSize(this.OtpBuffer, body);
            OptionFactory.ChangeTrimOffset(this.OtpBuffer, this.Config);
        }
    }
}
