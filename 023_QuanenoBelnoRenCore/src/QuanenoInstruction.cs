/*
 * Represents one instruction with optional register, constant and bit operands and a list of
 * comment lines. GetCode encodes it into 16-bit words from the InstructionDefinition list: it
 * takes the first definition whose Id matches, starts from its CheakCode, and ORs in each operand
 * the definition declares, masked to that operand's bit width. For LCALL and LGOTO in long-address
 * mode it emits two words: a LONG_H word carrying bits 11–12 of the constant, then the
 * instruction's own word carrying the constant's low bits. A DW with no definition of its own
 * emits its constant as is. Any other unmatched type yields a single zero word, and an exception
 * yields whatever was built so far.
 */
using System.Linq;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core
{
    internal class QuanenoInstruction : IInstruction
    {

        /// <summary>
        /// A null or empty comment leaves the Comment list empty rather than holding a blank entry.
        /// </summary>
        internal QuanenoInstruction(IrType irType, byte? register, ushort? constant, byte? bit, string comment = "", bool isMainInstruction = true, bool showOriginalInstruction = false)
        {
            IsMainInstruction = isMainInstruction;
            ShowOriginalInstruction = showOriginalInstruction;
            IrType = irType;
            Register = register;
            Constant = constant;
            Bit = bit;


            Comment = !string.IsNullOrEmpty(comment) ? new List<string>() { comment } : new List<string>();
        }

        /// <summary>
        /// °‚¿@®œßO
        /// </summary>
        public IrType IrType { get; }

        /// <summary>
        /// ÆwÄ¯²~ÆıÅf®–ªù
        /// </summary>
        public byte? Register { get; }

        /// <summary>
        /// °`¼Æ¡C
        /// </summary>
        public ushort? Constant { get; internal set; }

        /// <summary>
        /// Nbit ≤¨°Ú•Ù¡G¶s¿…•i¥Hß@≠º«e•i¥HÆıÉ‡ßO± ®£≠È´Y¶s¿…§∫Bits(≠«e•i‘˛ 0àT°A¿—«e•i‘˛ N-1 àT¨P0)¡C
        /// </summary>
        public byte? Bit { get; }

        /// <summary>
        /// •D™YßOΩw§O°A ¶pßO°G1=È‚Õ√•D™YßOΩw≠º≠«e•i‘˛=1¡C
        /// </summary>
        public bool IsMainInstruction { get; }

        public bool ShowOriginalInstruction { get; }

        /// <summary>
        /// √ƒ¥°
        /// </summary>
        public List<string> Comment { get; }

        /// <summary>
        /// ®˙±o≥t™´¶X¿∏Ñ˛
        /// </summary>
        public ushort[] GetCode(List<InstructionDefinition> instructionDefinitions, byte registerBit, bool isLongAddress = false)
        {

            // The two-word form applies only when the caller asks for long addresses and the type
            // is LCALL or LGOTO. Every other case, including those two types without long
            // addressing, takes the single-word path.
            if (isLongAddress && (new[] { IrType.LCALL, IrType.LGOTO }).Any(ir => ir == IrType))
            {

                // Both words start at zero, so a missing LONG_H definition or a missing matching
                // definition leaves that word as 0.
                var code = new ushort[2];
                try
                {
                    foreach (var item in instructionDefinitions)
                    {
                        if (item.Id == IrType.LONG_H)
                        {
                            code[0] = item.CheakCode;
                            if (!item.Constant)
                            {
                                break;
                            }
                            if (Constant == null)
                            {
                                break;
                            }
                            // This takes bits 11 and 12 of the constant, then masks them again to
                            // the LONG_H constant width. For Constant 0x1A34, (0x1A34 >> 11) & 3 =
                            // 3, so 3 is ORed into word 0 when ConstantSize is at least 2.
                            code[0] |= (ushort)(((Constant >> 11) & 3) & MaskConstantRegister(item.ConstantSize));
                            break;
                        }

                    }
                    foreach (var item in instructionDefinitions)
                    {
                        if (item.Id == IrType)
                        {
                            code[1] = item.CheakCode;
                            if (!item.Constant)
                            {
                                break;
                            }
                            if (Constant == null)
                            {
                                break;
                            }
                            // This keeps only the low ConstantSize bits. With an 11-bit field,
                            // 0x1A34 & 0x7FF = 0x234, and the bits above 11 travel in the LONG_H
                            // word.
                            code[1] |= (ushort)(Constant & MaskConstantRegister(item.ConstantSize));
                            break;
                        }

                    }
                    return code;
                }
                catch
                {
                    // The catch returns whatever words were filled before the exception rather
                    // than propagating it.
                    return code;
                }
            }
            else
            {

                // Zero is what an unmatched or failed encoding returns.
                ushort code = 0;
                try
                {
                    foreach (var item in instructionDefinitions)
                    {
                        if (item.Id == IrType)
                        {
                            code = item.CheakCode;

                            if (item.Register)
                            {
                                if (Register != null)
                                {
                                    // The register is ORed in only when the definition has a
                                    // register field and a register was given. Its width is cut to
                                    // RegisterSize, so excess high bits are dropped rather than
                                    // reported.
                                    code |= (ushort)(Register & MaskConstantRegister(item.RegisterSize));
                                }
                            }

                            if (item.Constant)
                            {
                                if (Constant != null)
                                {
                                    // With a ConstantSize of 8, a constant of 0x1FF contributes
                                    // only 0xFF. The ninth bit is lost without error.
                                    code |= (ushort)(Constant & MaskConstantRegister(item.ConstantSize));
                                }
                            }

                            if (item.Destination)
                            {
                                if (Bit != null)
                                {
                                    // The bit operand fills the destination field: it is masked to
                                    // DestinationSize and shifted up by registerBit. With
                                    // DestinationSize 1, Bit 1 and registerBit 7, 0x80 is ORed in.
                                    code |= (ushort)((Bit & MaskConstantRegister(item.DestinationSize)) << registerBit);
                                }

                            }

                            // The first matching definition wins, and any later entry with the
                            // same Id is never consulted.
                            return new[] { code };
                        }
                    }
                    // DW is reached only when no definition has Id DW, and then the constant is
                    // emitted unmasked as the whole word.
                    if (IrType == IrType.DW)
                    {
                        if (Constant != null)
                        {
                            return new[] { (ushort)Constant };
                        }
                    }
                    // An unknown type, or a DW without a constant, yields a single zero word
                    // rather than an empty array.
                    return new[] { code };
                }
                catch
                {
                    return new[] { code };
                }
            }
        }

        /// <summary>
        /// Builds a mask of the low maskBits bits. For example, 5 gives 0x1F, 0 gives 0 (which
        /// drops the field entirely), and 16 or more gives 0xFFFF.
        /// </summary>
        private static ushort MaskConstantRegister(byte maskBits)
        {
            ushort code = 0;
            if (maskBits > 16)
            {
                return 0xffff;
            }
            for (byte i = 0; i < maskBits; i++)
            {
                code |= (ushort)(1 << i);
            }
            return code;
        }
    }




}
