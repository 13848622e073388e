/*
 * Picks a concrete opcode form for a TELTENIX mnemonic from the shape of its first operand and,
 * when that operand can be evaluated, from its value. Subclasses call ResolveInstruction from
 * their Execute, which dispatches through TryResolveInstruction to one resolver per operand shape.
 * Each resolver asks the chip's instruction set for addressing modes in a fixed order of
 * preference and returns the first that exists. The chosen form sets the instruction length, so
 * the order of those lookups decides how many bytes an instruction takes. Filled reserves are
 * emitted here, while the other data directives and Execute are left to subclasses.
 */
using Quaneno.Assembly.Asm.TELTENIX.Expressions;
using Quaneno.Assembly.Asm.TELTENIX.Symbols;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Chips;
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Util;

#nullable disable

namespace Quaneno.Assembly.Asm.TELTENIX.Instructions;

#pragma warning disable 1591

internal abstract class AbstractTelteNixInstructionProcessor : INY8LInstructionProcessor
{
    private readonly TelteNixInstructionSet _instructionSet;

    /// <summary>
    /// The chip is looked up once from the configuration's IcBody, and its instruction set must be
    /// a TelteNixInstructionSet or the cast throws InvalidCastException during construction.
    /// </summary>
    protected AbstractTelteNixInstructionProcessor(TELTENIXAssemblingContext context)
    {
        IcProfile icProfile = MicronChipManager.GetChip(context.Config.IcBody);
        this._instructionSet = (TelteNixInstructionSet)icProfile.InstructionSet;
        this.Context = context;
    }

    protected TELTENIXAssemblingContext Context { get; }

    public IListingData AddBanksel(ISrcLoc srcLoc, IExpression expression)
    {
        throw new System.NotSupportedException();
    }

    public abstract IListingData AddBytes(ISrcLoc srcLoc, params IExpression[] expressions);

    public abstract IListingData AddDWords(ISrcLoc srcLoc, IExpression[] exprs);

    public abstract IListingData AddWords(ISrcLoc srcLoc, params IExpression[] expressions);

    /// <summary>
    /// Writes length bytes, each the low eight bits of fillValue, so a fill of 0x1FF writes 0xFF
    /// bytes, and a length of zero adds an empty block.
    /// </summary>
    public void AddRes(ISrcLoc srcLoc, int length, int fillValue)
    {
        byte[] dataArray = new byte[length];
        for (int ix = 0; ix < length; ix++)
        {
            dataArray[ix] = (byte)fillValue;
        }
        this.Context.BinfileGenerator.AddData(srcLoc, dataArray);
    }

    public abstract IListingData Execute(ISrcLoc srcLoc, string name, params IExpression[] expressions);

    public IInstruction GetInstruction(string name)
    {
        return null;
    }

    public bool IsInstruction(string name)
    {
        return this._instructionSet.IsInstruction(name);
    }

    public void SetIcBody(ISrcLoc srcLoc, IcProfile icProfile)
    {
    }

    /// <summary>
    /// Returns null only when the name is not a mnemonic at all, which lets callers fall back to
    /// macros. When the mnemonic exists but no addressing mode fits the operands, it reports E11102
    /// and returns the shared invalid-instruction object instead, so the name is not retried as a
    /// macro.
    /// </summary>
    protected ITelteNixInstruction ResolveInstruction(ISrcLoc srcLoc, string name, params IExpression[] expressions)
    {
        if (!this._instructionSet.IsInstruction(name))
        {
            return null;
        }

        ITelteNixInstruction instruction = this.TryResolveInstruction(name, expressions);
        if (instruction == null)
        {
            this.Context.AddMessage(srcLoc, MessageCode.E11102, name);
            return TelteNixInvalidInstruction.Instance;
        }
        return instruction;
    }

