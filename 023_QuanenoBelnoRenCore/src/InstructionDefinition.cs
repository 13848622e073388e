/*
 * Describes one instruction kind for a chip family: its opcode base (CheakCode), its encoded
 * width, and whether it has destination, constant and register operand fields, with the bit width
 * of each. QuanenoInstruction.GetCode finds a definition by Id, starts from CheakCode, and ORs in
 * each present operand, masked to the width given here. All properties are set once in the
 * constructor and never change.
 */
using System;

namespace Quaneno.BelnoRen.Core
{
    internal class InstructionDefinition
    {
        /// <summary>
        /// ÆıÉ‡ßO≤¨
        /// </summary>
        internal IrType Id { get; }

        /// <summary>
        /// ÆıÉ‡ßOΩw§O¬◊
        /// </summary>
        internal string Name { get; }



        /// <summary>
        /// √ˆ´Oßƒ
        /// </summary>
        internal ushort CheakCode { get; }

        /// <summary>
        /// ÆıÉ‡ßOΩw§O™◊©◊®œßO°q12 bit ´ÿΩw24 bit¡C
        /// </summary>
        internal byte CodeSize { get; }

        /// <summary>
        /// ß_¶≥Åf®–
        /// </summary>
        internal bool Destination { get; }


        /// <summary>
        /// ÆıÉ‡ßO¶r™◊¥TÆàÆıÉ‡ßOß_¶≥Åf®–°G—Ô1¶≥Åf®–°C
        /// </summary>
        internal byte DestinationSize { get; }


        /// <summary>
        /// ß_¶≥∞`Æ∆
        /// </summary>
        internal bool Constant { get; }

        /// <summary>
        /// ÆıÉ‡ßO¶r™◊¥TÆàÆıÉ‡ßOß_¶≥∞`Æ∆°G—Ô+°C
        /// </summary>
        internal byte ConstantSize { get; }


        /// <summary>
        /// ß_¶≥ÆıÉ‡Ω˙
        /// </summary>
        internal bool Register { get; }

        /// <summary>
        /// ÆıÉ‡ßO¶r™◊¥TÆàÆıÉ‡ßOß_¶≥Åf®–°G—Ô1¶≥Åf®–°C
        /// </summary>
        internal byte RegisterSize { get; }

        /// <summary>
        /// ≥t™´∂˜ßO
        /// </summary>
        internal FamilyType Family { get; }


        /// <summary>
        /// Enum.Parse is case-sensitive here, so name must exactly match an IrType member or the
        /// constructor throws ArgumentException. Name keeps that same string.
        /// </summary>
        internal InstructionDefinition(string name, FamilyType family, ushort cheakCode, byte codeSize, bool destination, byte destinationSize, bool constant, byte constantSize, bool register, byte registerSize)
        {
            Id = (IrType)Enum.Parse(typeof(IrType), name);
            Name = name;
            Family = family;
            CheakCode = cheakCode;
            CodeSize = codeSize;
            Destination = destination;
            DestinationSize = destinationSize;
            Constant = constant;
            ConstantSize = constantSize;
            Register = register;
            RegisterSize = registerSize;
        }
    }

}
