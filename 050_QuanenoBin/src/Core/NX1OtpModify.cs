/*
 * Rebuilds the option area of an NX1 OTP image from the view bin file. Execute wraps the view's
 * OTP bytes in a new NX1OtpBuffer, then patches single bytes between 0x165 and 0x17E according to
 * chip id, revision and the options read from BinFile. SetLVR fills the low-voltage-reset byte
 * from a voltage table that Execute picks. The trim offset is applied before and again after the
 * patches, and trim VDD is applied last. The K31CA QFN24 revision Z part takes its own path for
 * the clock and flash-voltage bytes and skips SetLVR.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Holds no state of its own: it works on the OtpBuffer, Id, Revision, Config and BinFile
    /// members inherited from absOtpModify.
    /// </summary>
    internal class NX1OtpModify : absOtpModify
    {
        public NX1OtpModify(IBinFile binFile) : base(binFile)
        {
        }

        /// <summary>
        /// Null when BinFile is not an NX1ViewBinFile, in which case Execute throws a
        /// NullReferenceException on its first access to the view's OtpBuffer.
        /// </summary>
        private NX1ViewBinFile ViewBinFile => this.BinFile as NX1ViewBinFile;

        internal override void Execute()
        {
            Option<OscillatorType> highOscillatorFrequency;
            Option<OscillatorClockType> oscillatorClock;
            Otp body = OtpManager.GetBody(this.Id, this.Revision);
            // Every later read and write in Execute goes through this.OtpBuffer, so it must be
            // assigned before the first ChangeTrimOffset call.
            this.OtpBuffer = new NX1OtpBuffer(this.ViewBinFile.OtpBuffer, 4, 0xFF, body);
            // Low-voltage-reset codes for every part except K31CI. SetLVR reads the V18, V20, V24,
            // V27 and V28 entries for clock defaults, and any key for an explicit LVR option.
            Dictionary<VoltageType, byte> lvrCodes = new Dictionary<VoltageType, byte> {
                { 
                    VoltageType.V16,
                    6
                },
                { 
                    VoltageType.V17,
                    0x21
                },
                { 
                    VoltageType.V18,
                    11
                },
                { 
                    VoltageType.V19,
                    80
                },
                { 
                    VoltageType.V20,
                    0x24
                },
                { 
                    VoltageType.V21,
                    0x19
                },
                { 
                    VoltageType.V22,
                    0x1b
                },
                { 
                    VoltageType.V23,
                    0x1d
                },
                { 
                    VoltageType.V24,
                    0x1f
                },
                { 
                    VoltageType.V25,
                    0x63
                },
                { 
                    VoltageType.V26,
                    0x2c
                },
                { 
                    VoltageType.V27,
                    0x2e
                },
                { 
                    VoltageType.V28,
                    0x3b
                },
                { 
                    VoltageType.V29,
                    0x66
                },
                { 
                    VoltageType.V30,
                    0x3e
                }
            };
            // Has the same keys as lvrCodes with different codes, and is passed to SetLVR only
            // when Id is the K31CI QFN24 part.
            Dictionary<VoltageType, byte> lvrCodesK31CI = new Dictionary<VoltageType, byte> {
                { 
                    VoltageType.V16,
                    1
                },
                { 
                    VoltageType.V17,
                    12
                },
                { 
                    VoltageType.V18,
                    13
                },
                { 
                    VoltageType.V19,
                    0x10
                },
                { 
                    VoltageType.V20,
                    0x20
                },
                { 
                    VoltageType.V21,
                    0x44
                },
                { 
                    VoltageType.V22,
                    0x90
                },
                { 
                    VoltageType.V23,
                    160
                },
                { 
                    VoltageType.V24,
                    0xb0
                },
                { 
                    VoltageType.V25,
                    0x9a
                },
                { 
                    VoltageType.V26,
                    0xd4
                },
                { 
                    VoltageType.V27,
                    0xe1
                },
                { 
                    VoltageType.V28,
                    0x73
                },
                { 
                    VoltageType.V29,
                    220
                },
                { 
                    VoltageType.V30,
                    0x67
                }
            };
            // Clock codes for byte 370 (0x172) on the K31CA revision Z part, where SetLVR is not
            // called. M12 and M16 share one code, and M24 and M32 share another.
            Dictionary<OscillatorClockType, byte> clockCodesRevisionZ = new Dictionary<OscillatorClockType, byte> {
                { 
                    OscillatorClockType.M12,
                    0x79
                },
                { 
                    OscillatorClockType.M16,
                    0x79
                },
                { 
                    OscillatorClockType.M24,
                    0x7f
                },
                { 
                    OscillatorClockType.M32,
                    0x7f
                }
            };
            // Flash-voltage codes for byte 0x171. V30 is the fallback wherever a key is missing,
            // and the three clock tables below take their values from this table so they stay in
            // step with it.
            Dictionary<VoltageType, byte> flashVoltageCodes = new Dictionary<VoltageType, byte> {
                { 
                    VoltageType.V23,
                    0xcf
                },
                { 
                    VoltageType.V25,
                    0xcf
                },
                { 
                    VoltageType.V27,
                    0xdf
                },
                { 
                    VoltageType.V28,
                    0xdf
                },
                { 
                    VoltageType.V30,
                    0xff
                },
                { 
                    VoltageType.V33,
                    0xef
                }
            };
            // Default clock table: M12 and M16 map to the V25 code, M24 to the V27 code and M32 to
            // the V33 code.
            Dictionary<OscillatorClockType, byte> clockFlashCodes = new Dictionary<OscillatorClockType, byte> {
                { 
                    OscillatorClockType.M12,
                    flashVoltageCodes[VoltageType.V25]
                },
                { 
                    OscillatorClockType.M16,
                    flashVoltageCodes[VoltageType.V25]
                },
                { 
                    OscillatorClockType.M24,
                    flashVoltageCodes[VoltageType.V27]
                },
                { 
                    OscillatorClockType.M32,
                    flashVoltageCodes[VoltageType.V33]
                }
            };
            // Used for the K27CA SOP16 and SOP18 parts when not at revision Z. Unlike the default
            // table, M12 takes the V23 code and M16 the V27 code.
            Dictionary<OscillatorClockType, byte> clockFlashCodesK27CA = new Dictionary<OscillatorClockType, byte> {
                { 
                    OscillatorClockType.M12,
                    flashVoltageCodes[VoltageType.V23]
                },
                { 
                    OscillatorClockType.M16,
                    flashVoltageCodes[VoltageType.V27]
                },
                { 
                    OscillatorClockType.M24,
                    flashVoltageCodes[VoltageType.V27]
                },
                { 
                    OscillatorClockType.M32,
                    flashVoltageCodes[VoltageType.V33]
                }
            };
            // Used for the K31CA revision Z part, where M24 takes the V33 code instead of the V27
            // code.
            Dictionary<OscillatorClockType, byte> clockFlashCodesRevisionZ = new Dictionary<OscillatorClockType, byte> {
                { 
                    OscillatorClockType.M12,
                    flashVoltageCodes[VoltageType.V25]
                },
                { 
                    OscillatorClockType.M16,
                    flashVoltageCodes[VoltageType.V25]
                },
                { 
                    OscillatorClockType.M24,
                    flashVoltageCodes[VoltageType.V33]
                },
                { 
                    OscillatorClockType.M32,
                    flashVoltageCodes[VoltageType.V33]
                }
            };
            // First trim-offset pass, run on the bytes as loaded; it runs again near the end,
            // after the option bytes have changed.
            OptionFactory.ChangeTrimOffset(this.OtpBuffer, this.Config);
            // Bit 7 of byte 0x170 is cleared only for the K31CA QFN24 part at revision Z and is
            // set for every other part and revision.
            if ((this.Id == OtpId.NY3AU01_K31CA_IOIO_QFN24) && (this.Revision == ChipRevision.Z))
            {
                this.OtpBuffer[0x170] = (byte) (this.OtpBuffer[0x170] & 0x7f);
            }
            else
            {
                this.OtpBuffer[0x170] = (byte) (this.OtpBuffer[0x170] | 0x80);
            }
            // The clock-dependent bytes are written only when the bin file carries an oscillator
            // clock option. Without it, 0x172 keeps its loaded value, and 0x171 can still be set
            // by the flash-voltage step below.
            if (base.BinFile.TryGetOption<OscillatorClockType>(OptionItem.OscillatorClock, out oscillatorClock))
            {
                if ((this.Id == OtpId.NY3AU01_K31CA_IOIO_QFN24) && (this.Revision == ChipRevision.Z))
                {
                    // On this path a clock outside M12–M32 leaves 0x171 and 0x172 untouched,
                    // whereas the other path falls back to the V30 flash code.
                    if (clockFlashCodesRevisionZ.ContainsKey(oscillatorClock.Value))
                    {
                        this.OtpBuffer[0x171] = clockFlashCodesRevisionZ[oscillatorClock.Value];
                    }
                    if (clockCodesRevisionZ.ContainsKey(oscillatorClock.Value))
                    {
                        // 370 is 0x172, the same byte that SetLVR writes on the other path.
                        this.OtpBuffer[370L] = clockCodesRevisionZ[oscillatorClock.Value];
                    }
                }
                else
                {
                    // Example: the K27CA SOP16 part at revision A with clock M16 picks
                    // clockFlashCodesK27CA and writes the V27 code; the same clock on any other
                    // part on this path writes the V25 code.
                    Dictionary<OscillatorClockType, byte> chosenClockFlashCodes = (new OtpId[] { OtpId.NY3AU02_K27CA_SOP16, OtpId.NY3AU02_K27CA_SOP18 }.Any<OtpId>(id => id == this.Id) && (this.Revision != ChipRevision.Z)) ? clockFlashCodesK27CA : clockFlashCodes;
                    this.OtpBuffer[0x171] = chosenClockFlashCodes.ContainsKey(oscillatorClock.Value) ? chosenClockFlashCodes[oscillatorClock.Value] : flashVoltageCodes[VoltageType.V30];
                    // The mask ROM is looked up by the id's description text. SetLVR accepts a
                    // null result and then uses the first code of each clock pair.
                    IMaskRom maskRom = MaskRomManager.GetBody(EnumEx.GetDescription(this.Id));
                    this.SetLVR(maskRom, oscillatorClock.Value, (this.Id == OtpId.NY3AU01_K31CI_IOIO_QFN24) ? lvrCodesK31CI : lvrCodes);
                }
            }
            Option<int> configurationVersion;
            // External clock bits are written only when the high oscillator option is E_XT or
            // E_HXT and the configuration version option is present with a value of at most 6.
            if (base.BinFile.TryGetOption<OscillatorType>(OptionItem.HighOscillatorFrequency, out highOscillatorFrequency) && base.BinFile.TryGetOption<int>(OptionItem.Configuration_Version, out configurationVersion) && (configurationVersion.Value <= 6) && new OscillatorType[] { OscillatorType.E_XT, OscillatorType.E_HXT }.Any<OscillatorType>(type => type == highOscillatorFrequency.Value))
            {
                Dictionary<OscillatorClockType, byte> externalClockCodes = new Dictionary<OscillatorClockType, byte> {
                    { 
                        OscillatorClockType.M12,
                        0
                    },
                    { 
                        OscillatorClockType.M16,
                        1
                    },
                    { 
                        OscillatorClockType.M24,
                        2
                    },
                    { 
                        OscillatorClockType.M32,
                        3
                    }
                };
                // Clocks not in the table take M32's code, 3.
                byte externalClockCode = externalClockCodes[externalClockCodes.ContainsKey(oscillatorClock.Value) ? oscillatorClock.Value : OscillatorClockType.M32];
                // Each target bit is cleared before the new value is ORed in, so a bit left set in
                // the loaded image cannot survive. Bit 0 of the code goes to bit 3 of 0x165 and
                // bit 1 goes to bit 3 of 0x16D. For M24, code 2 leaves bit 3 of 0x165 clear and
                // sets bit 3 of 0x16D, since (2 & 2) << 2 = 8.
                this.OtpBuffer[0x165] = (byte) (this.OtpBuffer[0x165] & 0xf7);
                this.OtpBuffer[0x165] = (byte) (this.OtpBuffer[0x165] | ((externalClockCode & 1) << 3));
                this.OtpBuffer[0x16d] = (byte) (this.OtpBuffer[0x16d] & 0xf7);
                this.OtpBuffer[0x16d] = (byte) (this.OtpBuffer[0x16d] | ((externalClockCode & 2) << 2));
            }
            // An explicit core SPI flash voltage option overrides whatever the clock step put in
            // 0x171, except on the K31CA revision Z part, whose clock-based value stands. Voltages
            // missing from flashVoltageCodes fall back to the V30 code.
            if ((this.Id != OtpId.NY3AU01_K31CA_IOIO_QFN24) || (this.Revision != ChipRevision.Z))
            {
                Option<VoltageType> flashVoltageOption;
                if (base.BinFile.TryGetOption<VoltageType>(OptionItem.CoreSPIFlashVoltage, out flashVoltageOption))
                {
                    this.OtpBuffer[0x171] = flashVoltageCodes[flashVoltageCodes.ContainsKey(flashVoltageOption.Value) ? flashVoltageOption.Value : VoltageType.V30];
                }
            }
            // For ids in the K26CA QFN40 group at revisions ordered after A, bit 4 of 0x165 is
            // copied to bit 7 of 0x167 (0x10 << 3 = 0x80) and then forced on. The copy must read
            // 0x165 before the set, or bit 7 would always become 1.
            if (OtpManager.GetRealSameGroup(OtpId.NY3AU01_K26CA_IOIO_QFN40).Any<OtpId>(localOtp => (this.Id == localOtp)) && (this.Revision > ChipRevision.A))
            {
                this.OtpBuffer[0x167] = (byte) (this.OtpBuffer[0x167] & 0x7f);
                this.OtpBuffer[0x167] = (byte) (this.OtpBuffer[0x167] | ((this.OtpBuffer[0x165] & 0x10) << 3));
                this.OtpBuffer[0x165] = (byte) (this.OtpBuffer[0x165] | 0x10);
            }
            // Bytes 0x177 to 0x17B are forced on every part: 0x177 is overwritten whole, while the
            // others only have the given bits set and keep any other bits already set.
            this.OtpBuffer[0x177] = 0xfc;
            this.OtpBuffer[0x178] = (byte) (this.OtpBuffer[0x178] | 0xff);
            this.OtpBuffer[0x179] = (byte) (this.OtpBuffer[0x179] | 0x7f);
            this.OtpBuffer[0x17a] = (byte) (this.OtpBuffer[0x17a] | 7);
            this.OtpBuffer[0x17b] = (byte) (this.OtpBuffer[0x17b] | 15);
            // MCP bodies get bit 1 of 0x17E cleared; other bodies keep that bit as loaded.
            if (body.IsMCP)
            {
                this.OtpBuffer[0x17e] = (byte) (this.OtpBuffer[0x17e] & 0xfd);
            }
            // Trim offset and trim VDD are applied only after every option byte above is final.
            OptionFactory.ChangeTrimOffset(this.OtpBuffer, this.Config);
            OptionFactory.ChangeTrimVDD(this.OtpBuffer, this.Config);
        }

        /// <summary>
        /// Writes the default low-voltage-reset code for the clock into 0x172, then lets an
        /// explicit LVR option replace it. lvrTable must hold V18, V20, V24, V27 and V28, or
        /// building clockLvrCodes throws a KeyNotFoundException; both tables in Execute hold all
        /// five.
        /// </summary>
        private void SetLVR(IMaskRom maskRom, OscillatorClockType osc, IDictionary<VoltageType, byte> lvrTable)
        {
            // Each clock maps to a pair of codes: Item1 is used when there is no mask ROM or it
            // lacks content protection, and Item2 when it supports it. Only M32 has two different
            // items, the V27 and V28 codes.
            Dictionary<OscillatorClockType, Tuple<byte, byte>> clockLvrCodes = new Dictionary<OscillatorClockType, Tuple<byte, byte>> {
                { 
                    OscillatorClockType.M12,
                    Tuple.Create<byte, byte>(lvrTable[VoltageType.V18], lvrTable[VoltageType.V18])
                },
                { 
                    OscillatorClockType.M16,
                    Tuple.Create<byte, byte>(lvrTable[VoltageType.V20], lvrTable[VoltageType.V20])
                },
                { 
                    OscillatorClockType.M24,
                    Tuple.Create<byte, byte>(lvrTable[VoltageType.V24], lvrTable[VoltageType.V24])
                },
                { 
                    OscillatorClockType.M32,
                    Tuple.Create<byte, byte>(lvrTable[VoltageType.V27], lvrTable[VoltageType.V28])
                }
            };
            if (clockLvrCodes.ContainsKey(osc))
            {
                // Example: M32 with a mask ROM that supports content protection writes
                // lvrTable[V28]; with a null maskRom it writes lvrTable[V27]. Clocks outside the
                // four keys leave 0x172 unchanged.
                this.OtpBuffer[0x172] = ((maskRom == null) || !maskRom.Supports(HardwareFunction.ContentProtection)) ? clockLvrCodes[osc].Item1 : clockLvrCodes[osc].Item2;
            }
            Option<VoltageType> lvrOption;
            // UNKNOWN, and voltages not in lvrTable, leave the clock default in place. The 370
            // below is the same byte, 0x172.
            if (base.BinFile.TryGetOption<VoltageType>(OptionItem.LVR, out lvrOption) && (lvrOption.Value != VoltageType.UNKNOWN) && lvrTable.ContainsKey(lvrOption.Value))
            {
                this.OtpBuffer[370L] = lvrTable[lvrOption.Value];
            }
        }
    }
}
