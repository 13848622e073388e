/*
 * Decodes one word, or a short run of words, into an instruction type, register, bit and constant,
 * using the family's instruction definitions as a table of opcode masks and field widths. Decoding
 * runs in the private Codes setter, so both constructors and Clone derive these fields again from
 * the raw words. A word whose register reaches MaxRegister, or whose type is listed as
 * unsupported, is demoted to DW data, and its original text form is kept in
 * OverRegisterInstruction. The owning Instructions list supplies Index and DeleteLastJump, which
 * together with IsLastJump and IsFirstLastIdentical make the getters report a NOP with no
 * operands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Util;

namespace Quaneno.BelnoRen.Core;

internal class Instruction : IInstruction, ICloneable<Instruction>
{
    internal Instruction(ushort[] codes, FamilyType family, List<InstructionDefinition> instructionDefinitions,
        byte registerBit, byte maxRegister, Instructions instructions, IrType[] notSupoortInstruction)
        : this(codes, family, instructionDefinitions, registerBit, maxRegister, instructions, new QuanenoInstructions(), notSupoortInstruction)
    { }

    /// <summary>
    /// Decodes codes with the source instruction's family, definitions and limits but no
    /// unsupported types. IrType and Constant are then replaced by the given values, while Register
    /// and Bit stay as decoded from codes[0].
    /// </summary>
    internal Instruction(ushort[] codes, IrType irType, ushort? constant, Instruction instruction)
        : this(codes, instruction.FamilyType, instruction.InstructionDefinitions, instruction.RegisterBit,
            instruction.MaxRegister, instruction.Instructions, [])
    {
        IrType = irType;
        Constant = constant;
    }

    /// <summary>
    /// Item1 is set when decoding demoted this word to DW. Item2 holds the original type name with
    /// its register and bit in hex.
    /// </summary>
    internal Tuple<bool, string> OverRegisterInstruction { get; private set; } = Tuple.Create(false, string.Empty);

    /// <summary>
    /// Starts at -2. Instructions.LastJump sets 0 on a MOVLW moved to the end, and -1 on a trailing
    /// word.
    /// </summary>
    internal int NewAddress { get; set; } = -2;

    public bool IsMainInstruction { get; } = true;

    public List<string> Comment { get; } = [];

    private Instruction(ushort[] code, FamilyType family, List<InstructionDefinition> instructionDefinitions,
        byte registerBit, byte maxRegister, Instructions instructions, QuanenoInstructions quanenoInstructions, IrType[] notSupoortInstruction)
    {
        FamilyType = family;
        MaxRegister = maxRegister;
        RegisterBit = registerBit;
        InstructionDefinitions = instructionDefinitions;
        Instructions = instructions;
        QuanenoInstructions = quanenoInstructions;
        NotSupoortInstruction = notSupoortInstruction;
        Codes = code;
    }

    protected IrType[] NotSupoortInstruction { get; }

    protected FamilyType FamilyType { get; }

    protected internal byte MaxRegister { get; }

    protected byte RegisterBit { get; }

    protected List<InstructionDefinition> InstructionDefinitions { get; }

    internal Instructions Instructions { get; }

    internal int Index => Instructions.IndexOf(this);

    internal QuanenoInstructions QuanenoInstructions { get; }

    private ushort[] _codes;

    public ushort[] Codes
    {
        get => _codes;
        private set
        {
            _codes = value;
            // The type is decoded first because the register, bit and constant lookups all filter
            // definitions by the current IrType.
            IrType = GetIrType(value);
            Register = GetRegister(value);
            Bit = GetBit(value);

            if (Register >= MaxRegister
                || NotSupoortInstruction?.Contains(IrType) == true)
            {
                if (FamilyType == FamilyType.Elan)
                {

                    // Elan type names carry operand letters after underscores: A is copied as is,
                    // B becomes the bit and R the register. For example, a name OP_R_B with
                    // register 0x12 and bit 3 gives OP 0x12, 0x3.
                    var elanIrTypes = IrType.ToString().Split('_');

                    if (elanIrTypes.Length > 1)
                    {
                        List<string> elanMessageInformations = [];

                        for (var i = 1; i < elanIrTypes.Length; i++)
                        {
                            if ("A" == elanIrTypes[i]) elanMessageInformations.Add(elanIrTypes[i]);
                            if ("B" == elanIrTypes[i]) elanMessageInformations.Add($"0x{Bit:X1}");
                            if ("R" == elanIrTypes[i]) elanMessageInformations.Add($"0x{Register:X2}");
                        }

                        OverRegisterInstruction = Tuple.Create(true,
                            elanMessageInformations.Count == 0
                                ? $"{elanIrTypes[0]}"
                                : $"{elanIrTypes[0]} {string.Join(", ", elanMessageInformations)}");
                    }
                    else OverRegisterInstruction = Tuple.Create(true, elanIrTypes[0]);
                }
                else
                {
                    // Other families list the register, then the bit, each only when it was
                    // decoded.
                    List<string> messageInformations = [];

                    if (Register is not null) messageInformations.Add($"0x{Register:X2}");
                    if (Bit is not null) messageInformations.Add($"0x{Bit:X1}");

                    OverRegisterInstruction =
                        Tuple.Create(true,
                            messageInformations.Count != 0
                                ? $"{IrType} {string.Join(", ", messageInformations)}"
                                : $"{IrType}");
                }

                IrType = IrType.DW;
                Register = null;
            }

            // Bit is overwritten here. GetBit read it above the register field for the message,
            // while SetBit reads the destination field at RegisterBit. After demotion the constant
            // is read as DW, which can take all 16 bits.
            Constant = SetConstant(value);
            Bit = SetBit(value);
        }
    }

    internal bool IsLastJump { get; set; }

    internal bool IsFirstLastIdentical { get; set; }

    private IrType _irType;

    public IrType IrType
    {
        // The stored type is kept, so clearing these flags restores the decoded value. The same
        // rule masks Register, Constant and Bit.
        get => IsFirstLastIdentical || (IsLastJump && Instructions.DeleteLastJump) ? IrType.NOP : _irType;
        private set => _irType = value;
    }

    private byte? _register;

    public byte? Register
    {
        get => IsFirstLastIdentical || (IsLastJump && Instructions.DeleteLastJump) ? null : _register;
        protected set => _register = value;
    }

    private ushort? _constant;

    public ushort? Constant
    {
        get => IsFirstLastIdentical || (IsLastJump && Instructions.DeleteLastJump) ? null : _constant;
        protected set => _constant = value;
    }

    private byte? _bit;

    public byte? Bit
    {
        get => IsFirstLastIdentical || (IsLastJump && Instructions.DeleteLastJump) ? null : _bit;
        protected set => _bit = value;
    }

    internal IrType? NewIrType { get; set; }

    internal byte? NewBit { get; set; }

    /// <summary>
    /// Returns the decoded words unchanged. The other arguments are not used.
    /// </summary>
    public ushort[] GetCode(List<InstructionDefinition> instructionDefinitions, byte registerBit, bool isLongAddress = false)
    {
        return Codes;
    }

    internal MessageInformation Message { get; set; }

    /// <summary>
    /// Tries the widest opcode masks first, so a longer opcode wins over a shorter one that also
    /// matches. Falls back to DW when nothing matches; with no definitions (max 0, min 255) the
    /// loop never runs.
    /// </summary>
    private IrType GetIrType(ushort[] codes, byte bit = 0)
    {
        for (var mask = MaxMaskSize; mask >= MinMaskSize; mask--)
            foreach (var ir in MaskIrSet(mask))
                if (MaskCode(codes, mask, bit) == ReadCheakCode(ir)) return ir;

        return IrType.DW;
    }

    /// <summary>
    /// Takes the low RegisterSize bits, using the first definition for this type that has a
    /// register. For example, RegisterSize 7 gives mask 0x7F.
    /// </summary>
    private byte? GetRegister(ushort[] codes, byte bit = 0)
    {
        foreach (var ir in InstructionDefinitions.Where(ir => ir.Id == IrType && ir.Register))
            return (byte)MaskConstantRegister(codes, ir.RegisterSize, bit);

        return null;
    }

    /// <summary>
    /// Shifts each word right past the register field, then keeps the low DestinationSize bits. For
    /// example, sizes 7 and 3 read bits 7 to 9.
    /// </summary>
    private byte? GetBit(ushort[] codes, byte bit = 0)
    {
        foreach (var ir in InstructionDefinitions.Where(ir => ir.Id == IrType && ir.Destination && ir.Register))
            return (byte)MaskConstantRegister(codes.Select(code => (ushort)(code >> ir.RegisterSize)).ToArray(), ir.DestinationSize, bit);

        return null;
    }

    private ushort ReadCheakCode(IrType type)
    {
        foreach (var cheakCode in InstructionDefinitions.Where(ir => ir.Id == type))
            return cheakCode.CheakCode;

        return ushort.MaxValue;
    }

    /// <summary>
    /// Sets maskBits bits counting down from bit 13 (8192), so only those leading bits are compared
    /// with a check code. For example, maskBits 3 gives 0x3800.
    /// </summary>
    private ushort MaskCode(ushort[] codes, byte maskBits, byte bit = 0)
    {
        ushort mask = 0;
        if (maskBits > MaxMaskSize) return ushort.MaxValue;

        for (byte i = 0; i < maskBits; i++)
            mask |= (ushort)(8192 >> i);

        return (ushort)(codes[bit] & mask);
    }

    private IEnumerable<IrType> MaskIrSet(byte mask)
    {
        return InstructionDefinitions.Where(ir => ir.CodeSize == mask).Select(ir => ir.Id).ToList();
    }

    private byte MaxMaskSize
    {
        get
        {
            byte maxSize = 0;
            foreach (var ir in InstructionDefinitions)
                if (ir.CodeSize > maxSize) maxSize = ir.CodeSize;
            return maxSize;
        }
    }

    private byte MinMaskSize
    {
        get
        {
            byte minSize = 255;
            foreach (var ir in InstructionDefinitions)
                if (ir.CodeSize < minSize) minSize = ir.CodeSize;
            return minSize;
        }
    }

    /// <summary>
    /// Keeps the low maskBits bits, so maskBits 8 on 0x1234 gives 0x34. A width over 16 returns
    /// ushort.MaxValue.
    /// </summary>
    private ushort MaskConstantRegister(ushort[] codes, byte maskBits, byte bit = 0)
    {
        ushort mask = 0;
        if (maskBits > 16) return ushort.MaxValue;

        for (byte i = 0; i < maskBits; i++)
            mask |= (ushort)(1 << i);

        return (ushort)(codes[bit] & mask);
    }

    /// <summary>
    /// A DW with no constant definition keeps the whole 16-bit word as its constant. Other types
    /// without one get null.
    /// </summary>
    private ushort? SetConstant(ushort[] codes, byte bit = 0)
    {
        foreach (var ir in InstructionDefinitions.Where(ir => ir.Id == IrType && ir.Constant))
            return MaskConstantRegister(codes, ir.ConstantSize, bit);

        if (IrType == IrType.DW) return MaskConstantRegister(codes, 16, bit);
        return null;
    }

    private byte? SetBit(ushort[] codes, byte bit = 0)
    {
        foreach (var ir in InstructionDefinitions.Where(ir => ir.Id == IrType && ir.Destination))
            return MaskDestination(codes, ir.DestinationSize, bit);

        return null;
    }

    /// <summary>
    /// Mask bits start at RegisterBit and the result is shifted back down. For example, RegisterBit
    /// 7 and maskBits 1 on 0x0085 give 1.
    /// </summary>
    private byte MaskDestination(ushort[] codes, byte maskBits, byte bit = 0)
    {
        ushort mask = 0;
        if (maskBits > 8) return byte.MaxValue;

        for (byte i = 0; i < maskBits; i++)
            mask |= (ushort)(1 << (i + RegisterBit));

        return (byte)((codes[bit] & mask) >> RegisterBit);
    }

    object ICloneable.Clone() => Clone();

    /// <summary>
    /// Decodes Codes again, then copies values through the getters, so a hidden last jump clones as
    /// NOP with null operands. The owning list and the QuanenoInstructions object are shared, and
    /// NewAddress and the last-jump flags are not copied.
    /// </summary>
    public Instruction Clone()
    {
        return new Instruction(Codes, FamilyType, InstructionDefinitions, RegisterBit, MaxRegister, Instructions, QuanenoInstructions, NotSupoortInstruction)
        {
            IrType = IrType,
            Register = Register,
            Constant = Constant,
            Bit = Bit,
            Message = Message
        };
    }

    /// <summary>
    /// A NewIrType set later takes precedence over the decoded type.
    /// </summary>
    internal bool IsInstruction(IrType type)
    {
        return NewIrType is not null ? NewIrType == type : IrType == type;
    }
}