    /// <summary>
    /// An operand without a label always qualifies, and a label in another section never does.
    /// Otherwise the distance from two bytes past the current PC must fit a signed byte: with PC
    /// 0x1000, a label at 0x1050 gives 78 and fits, while one at 0x1090 gives 142 and does not.
    /// </summary>
    private bool CanUseRelative(EvalResult result, IAssemblingContext context)
    {
        if (!EvalResultUtil.HasLabel(result))
        {
            return true;
        }
        if (EvalResultUtil.LabelInOtherSection(result, context))
        {
            return false;
        }
        Label lbl = (Label)result.EvalSymbol;
        int dif = lbl.Address.RomAddress - context.GetCurrentPc().RomAddress - 2;
        if (dif > 127 || dif < -128)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A labelled operand counts as zero page only when its symbol is a TELTENIX symbol flagged as
    /// zero page, whatever its address. An unlabelled number qualifies when it is below 0x100.
    /// </summary>
    private bool CanUseZeroPage(EvalResult result)
    {
        if (EvalResultUtil.HasLabel(result))
        {
            ITelteNixSymbol zeroPageSym = result.EvalSymbol as ITelteNixSymbol;
            if (zeroPageSym != null && zeroPageSym.IsZeroPage())
            {
                return true;
            }
            return false;
        }

        if (result.ResultAsNumber.Number >= 0x100)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// An operand that cannot be evaluated tries the relative form first, then absolute. Otherwise
    /// the order is relative (if in reach), zero page (if the value qualifies), absolute, and
    /// relative again, so a mnemonic with only a relative form still resolves. Because relative is
    /// checked before zero page, a mnemonic that has both takes the relative form for a near
    /// target.
    /// </summary>
    private ITelteNixInstruction ResolveDirectAddr(string name, IExpression[] expressions)
    {
        ITelteNixInstruction inst;
        EvalResult exprResult = expressions[0].EvalAsNumber(this.Context);
        if (!exprResult.EvalOk)
        {
            // Prefer to use relative jump.
            if (this._instructionSet.TryGet(name, TelteNixAddressingMode.RELATIVE, out inst))
            {
                return inst;
            }
            this._instructionSet.TryGet(name, TelteNixAddressingMode.ABSOLUTE, out inst);
            return inst;
        }

        bool isZeroPage = this.CanUseZeroPage(exprResult);
        if (this.CanUseRelative(exprResult, this.Context))
        {
            if (this._instructionSet.TryGet(name, TelteNixAddressingMode.RELATIVE, out inst))
            {
                return inst;
            }
        }

        if (isZeroPage)
        {
            if (this._instructionSet.TryGet(name, TelteNixAddressingMode.ZEROPAGE, out inst))
            {
                return inst;
            }
        }
        if (this._instructionSet.TryGet(name, TelteNixAddressingMode.ABSOLUTE, out inst))
        {
            return inst;
        }
        this._instructionSet.TryGet(name, TelteNixAddressingMode.RELATIVE, out inst);
        return inst;
    }

    /// <summary>
    /// The operand value is not looked at here; only whether the mnemonic has an immediate form
    /// matters.
    /// </summary>
    private ITelteNixInstruction ResolveImmediateAddr(string name)
    {
        ITelteNixInstruction inst;
        this._instructionSet.TryGet(name, TelteNixAddressingMode.IMMEDIATE, out inst);
        return inst;
    }

    /// <summary>
    /// Unevaluated operands take the absolute indirect form, while evaluated ones take zero-page
    /// indirect when the value qualifies and the mnemonic has that mode.
    /// </summary>
    private ITelteNixInstruction ResolveIndirectAddr(string name, IExpression[] expressions)
    {
        ITelteNixInstruction inst;
        EvalResult exprResult = expressions[0].EvalAsNumber(this.Context);
        if (!exprResult.EvalOk)
        {
            this._instructionSet.TryGet(name, TelteNixAddressingMode.ABSOLUTE_INDIRECT, out inst);
            return inst;
        }

        bool isZeroPage = this.CanUseZeroPage(exprResult);
        if (isZeroPage)
        {
            if (this._instructionSet.TryGet(name, TelteNixAddressingMode.ZEROPAGE_INDIRECT, out inst))
            {
                return inst;
            }
        }

        this._instructionSet.TryGet(name, TelteNixAddressingMode.ABSOLUTE_INDIRECT, out inst);
        return inst;
    }

    /// <summary>
    /// This shape has only a zero-page form. An unevaluated operand is assumed to fit, but an
    /// evaluated one that is not zero page returns null, which ResolveInstruction reports as
    /// E11102.
    /// </summary>
    private ITelteNixInstruction ResolveIndirectYIndexedAddr(string name, IExpression[] expressions)
    {
        ITelteNixInstruction inst;
        EvalResult exprResult = expressions[0].EvalAsNumber(this.Context);
        if (!exprResult.EvalOk)
        {
            this._instructionSet.TryGet(name, TelteNixAddressingMode.ZEROPAGE_INDIRECT_Y_INDEXED, out inst);
            return inst;
        }

        if (!this.CanUseZeroPage(exprResult))
        {
            return null;
        }

        this._instructionSet.TryGet(name, TelteNixAddressingMode.ZEROPAGE_INDIRECT_Y_INDEXED, out inst);
        return inst;
    }

    /// <summary>
    /// Serves both an empty operand list and an explicit accumulator operand. Implied is preferred
    /// over accumulator, and null results when the mnemonic has neither.
    /// </summary>
    private ITelteNixInstruction ResolveNoParam(string name)
    {
        ITelteNixInstruction inst;
        if (this._instructionSet.TryGet(name, TelteNixAddressingMode.IMPLIED, out inst))
        {
            return inst;
        }
        if (this._instructionSet.TryGet(name, TelteNixAddressingMode.ACCUMULATOR, out inst))
        {
            return inst;
        }
        return null;
    }

    /// <summary>
    /// The absolute form is the default for unevaluated or wide values, and the zero-page form is
    /// used only for a qualifying value that the mnemonic supports.
    /// </summary>
    private ITelteNixInstruction ResolveXIndexedAddr(string name, IExpression[] expressions)
    {
        ITelteNixInstruction inst;
        EvalResult result = expressions[0].EvalAsNumber(this.Context);
        if (!result.EvalOk)
        {
            this._instructionSet.TryGet(name, TelteNixAddressingMode.ABSOLUTE_X_INDEXED, out inst);
            return inst;
        }

        bool isZeroPage = this.CanUseZeroPage(result);
        if (isZeroPage)
        {
            if (this._instructionSet.TryGet(name, TelteNixAddressingMode.ZEROPAGE_X_INDEXED, out inst))
            {
                return inst;
            }
        }

        this._instructionSet.TryGet(name, TelteNixAddressingMode.ABSOLUTE_X_INDEXED, out inst);
        return inst;
    }

    /// <summary>
    /// Unevaluated or non-zero-page values fall back to the absolute X-indexed indirect form.
    /// </summary>
    private ITelteNixInstruction ResolveXIndexedIndirectAddr(string name, IExpression[] expressions)
    {
        ITelteNixInstruction inst;
        EvalResult result = expressions[0].EvalAsNumber(this.Context);
        if (!result.EvalOk)
        {
            this._instructionSet.TryGet(name, TelteNixAddressingMode.ABSOLUTE_X_INDEXED_INDIRECT, out inst);
            return inst;
        }

        bool isZeroPage = this.CanUseZeroPage(result);
        if (isZeroPage)
        {
            if (this._instructionSet.TryGet(name, TelteNixAddressingMode.ZEROPAGE_X_INDEXED_INDIRECT, out inst))
            {
                return inst;
            }
        }
        this._instructionSet.TryGet(name, TelteNixAddressingMode.ABSOLUTE_X_INDEXED_INDIRECT, out inst);
        return inst;
    }

    /// <summary>
    /// Mirrors the X-indexed resolver, with absolute Y-indexed as the fallback.
    /// </summary>
    private ITelteNixInstruction ResolveYIndexedAddr(string name, IExpression[] expressions)
    {
        ITelteNixInstruction inst;
        EvalResult result = expressions[0].EvalAsNumber(this.Context);
        if (!result.EvalOk)
        {
            this._instructionSet.TryGet(name, TelteNixAddressingMode.ABSOLUTE_Y_INDEXED, out inst);
            return inst;
        }

        bool isZeroPage = this.CanUseZeroPage(result);
        if (isZeroPage)
        {
            if (this._instructionSet.TryGet(name, TelteNixAddressingMode.ZEROPAGE_Y_INDEXED, out inst))
            {
                return inst;
            }
        }
        this._instructionSet.TryGet(name, TelteNixAddressingMode.ABSOLUTE_Y_INDEXED, out inst);
        return inst;
    }

    /// <summary>
    /// Dispatches only on the runtime type of the first operand, and later operands are not
    /// inspected here. A type with no matching branch yields null, which ResolveInstruction turns
    /// into E11102.
    /// </summary>
    private ITelteNixInstruction TryResolveInstruction(string name, IExpression[] expressions)
    {
        if (expressions.Length == 0)
        {
            return this.ResolveNoParam(name);
        }

        if (expressions[0] is DirectValueAddressingExpression)
        {
            return this.ResolveDirectAddr(name, expressions);
        }

        if (expressions[0] is ImmediateAddressingExpression)
        {
            return this.ResolveImmediateAddr(name);
        }

        if (expressions[0] is IndirectAddressingExpression)
        {
            return this.ResolveIndirectAddr(name, expressions);
        }

        if (expressions[0] is IndirectYIndexedAddressingExpression)
        {
            return this.ResolveIndirectYIndexedAddr(name, expressions);
        }

        if (expressions[0] is XIndexedAddressingExpression)
        {
            return this.ResolveXIndexedAddr(name, expressions);
        }

        if (expressions[0] is XIndexedIndirectAddressingExpression)
        {
            return this.ResolveXIndexedIndirectAddr(name, expressions);
        }

        if (expressions[0] is YIndexedAddressingExpression)
        {
            return this.ResolveYIndexedAddr(name, expressions);
        }

        if (expressions[0] is AccumulatorAddressingExpression)
        {
            return this.ResolveNoParam(name);
        }
        return null;
    }
}
