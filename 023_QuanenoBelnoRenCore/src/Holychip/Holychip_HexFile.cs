/*
 * Adapts the shared Intel-HEX reader to the Holychip family. It keeps the base parsing with no
 * fallback parser. It chooses a default body from the decoded instruction count and maps that body
 * to a recommended mask-ROM id.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.BelnoRen.Core;
using Quaneno.BelnoRen.Core.Factory;
namespace Quaneno.BelnoRen.Core.Holychip
{// HC18E010A
    internal class Holychip_HexFile : Microchip.AbstractHexFile
    {
        public override FamilyType Family
        {
            get
            {
                return FamilyType.Holychip;
            }
        }

        internal Holychip_HexFile(string fileName) : base(fileName)
        {

        }

        internal Holychip_HexFile(Microchip.AbstractHexFile hexFile) : base(hexFile)
        {

        }

        /// <summary>
        /// This step does nothing. If the HEX parse leaves no instructions, the IcBody config stays
        /// null.
        /// </summary>
        protected override void SecondParse()
        {

        }

        protected override Microchip.IcBodyTypes SetBody
        {
            get
            {
                // Up to 0x200 (512) instructions selects HC18P020; for example, 513 instructions
                // selects HC18E010A.
                return this.OriginalInstructions.Count <= 0x200 ? Microchip.IcBodyTypes.HC18P020 : Microchip.IcBodyTypes.HC18E010A;
            }
        }
        
        public override MaskRomId RecommendedIc
        {
            get
            {
                // An unset body, or any body not listed below, records DoNotRecognizeBodyType and
                // returns NCE.
                if (this.Config[Microchip.ConfigTypes.IcBody] == null)
                {
                    this.ErrorCode = Bin.Core.BinBufferErrorCode.DoNotRecognizeBodyType;
                    return MaskRomId.NCE;
                }
                switch ((Microchip.IcBodyTypes)(this.Config[Microchip.ConfigTypes.IcBody]))
                {
                    case Microchip.IcBodyTypes.HC18E010A:
                        return OptionFactory.NY8A051_RECOMMENDED_BODY;
                    case Microchip.IcBodyTypes.HC18P020:
                        return OptionFactory.NY8A056_RECOMMENDED_BODY;                    
                    default:
                        this.ErrorCode = Bin.Core.BinBufferErrorCode.DoNotRecognizeBodyType;
                        return MaskRomId.NCE;
                }
            }
        }
    }
}
