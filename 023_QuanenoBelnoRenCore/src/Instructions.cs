/*
 * Holds the decoded instructions of one code image, one Instruction per input word, each owned by
 * this list. The first constructor keeps its inputs in an InstructionConfig, so ChangeMaxRegister
 * can clear and rebuild the list with a different register limit. The mask-ROM constructor keeps
 * none, so ChangeMaxRegister does nothing there; it merges LONG_H pairs for four family types
 * instead. Both constructors end with LastJump and reset DeleteLastJump.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core;

internal class Instructions : List<Instruction>
{
    private readonly FamilyType _family;

    internal bool DeleteLastJump { get; set; }

    protected byte MaxRegister { get; private set; }

    private InstructionConfig Config { get; }

    internal MaskRomId TargetIcBody { get; set; } = MaskRomId.VcError;

    internal Instructions(IEnumerable<ushort> datas, FamilyType family,
        IrType[] notSupoortInstruction = null, byte? irsMaxRegister = null, bool isLastAddressVector = false, ushort maxConstant = ushort.MaxValue)
    {
        _family = family;

        // IgnoreMaxRegister starts true, so the call below sees a change and does the first build
        // with a register limit.
        Config = new InstructionConfig
        {
            Datas = datas,
            NotSupoortInstruction = notSupoortInstruction,
            IrsMaxRegister = irsMaxRegister,
            IsLastAddressVector = isLastAddressVector,
            MaxConstant = maxConstant,
            IgnoreMaxRegister = true

        };

        ChangeMaxRegister();
    }

    internal void ChangeMaxRegister(bool ignoreMaxRegister = false)
    {
        // Skips when the setting is unchanged. Instructions taken from the list before a rebuild
        // are detached, and their Index becomes -1.
        if (Config == null || Config.IgnoreMaxRegister == ignoreMaxRegister) return;

        Config.IgnoreMaxRegister = ignoreMaxRegister;
        Clear();
        // Ignoring the limit uses 255, so the register check only catches 0xFF. Otherwise an
        // explicit limit wins over the family default.
        MaxRegister = ignoreMaxRegister
            ? byte.MaxValue
            : Config.IrsMaxRegister ?? InstructionService.MaxRegister[_family];
        Initialization(Config.Datas, _family, Config.NotSupoortInstruction, Config.MaxConstant);
        LastJump(_family, Config.IsLastAddressVector);
        DeleteLastJump = false;
    }

    internal Instructions(IEnumerable<ushort> datas, FamilyType family, MaskRomId maskRomId)
    {
        MaxRegister = InstructionService.MaxRegister[family];
        _family = family;
        Initialization(datas, family, [], ushort.MaxValue);

        if (new[]{FamilyType.Quaneno_NY8B,FamilyType.Quaneno_NY8BM, FamilyType.Quaneno_NY8A052E,
                FamilyType.Quaneno_NY8A053E}.Any(type => type == family))
        {
            // Replacements are collected and applied after the loop, because assigning into the
            // list while enumerating it would throw.
            var longTuples = new Dictionary<int, Instruction>();

            // With long addressing, a LONG_H followed by LCALL or LGOTO is merged with it. Without
            // long addressing, every LONG_H becomes DW holding its raw word.
            if (BodyConstantService.GetMaskRomIsLongAddress(maskRomId))
                foreach (var instruction in
                        this.Where(instruction => instruction.IrType == IrType.LONG_H))
                {
                    // A LONG_H with no LCALL or LGOTO after it is kept as plain DW data.
                    if (instruction.Index + 1 >= Count
                        || (this[instruction.Index + 1].IrType != IrType.LCALL
                        && this[instruction.Index + 1].IrType != IrType.LGOTO))
                        longTuples.Add(instruction.Index, new Instruction(
                            this[instruction.Index].Codes, IrType.DW,
                            this[instruction.Index].Codes[0],
                            this[instruction.Index].Clone()));
                    else
                    {
                        // The low 2 bits of the LONG_H constant become bits 11-12, and the low 11
                        // bits of the next constant fill the rest. For example, 2 and 0x100 give
                        // 0x1100.
                        ushort address = 0;

                        if (this[instruction.Index + 0].Constant is { } longH)
                            address |= (ushort)((longH & 3) << 11);

                        if (this[instruction.Index + 1].Constant is {} longL)
                            address |= (ushort)(longL & 2047);

                        // The merged two-word instruction takes the jump or call type at the
                        // LONG_H index. The next slot becomes DW with no constant.
                        longTuples.Add(instruction.Index, new Instruction(
                            [
                                this[instruction.Index + 0].Codes[0],
                                this[instruction.Index + 1].Codes[0]
                            ],
                            this[instruction.Index + 1].IrType, address,
                            this[instruction.Index + 0].Clone()));
                        longTuples.Add(instruction.Index + 1, new Instruction(
                            this[instruction.Index + 1].Codes,
                            IrType.DW, null,
                            this[instruction.Index + 1].Clone()));
                    }
                }
            else
                longTuples = this.Where(instruction => instruction.IrType == IrType.LONG_H)
                    .ToDictionary(instruction => instruction.Index,
                        instruction => new Instruction(this[instruction.Index].Codes, IrType.DW,
                            this[instruction.Index].Codes[0],
                            this[instruction.Index].Clone()));

            foreach (var longTuple in longTuples)
                this[longTuple.Key] = longTuple.Value;
        }

        LastJump(family, false);
        DeleteLastJump = false;
    }

    private void Initialization(IEnumerable<ushort> datas, FamilyType family, IrType[] notSupoortInstruction, ushort maxConstant = ushort.MaxValue)
    {
        foreach (var code in datas)
        {
            Add(new Instruction([code], family, InstructionService.InstructionDefinitions[family],
                InstructionService.RegisterBit[family], MaxRegister, this, notSupoortInstruction));

            // A constant at or above maxConstant turns the word into DW holding the raw word. With
            // the default, only 0xFFFF is caught.
            if (this[Count - 1].Constant != null && this[Count - 1].Constant >= maxConstant)
                this[Count - 1] = new Instruction([code], IrType.DW, code, this[Count - 1]);
        }
    }

    private void LastJump(FamilyType family, bool isLastAddressVector)
    {
        if (Count == 0) return;
        // Only the final word is checked against the five jump types.
        this[Count - 1].IsLastJump =
            new[] { IrType.JMP_K, IrType.GOTO, IrType.LGOTO, IrType.FGOTO, IrType.GOTOA }.Any(
                ir => ir == this[Count - 1].IrType);

        if ((new[] { FamilyType.Feeling_A, FamilyType.Feeling_B, FamilyType.Sinomcu }.Any(
                 type => type == family))
             || isLastAddressVector)
        {
            // A trailing jump with a leading MOVLW swaps ends. With a nonzero jump constant, the
            // jump moves to index 0 and the MOVLW clone goes last with NewAddress 0. With constant
            // 0, only the last slot gets the clone, whose NewAddress stays -2.
            if (this[Count - 1].IsLastJump && this[0].IrType is IrType.MOVLW)
            {
                var lastToFirst = this[0].Clone();
                
                if (this[Count - 1].Constant != 0)
                {
                    lastToFirst.NewAddress = 0;
                    this[0] = this[Count - 1].Clone();
                }

                this[Count - 1] = lastToFirst;
            }
            else if (Count - 1 != 0)
            {
                // With more than one word, the last gets NewAddress -1 and reads as NOP when its
                // raw word equals the first.
                this[Count - 1].NewAddress = -1;
                this[Count - 1].IsFirstLastIdentical = this[Count - 1].Codes[0] == this[0].Codes[0];
            }
        }
    }

    /// <summary>
    /// Appends a decoded word 0 and gives it one main NOP entry.
    /// </summary>
    internal void AddNopInstruction()
    {
        Add(new Instruction([0], _family, InstructionService.InstructionDefinitions[_family],
            InstructionService.RegisterBit[_family], MaxRegister, this, []));
        this[Count - 1].QuanenoInstructions.Add(IrType.NOP, null, null, null, isMainInstruction: true);
    }

    /// <summary>
    /// Pass false to keep each Message.
    /// </summary>
    internal void ClearQuanenoInstruction(bool hasClearMessage = true)
    {
        foreach (var instruction in this)
        {
            instruction.QuanenoInstructions.Clear();
            if (hasClearMessage) instruction.Message = null;
        }
    }

    internal int QuanenoInstructionCount => this.Where(originalInstruction =>
                originalInstruction.QuanenoInstructions.Count != 0)
        .Sum(originalInstruction => originalInstruction.QuanenoInstructions.Count);

    private class InstructionConfig
    {
        internal IEnumerable<ushort> Datas;
        internal IrType[] NotSupoortInstruction;
        internal byte? IrsMaxRegister;
        internal bool IsLastAddressVector;
        internal ushort MaxConstant;
        internal bool IgnoreMaxRegister;
    }
}
