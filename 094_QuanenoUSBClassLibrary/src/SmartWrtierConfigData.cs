/*
 * Turns two raw byte blocks read back from a writer (an upload config block and an option table)
 * into labelled UploadConfigDetail rows. GetConfigDetailItems reads fields at fixed offsets in the
 * host's byte order (little-endian on common platforms) with BitConverter. It then walks three
 * variable-length lists in the option table whose counts are stored at offsets 0, 3090 and 3328.
 * Null or empty input gives an empty list. Any read past the end of either array throws, and the
 * catch turns that into an empty list, so a caller gets either every row or none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
    class SmartWrtierConfigData : IDeviceConfigData
    {
        /// <summary>
        /// Both arrays are kept as the references passed in and are only read, never changed.
        /// </summary>
        private readonly byte[] _uploadConfigBytes;
        private readonly byte[] _uploadOptionTableBytes;

        internal SmartWrtierConfigData(byte[] uploadConfigBytes, byte[] uploadOptionTableBytes)
        {
            this._uploadConfigBytes = uploadConfigBytes;
            this._uploadOptionTableBytes = uploadOptionTableBytes;
        }
        public List<UploadConfigDetail> GetConfigDetailItems()
        {
            var result = new List<UploadConfigDetail>();

            // Both blocks are required; if either is missing or empty, no rows are produced at
            // all.
            if (_uploadConfigBytes == null || _uploadConfigBytes.Length == 0
                || _uploadOptionTableBytes == null || _uploadOptionTableBytes.Length == 0)
            {
                return result;
            }

            // The fixed reads need a config block of at least 408 bytes (the last 8-byte read
            // starts at 400) and an option table of at least 3332 bytes (the 16-bit read at 3330
            // and the 32-bit read at 3328), plus room for the counted entries.
            try
            {
                // Offsets 0 to 48 hold consecutive 8-byte values read as UInt64.
                result.Add(new UploadConfigDetail(000, "SPI Flash bin checksum", BitConverter.ToUInt64(_uploadConfigBytes,0)));
                result.Add(new UploadConfigDetail(008, "SPI Flash bin Size", BitConverter.ToUInt64(_uploadConfigBytes, 8)));
                result.Add(new UploadConfigDetail(016, "OTP bin checksum", BitConverter.ToUInt64(_uploadConfigBytes, 16)));
                result.Add(new UploadConfigDetail(024, "OTP bin Size", BitConverter.ToUInt64(_uploadConfigBytes, 24)));
                result.Add(new UploadConfigDetail(032, "Customer OTP checksum", BitConverter.ToUInt64(_uploadConfigBytes, 32)));
                result.Add(new UploadConfigDetail(040, "Customer SPI Flash checksum", BitConverter.ToUInt64(_uploadConfigBytes, 40)));
                result.Add(new UploadConfigDetail(048, "OTP IHRC Target", BitConverter.ToUInt64(_uploadConfigBytes, 48)));
                // From 56 to 95 the limits are 4-byte values, and each target at 48 and 72 is
                // followed by four of them.
                result.Add(new UploadConfigDetail(056, "IHRC_H_Limit", BitConverter.ToUInt32(_uploadConfigBytes, 56)));
                result.Add(new UploadConfigDetail(060, "Verify_IHRC_H_Limit", BitConverter.ToUInt32(_uploadConfigBytes, 60)));
                result.Add(new UploadConfigDetail(064, "IHRC_L_Limit", BitConverter.ToUInt32(_uploadConfigBytes, 64)));
                result.Add(new UploadConfigDetail(068, "Verify_IHRC_L_Limit", BitConverter.ToUInt32(_uploadConfigBytes, 68)));
                result.Add(new UploadConfigDetail(072, "OTP ILRC Target", BitConverter.ToUInt64(_uploadConfigBytes, 72)));
                result.Add(new UploadConfigDetail(080, "ILRC_H_Limit", BitConverter.ToUInt32(_uploadConfigBytes, 80)));
                result.Add(new UploadConfigDetail(084, "Verify_ILRC_H_Limit", BitConverter.ToUInt32(_uploadConfigBytes, 84)));
                result.Add(new UploadConfigDetail(088, "ILRC_L_Limit", BitConverter.ToUInt32(_uploadConfigBytes, 88)));
                result.Add(new UploadConfigDetail(092, "Verify_ILRC_L_Limit", BitConverter.ToUInt32(_uploadConfigBytes, 92)));
                result.Add(new UploadConfigDetail(096, "LDO Type", BitConverter.ToUInt64(_uploadConfigBytes, 96)));
                // Four 16-bit type values are packed into bytes 104 to 111, read at 104, 106, 108
                // and 110.
                result.Add(new UploadConfigDetail(104, "IHRC Type", BitConverter.ToUInt16(_uploadConfigBytes, 104)));
                result.Add(new UploadConfigDetail(104, "ILRC Type", BitConverter.ToUInt16(_uploadConfigBytes, 106)));
                result.Add(new UploadConfigDetail(104, "IVRC Type", BitConverter.ToUInt16(_uploadConfigBytes, 108)));
                result.Add(new UploadConfigDetail(104, "MTPFR Type", BitConverter.ToUInt16(_uploadConfigBytes, 110)));
                result.Add(new UploadConfigDetail(112, "Program High Voltage setting", BitConverter.ToUInt64(_uploadConfigBytes, 112)));
                result.Add(new UploadConfigDetail(120, "Program Low Voltage setting", BitConverter.ToUInt64(_uploadConfigBytes, 120)));
                result.Add(new UploadConfigDetail(128, "Program Writing time", BitConverter.ToUInt64(_uploadConfigBytes, 128)));
                result.Add(new UploadConfigDetail(136, "Program Writing time Current Value", BitConverter.ToUInt64(_uploadConfigBytes, 136)));
                result.Add(new UploadConfigDetail(144, "Program Writing time Start Value", BitConverter.ToUInt64(_uploadConfigBytes, 144)));
                result.Add(new UploadConfigDetail(152, "Program Writing time Stop Value", BitConverter.ToUInt64(_uploadConfigBytes, 152)));


                var EnabledRollingCode = BitConverter.ToUInt64(_uploadConfigBytes, 160);
                // Bit 31 is the enable flag and the masked remainder is shown as the step; for
                // example, 0x80000010 gives true with step 0x010 (X3 pads to at least three hex
                // digits).
                var EnabledRollingCodeBool = ((EnabledRollingCode & 0x80000000) == 0x80000000) ? true : false;
                var RollingCodeStep = EnabledRollingCode & 0x7EFFFFFF;
                result.Add(new UploadConfigDetail(160, "Program Normal Rolling code function", EnabledRollingCode)
                {
                    Description = string.Format("Rolling Code:{0}, Step:0x{1:X3}", EnabledRollingCodeBool, RollingCodeStep)
                });
                result.Add(new UploadConfigDetail(168, "Program Normal Rolling Current Value", BitConverter.ToUInt64(_uploadConfigBytes, 168)));
                result.Add(new UploadConfigDetail(176, "Program Normal Rolling Start Value", BitConverter.ToUInt64(_uploadConfigBytes, 176)));
                result.Add(new UploadConfigDetail(184, "Program Normal Rolling Stop Value", BitConverter.ToUInt64(_uploadConfigBytes, 184)));
                result.Add(new UploadConfigDetail(192, "Program Customer Rolling code function ", BitConverter.ToUInt64(_uploadConfigBytes, 192)));
                result.Add(new UploadConfigDetail(200, "Program Customer Rolling Current Value(H)", BitConverter.ToUInt64(_uploadConfigBytes, 200)));
                result.Add(new UploadConfigDetail(208, "Program Customer Rolling Current Value(L)", BitConverter.ToUInt64(_uploadConfigBytes, 208)));
                result.Add(new UploadConfigDetail(216, "Program Customer Rolling Start Value(H)", BitConverter.ToUInt64(_uploadConfigBytes, 216)));
                result.Add(new UploadConfigDetail(224, "Program Customer Rolling Start Value(L)", BitConverter.ToUInt64(_uploadConfigBytes, 224)));
                result.Add(new UploadConfigDetail(232, "Program Customer Rolling Stop Value(H)", BitConverter.ToUInt64(_uploadConfigBytes, 232)));
                result.Add(new UploadConfigDetail(240, "Program Customer Rolling Stop Value(L)", BitConverter.ToUInt64(_uploadConfigBytes, 240)));
                result.Add(new UploadConfigDetail(248, "Program Customer Rolling Define Address0", BitConverter.ToUInt64(_uploadConfigBytes, 248)));
                result.Add(new UploadConfigDetail(256, "Program Customer Rolling Define Address1", BitConverter.ToUInt64(_uploadConfigBytes, 256)));
                result.Add(new UploadConfigDetail(264, "Program Customer Rolling Define Address2", BitConverter.ToUInt64(_uploadConfigBytes, 264)));
                result.Add(new UploadConfigDetail(272, "Program Customer Rolling Define Address3", BitConverter.ToUInt64(_uploadConfigBytes, 272)));
                result.Add(new UploadConfigDetail(280, "Program Customer Rolling Define Address4", BitConverter.ToUInt64(_uploadConfigBytes, 280)));
                result.Add(new UploadConfigDetail(288, "Program Customer Rolling Define Address5", BitConverter.ToUInt64(_uploadConfigBytes, 288)));
                result.Add(new UploadConfigDetail(296, "Program Customer Rolling Define Address6", BitConverter.ToUInt64(_uploadConfigBytes, 296)));
                result.Add(new UploadConfigDetail(304, "Program Customer Rolling Define Address7", BitConverter.ToUInt64(_uploadConfigBytes, 304)));
                // The field at 384 is added out of address order, so list order does not follow
                // offsets.
                result.Add(new UploadConfigDetail(384, "Skip Verify Rolling code", BitConverter.ToUInt64(_uploadConfigBytes, 384)));
                // The chip number is two 32-bit words at 312 and 316. Each one's bytes are
                // reversed and read as ASCII, then the two four-character strings are joined.
                var ChipNumberBigDWORD = BitConverter.ToUInt32(_uploadConfigBytes, 312);
                var ChipNumberLittleDWORD = BitConverter.ToUInt32(_uploadConfigBytes, 316);
                var ChipNumberBigBytes = BitConverter.GetBytes(ChipNumberBigDWORD);
                var ChipNumberLittleBytes = BitConverter.GetBytes(ChipNumberLittleDWORD);
                // After reversal the most significant byte of each word becomes the first
                // character; for example, the word 0x41424344 reads as "ABCD".
                Array.Reverse(ChipNumberBigBytes, 0, ChipNumberBigBytes.Length);
                Array.Reverse(ChipNumberLittleBytes, 0, ChipNumberLittleBytes.Length);
                var ChipNumber = System.Text.Encoding.ASCII.GetString(ChipNumberBigBytes);
                var ChipNumber2 = System.Text.Encoding.ASCII.GetString(ChipNumberLittleBytes);
                result.Add(new UploadConfigDetail(312, "Chip Number string", BitConverter.ToUInt64(_uploadConfigBytes, 312))
                {
                    Description = ChipNumber + ChipNumber2
                });
                result.Add(new UploadConfigDetail(320, "Enforce Program function", BitConverter.ToUInt64(_uploadConfigBytes, 320)));
                result.Add(new UploadConfigDetail(328, "Programmer Info Check sum", BitConverter.ToUInt64(_uploadConfigBytes, 328)));
                result.Add(new UploadConfigDetail(336, "Chip Memory Size", BitConverter.ToUInt64(_uploadConfigBytes, 336)));
                // These 32-bit reads sit at 8-byte steps (344, 352, 360, 368), and the MTPFR reads
                // below fill the 4-byte gaps at 348, 356 and 364.
                result.Add(new UploadConfigDetail(344, "OTP IVRC Target", BitConverter.ToUInt32(_uploadConfigBytes, 344)));
                result.Add(new UploadConfigDetail(352, "OTP IVRC Over Limit", BitConverter.ToUInt32(_uploadConfigBytes, 352)));
                result.Add(new UploadConfigDetail(360, "OTP IVRC Under Limit", BitConverter.ToUInt32(_uploadConfigBytes, 360)));
                result.Add(new UploadConfigDetail(368, "MTP CP Type", BitConverter.ToUInt32(_uploadConfigBytes, 368)));
                result.Add(new UploadConfigDetail(376, "Q-Writer Version", BitConverter.ToUInt64(_uploadConfigBytes, 376)));
                result.Add(new UploadConfigDetail(348, "MTPFR Target", BitConverter.ToUInt32(_uploadConfigBytes, 348)));
                result.Add(new UploadConfigDetail(356, "MTPFR Over Limit", BitConverter.ToUInt32(_uploadConfigBytes, 356)));
                result.Add(new UploadConfigDetail(364, "MTPFR Under Limit", BitConverter.ToUInt32(_uploadConfigBytes, 364)));
                result.Add(new UploadConfigDetail(392, "MTP Verify IVRC Over Limit", BitConverter.ToUInt64(_uploadConfigBytes, 392)));
                result.Add(new UploadConfigDetail(400, "MTP Verify IVRC Under Limit", BitConverter.ToUInt64(_uploadConfigBytes, 400)));

                // The chip-entry count is 32 bits at offset 0, while the SPI count is only the 16
                // bits at 3328.
                var ChipNumberLength = BitConverter.ToUInt32(_uploadOptionTableBytes, 0);
                var SPINumberLength = BitConverter.ToUInt16(_uploadOptionTableBytes, 3328);
                // Marker row with address 65535 that separates config rows from option table rows
                // in the output.
                result.Add(new UploadConfigDetail(65535, "Option file memory map", 0xFFFF));
                result.Add(new UploadConfigDetail(0000, "Chip ID number",ChipNumberLength));
                result.Add(new UploadConfigDetail(0004, "Option Start Address",BitConverter.ToUInt32(_uploadOptionTableBytes,4)));
                result.Add(new UploadConfigDetail(0008, "Option Size", BitConverter.ToUInt32(_uploadOptionTableBytes,8)));
                // Each chip entry is 16 bytes starting at 16: id (16 bits), revision at +2, option
                // address at +4, and two checksums at +8 and +12. For example, entry 1 reads 32,
                // 34, 36, 40 and 44.
                for (int chipnumber = 0; chipnumber < ChipNumberLength; chipnumber++)
                {
                    var chipId = BitConverter.ToUInt16(_uploadOptionTableBytes, 16 + chipnumber*16);
                    var chipRevision = BitConverter.ToUInt16(_uploadOptionTableBytes, 18 + chipnumber*16);
                    // The id and revision look up a chip body for the description, and the row
                    // value is the 32-bit word that spans both.
                    var otp = OtpManager.GetBody(chipId, chipRevision, 255, null);
                    result.Add(new UploadConfigDetail(16 + chipnumber*16, string.Format("Chip ID{0}", chipnumber),
                        BitConverter.ToUInt32(_uploadOptionTableBytes, 16 + chipnumber*16))
                    {
                       Description= string.Format("{0}({1})", otp.Id, otp.Revision)
                    });
                    result.Add(new UploadConfigDetail(20 + chipnumber*16, string.Format("Chip ID{0} Option Address", chipnumber),
                        BitConverter.ToUInt32(_uploadOptionTableBytes, 20 + chipnumber*16)));
                    result.Add(new UploadConfigDetail(24 + chipnumber*16, "Chip Check sum",
                        BitConverter.ToUInt32(_uploadOptionTableBytes, 24 + chipnumber*16)));
                    result.Add(new UploadConfigDetail(28 + chipnumber*16, "Chip Check sum 2",
                        BitConverter.ToUInt32(_uploadOptionTableBytes, 28 + chipnumber*16)));
                }

                result.Add(new UploadConfigDetail(3084, "EEPROM Size", BitConverter.ToUInt32(_uploadOptionTableBytes,3084)));
                // Enter and program mode numbers are single bytes, and the check count that
                // follows is 16 bits at 3090.
                var NY8EnterModeNumber = _uploadOptionTableBytes[3088];
                var NY8ProgramModeNumber = _uploadOptionTableBytes[3089];
                var NY8CheckNumber = BitConverter.ToUInt16(_uploadOptionTableBytes, 3090);
                result.Add(new UploadConfigDetail(3088, "NY8 Enter Mode Number", NY8EnterModeNumber));
                result.Add(new UploadConfigDetail(3089, "NY8 Program Mode Number", NY8ProgramModeNumber));
                result.Add(new UploadConfigDetail(3090, "CP Check Number", NY8CheckNumber));
                // Each check entry reads a 32-bit address and a 32-bit mask 4 bytes later,
                // stepping 8 bytes per entry; for example, i = 1 reads 3100 and 3104.
                for (int i = 0; i < NY8CheckNumber; i++)
                {
                    var checkAddress = new UploadConfigDetail(3092 + i*16, string.Format("Check Address{0}", i),
                        BitConverter.ToUInt32(_uploadOptionTableBytes, 3092 + i*8));
                    var checkAddressMask = new UploadConfigDetail(3096 + i*16,
                        string.Format("Check Address{0} mask bit", i),
                        BitConverter.ToUInt32(_uploadOptionTableBytes, 3096 + i*8));
                    result.Add(checkAddress);
                    result.Add(checkAddressMask);
                }
                // Each of these 32-bit parameters is described as two halves named on either side
                // of the bar.
                result.Add(new UploadConfigDetail(3252, "NY8 MTP Parameter1",
                    BitConverter.ToUInt32(_uploadOptionTableBytes, 3252))
                {
                    Description = "MTP Program | MTP Read"
                });
                result.Add(new UploadConfigDetail(3256, "NY8 MTP Parameter2",
                    BitConverter.ToUInt32(_uploadOptionTableBytes, 3256))
                {
                    Description = "MTP Erase | MTP Wake-up"
                });
                result.Add(new UploadConfigDetail(3260, "NY8 MTP Parameter3",
                    BitConverter.ToUInt32(_uploadOptionTableBytes, 3260))
                {
                    Description = "MTP Reference | N/A"
                });


                // The mode word at 3330 is the upper half of the 32-bit value shown at 3328. Bit 1
                // picks the SPI support text and bit 0 the QE text; for example, 0x0003 gives
                // "Only Support NY SPI_Flash" with QE enabled.
                var spiSupportMode = BitConverter.ToUInt16(_uploadOptionTableBytes, 3330);
                string spiMode = (((spiSupportMode&0x0002) >> 1) ==1 )? "Only Support NY SPI_Flash" : "Support All SPI_Flash";
                string spiQE = ((spiSupportMode & 0x0001) == 1) ? "QE Enable" : "QE Disabel";
                result.Add(new UploadConfigDetail(3328, "SPI ID number",
                    BitConverter.ToUInt32(_uploadOptionTableBytes, 3328))
                {
                    Description = "A-Control = " + spiMode + ";" + spiQE
                });

                // Each SPI entry is 4 bytes starting at 3332: a 16-bit id, then a 16-bit B-Control
                // value at +2.
                for (int i = 0; i < SPINumberLength; i++)
                {
                    var value = BitConverter.ToUInt16(_uploadOptionTableBytes, 3332 + i*4);
                    var bytes = BitConverter.GetBytes(value);
                    // On a little-endian host bytes[1] is the high byte of the id, so 0x1234 is
                    // looked up as (0x12, 0x34).
                    var spiFlash = SPIFlashManager.GetSpiFlash(bytes[1], bytes[0]);
                    result.Add(new UploadConfigDetail(3332 + i*4, string.Format("SPI ID{0}", i), value)
                    {
                        Description = string.Format("{0} B-Control = {1}", spiFlash.Description, BitConverter.ToUInt16(_uploadOptionTableBytes, 3334 + i*4))
                    });

                }

                return result;
            }
            catch (Exception)
            {
                // Drops any rows already collected, so a short or malformed block never yields a
                // partial list.
                return new List<UploadConfigDetail>();
            }
        }


    }
}
