/*
 * Adapts the shared Intel-HEX reader to the Microchip family. When the HEX parse leaves no
 * instructions, it reads a raw image of exactly 0x2000 bytes as a binary dump of 16-bit words. It
 * chooses PIC16F54 or PIC16F57 from the instruction count and maps each known body to a
 * recommended mask-ROM id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.BelnoRen.Core;
using Quaneno.BelnoRen.Core.Factory;
namespace Quaneno.BelnoRen.Core.Microchip
{
    internal class Microchip_HexFile : AbstractHexFile
    {       
        public override FamilyType Family
        {
            get
            {
                return FamilyType.Microchip;
            }
        }

        internal Microchip_HexFile(string fileName) : base(fileName)
        {

        }

        internal Microchip_HexFile(AbstractHexFile hexFile) : base(hexFile)
        {

        }

        protected override void SecondParse()
        {
            if (this.MemoryStream.Length == 0x2000)
            {
                // The failed HEX parse had set ParseError, so the error is cleared before the
                // binary read is tried.
                ErrorCode = Bin.Core.BinBufferErrorCode.Nothing;
                using (var br = new BinaryReader(new MemoryStream(this.MemoryStream.ToArray())))
                {
                    var datas = new List<ushort>();
                    // A word is read only while Position+2 < Length. For 0x2000 bytes that reads
                    // 4095 words, from offsets 0 to 0x1FFC, and leaves out the final word.
                    while (br.BaseStream.Position + 2 < br.BaseStream.Length)
                    {
                        var data = br.ReadUInt16();
                        // A word with any of its top four bits set is stored as 0, so 0xFFFF
                        // becomes 0 while 0x0A25 is kept.
                        datas.Add((data & 0xF000) == 0 ? data : (ushort)0);
                    }
                    if (datas.Count != 0)
                    {
                        this.DecodeDatas.Clear();                        
                        this.DecodeDatas.AddRange(datas.ToArray());
                        this.OriginalInstructions = new Instructions(
                            DecodeDatas,
                            this.Family);
                        // The default body is chosen the same way as after a successful HEX parse.
                        this.Config[ConfigTypes.IcBody] = this.SetBody;
                        return;
                    }
                    ErrorCode = Bin.Core.BinBufferErrorCode.ParseError;
                }
            }
        }

        protected override IcBodyTypes SetBody
        {
            get
            {
                // Up to 0x200 (512) instructions selects PIC16F54; more selects PIC16F57.
                return this.OriginalInstructions.Count <= 0x200 ? IcBodyTypes.PIC16F54 : IcBodyTypes.PIC16F57;
            }
        }

        
        public override MaskRomId RecommendedIc
        {
            get
            {
                if (this.Config[ConfigTypes.IcBody] == null)
                {
                    this.ErrorCode = Bin.Core.BinBufferErrorCode.DoNotRecognizeBodyType;
                    return MaskRomId.NCE;
                }
                // PIC12F508 and PIC12F509 map to the NY8A051 recommendation, and the listed PIC16
                // bodies map to NY8A056. Anything else records DoNotRecognizeBodyType and returns
                // NCE.
                switch ((IcBodyTypes)(this.Config[ConfigTypes.IcBody]))
                {
                    case IcBodyTypes.PIC12F508:
                    case IcBodyTypes.PIC12F509:
                        return OptionFactory.NY8A051_RECOMMENDED_BODY;
                    case IcBodyTypes.PIC16F54:
                    case IcBodyTypes.PIC16C54:
                    case IcBodyTypes.PIC16C56:
                        return OptionFactory.NY8A056_RECOMMENDED_BODY;
                    case IcBodyTypes.PIC16C55:
                    case IcBodyTypes.PIC16F57:
                    case IcBodyTypes.PIC16C57:
                        return OptionFactory.NY8A056_RECOMMENDED_BODY;
                    default:
                        this.ErrorCode = Bin.Core.BinBufferErrorCode.DoNotRecognizeBodyType;
                        return MaskRomId.NCE;
                }
            }
        }
    }
}
