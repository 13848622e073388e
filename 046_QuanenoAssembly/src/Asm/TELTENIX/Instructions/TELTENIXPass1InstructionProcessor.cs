/*
 * Handles data directives and instructions in pass 1 by emitting zero-filled blocks of the right
 * size, so addresses advance as they will once real values are written. Each instruction reserves
 * the length of the form chosen by the base-class resolvers. Names that are not mnemonics are
 * expanded as macros when the symbol service knows them.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Listings;
using Quaneno.Assembly.Asm.TELTENIX.Expressions;
using Quaneno.Assembly.Asm.TELTENIX.Statements;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Asm.TELTENIX.Instructions;

/// <summary>
/// Instruction processing in pass 1.
/// </summary>
internal class TelteNixPass1InstructionProcessor : AbstractTelteNixInstructionProcessor
{
    private readonly NullListingData _nulldata = new NullListingData();
    private readonly TELTENIXAssemblingContext _context;

    public TelteNixPass1InstructionProcessor(TELTENIXAssemblingContext context) 
        : base(context)
    {
        this._context = context;
    }

    public override IListingData AddBytes(ISrcLoc srcLoc, params IExpression[] expressions)
    {
        // A lone string operand reserves one byte per character of the evaluated string, and an
        // evaluation failure is reported through the context.
        if (expressions.Length == 1 && expressions[0] is IStringExpression) // String.
        {
            EvalResult exprResult = expressions[0].EvalAsString(this.Context);
            if (!exprResult.EvalOk)
            {
                this.Context.AddMessage(srcLoc, exprResult.Message.Code, exprResult.Message.Args);
            }

            int length = exprResult.ResultAsString.Length;
            this._context.BinfileGenerator.AddData(srcLoc, new byte[length]);
            return new TelteNixListingData(new byte[length]);
        }

        // Only values that evaluate are range-checked. Each value above 0xFF reports E00196, yet
        // one byte is still reserved for every operand.
        foreach (var item in expressions)
        {
            EvalResult result = item.EvalAsNumber(Context);
            if (result.EvalOk)
            {
                if (result.ResultAsNumber.Number > 0xFF)
                {
                    this.Context.AddMessage(srcLoc, MessageCode.E00196, "0xFF");
                }
            }
        }
        int len = expressions.Length;
        this._context.BinfileGenerator.AddData(srcLoc, new byte[len]);
        return new TelteNixListingData(new byte[len]);
    }

    public override IListingData AddDWords(ISrcLoc srcLoc, IExpression[] exprs)
    {
        // Four bytes are reserved per operand, so three operands reserve 12 bytes.
        int length = exprs.Length * 4;
        this._context.BinfileGenerator.AddData(srcLoc, new byte[length]);
        return new TelteNixListingData(new byte[length]);
    }

    public override IListingData AddWords(ISrcLoc srcLoc, params IExpression[] expressions)
    {
        // Two bytes are reserved per operand.
        int length = expressions.Length * 2;
        this._context.BinfileGenerator.AddData(srcLoc, new byte[length]);
        return new TelteNixListingData(new byte[length]);
    }

    public override IListingData Execute(ISrcLoc srcLoc, string name, params IExpression[] expressions)
    {
        ITelteNixInstruction inst = this.ResolveInstruction(srcLoc, name, expressions);
        if (inst == null)
        {
            // A null result means the name is not a mnemonic. It must then be a known Macro
            // symbol, or E00151 is reported and an empty listing returned.
            if (!this.Context.ServiceProvider.GetService<ISymbolService>().TryLookupSymbol(this.Context.ServiceProvider, name, out ISymbol sym) || !(sym is Macro))
            {
                this.Context.AddMessage(srcLoc, MessageCode.E00151, name);
                return this._nulldata;
            }


            Macro macro = sym as Macro;
            // Missing trailing arguments are padded with the null macro parameter up to
            // ParameterCount, and surplus arguments are passed through unchanged.
            if (expressions.Length < macro.ParameterCount)
            {
                List<IExpression> list = new List<IExpression>(expressions);
                while (list.Count < macro.ParameterCount)
                {
                    list.Add(NullMacroParameterExperssion.Instance);
                }
                expressions = list.ToArray();
            }
            this.Context.DoStatement(new TELTENIXExpandMacroStatement(srcLoc, macro, expressions));
            return null;
        }

        // Zero placeholder bytes of the resolved instruction's length are emitted as opcodes and
        // shown in the listing.
        byte[] opcodes = new byte[inst.InstructionLength];
        this._context.BinfileGenerator.AddOpcode(srcLoc, opcodes);
        return new TelteNixListingData(opcodes);
    }
}
