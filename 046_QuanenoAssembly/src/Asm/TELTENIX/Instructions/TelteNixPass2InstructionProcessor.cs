/*
 * Emits data bytes and instruction opcodes in the second assembly pass. The data directives
 * evaluate each expression, range-check it, write it to the binary generator (words low byte
 * first, 32-bit values in BitConverter order) and collect listing data. An expression that
 * evaluates to a symbol is written as zero, and a relocation is recorded for it instead. Execute
 * resolves a mnemonic and expands a macro when no instruction is resolved. Otherwise it encodes by
 * addressing mode: relative branches compute an offset from the current PC, the accumulator form
 * takes no operand, and every other mode goes through absolute encoding. The shared _ec collector
 * carries the current source location into instruction validation.
 */
#region Imports

using System;
using Quaneno.Assembly.Asm.Service;
using System.Collections.Generic;

using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Listings;
using Quaneno.Assembly.Asm.TELTENIX.Expressions;
using Quaneno.Assembly.Asm.TELTENIX.Statements;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Asm.Service.TELTENIX;
using Quaneno.Assembly.Chips;

using Quaneno.ElfFormat.Core.Exprs;
using Quaneno.Assembly.Asm.Util;

#endregion

namespace Quaneno.Assembly.Asm.TELTENIX.Instructions
{
    internal class TelteNixPass2InstructionProcessor : AbstractTelteNixInstructionProcessor
    {
        /// <summary>
        /// Typed reference to the context, used for the binary generator, the services and the
        /// current PC.
        /// </summary>
        private readonly TELTENIXAssemblingContext _context;
        /// <summary>
        /// Lets Validate report messages without a location; its Location must be set to the
        /// statement's location before each Validate call, as GetRelativeCode and
        /// ProcessAbsoluteMnemonic do.
        /// </summary>
        private readonly DefaultLocationErrorCollect _ec;
        /// <summary>
        /// One shared empty result, returned whenever a data directive or Execute stops on an
        /// error.
        /// </summary>
        private readonly NullListingData _nulldata = new NullListingData();

        public TelteNixPass2InstructionProcessor(TELTENIXAssemblingContext context)
            : base(context)
        {
            _context = context;
            _ec = new DefaultLocationErrorCollect(context);
        }

        public override IListingData AddBytes(ISrcLoc srcLoc, params IExpression[] expressions)
        {
            var listData = new TelteNixListingDataArray();

            // A lone string expression is emitted one byte per character; any other list,
            // including several strings, goes through numeric evaluation per expression.
            if (expressions.Length == 1 && expressions[0] is IStringExpression)
            {
                var result = expressions[0].EvalAsString(Context);

                // An evaluation error is reported, but the loop still runs over ResultAsString.
                if (!result.EvalOk)
                {
                    Context.AddMessage(srcLoc, result.Message.Code, result.Message.Args);
                }

                var str = result.ResultAsString;
                for (var i = 0; i < str.Length; ++i)
                {
                    var data = new TelteNixListingData();
                    // Casting a char to byte (unchecked) keeps only its low 8 bits, so characters
                    // above 0xFF lose their high byte.
                    data.Data = new byte[] { (byte)str[i] };
                    listData.Add(data);
                    _context.BinfileGenerator.AddData(srcLoc, new byte[] { (byte)str[i] });
                }
            }
            else
            {
                foreach (var expr in expressions)
                {
                    var data = new TelteNixListingData();
                    var result = expr.EvalAsNumber(Context);
                    // Returning here drops the listing data gathered so far, but bytes for earlier
                    // expressions have already been sent to the binary generator.
                    if (!result.EvalOk)
                    {
                        Context.AddMessage(expr.Location, result.Message.Code, result.Message.Args);
                        return _nulldata;
                    }
                    int value = result.ResultAsNumber.Number;
                    // Only values above 0xFF are rejected; a negative value passes and the mask
                    // below keeps its low byte, so -1 is written as 0xFF.
                    if (value > 0xFF)
                    {
                        Context.AddMessage(expr.Location, MessageCode.E00196, new[] { "0xFF" });
                        return _nulldata;
                    }
                    // For a value that comes from a symbol, a relocation is recorded for this byte
                    // and 0 is written in its place.
                    if (result.EvalSymbol != null)
                    {
                        var relocInfo = new ByteRelocInfo();
                        var exprImpl = expr.GetElfExpr(_context);
                        AddReloc(srcLoc, exprImpl, new ByteRelocInfo());
                        data.RelocOffset = relocInfo.TextOffset;
                        value = 0;
                    }

                    var assData = (byte)(value & 0xff);
                    data.Data = new byte[] { assData };
                    listData.Add(data);
                    _context.BinfileGenerator.AddData(srcLoc, new byte[] { assData });
                }
            }
            return listData;
        }

        public override IListingData AddDWords(ISrcLoc srcLoc, IExpression[] exprs)
        {
            var outdata = new TelteNixListingDataArray();
            foreach (var expr in exprs)
            {
                var data = new TelteNixListingData();
                var result = expr.EvalAsNumber(Context);
                if (!result.EvalOk)
                {
                    Context.AddMessage(expr.Location, result.Message.Code, result.Message.Args);
                    return _nulldata;
                }
                // The cast reinterprets a negative int as its unsigned bit pattern, so -1 becomes
                // 0xFFFFFFFF.
                uint value = (uint)result.ResultAsNumber.Number;
                if (value > uint.MaxValue)
                {
                    Context.AddMessage(expr.Location, MessageCode.E00196, new[] { "0xFFFFFFFF" });
                    return _nulldata;
                }

                if (result.EvalSymbol != null)
                {
                    var relocInfo = new WordRelocInfo();
                    var exprImpl = expr.GetElfExpr(_context);
                    AddReloc(srcLoc, exprImpl, relocInfo);
                    data.RelocOffset = relocInfo.TextOffset;
                    value = 0;
                }

                // BitConverter writes the four bytes in the platform's byte order.
                var assData = BitConverter.GetBytes(value);
                data.Data = assData;
                outdata.Add(data);
                _context.BinfileGenerator.AddData(srcLoc, assData);
            }

            return outdata;
        }


        public override IListingData AddWords(ISrcLoc srcLoc, params IExpression[] expressions)
        {
            var outdata = new TelteNixListingDataArray();
            foreach (var expr in expressions)
            {
                var data = new TelteNixListingData();
                var result = expr.EvalAsNumber(Context);
                if (!result.EvalOk)
                {
                    Context.AddMessage(expr.Location, result.Message.Code, result.Message.Args);
                    return _nulldata;
                }
                int value = result.ResultAsNumber.Number;
                // As with bytes, negative values are not rejected; the masks below keep the low 16
                // bits.
                if (value > 0xFFFF)
                {
                    Context.AddMessage(expr.Location, MessageCode.E00196, new[] { "0xFFFF" });
                    return _nulldata;
                }
                if (result.EvalSymbol != null)
                {
                    var relocInfo = new WordRelocInfo();
                    var exprImpl = expr.GetElfExpr(_context);
                    AddReloc(srcLoc, exprImpl, relocInfo);
                    data.RelocOffset = relocInfo.TextOffset;
                    value = 0;
                }

                // Low byte first: 0x1234 is written as 0x34, then 0x12.
                var assData = new[] { (byte)(value & 0xff), (byte)((value >> 8) & 0xff) };
                data.Data = assData;
                outdata.Add(data);
                _context.BinfileGenerator.AddData(srcLoc, assData);
            }

            return outdata;
        }

        public override IListingData Execute(ISrcLoc srcLoc, string name, params IExpression[] expressions)
        {
            // When no instruction is resolved, the name is tried as a macro.
            var instruction = ResolveInstruction(srcLoc, name, expressions);

            if (instruction == null)
            {
                ISymbol tempSym;
                // find macro.
                if (!Context.ServiceProvider.GetService<ISymbolService>().TryLookupSymbol(Context.ServiceProvider, name, out tempSym) ||
                    !(tempSym is Macro))
                {
                    Context.AddMessage(srcLoc, MessageCode.E00151, new[] { name });
                    return _nulldata;
                }
                var macro = tempSym as Macro;
                // Missing trailing arguments are padded with NullMacroParameterExperssion.Instance
                // until there are ParameterCount expressions; extra arguments pass through
                // untouched. Example: a three-parameter macro called with one argument gets that
                // argument plus two placeholders.
                if (expressions.Length < macro.ParameterCount)
                {
                    var temparams = new List<IExpression>(expressions);
                    while (temparams.Count < macro.ParameterCount)
                    {
                        temparams.Add(NullMacroParameterExperssion.Instance);
                    }
                    expressions = temparams.ToArray();
                }

                // The macro expansion runs through the context as a statement, and null is
                // returned instead of listing data, so callers must accept a null result.
                Context.DoStatement(new TELTENIXExpandMacroStatement(srcLoc, macro, expressions));

                return null;
            }

            // The instruction service is called before encoding, for every resolved instruction,
            // whatever its addressing mode.
            _context.ServiceProvider
                .GetService<INY8LInstructionService>().Execute(srcLoc, instruction, expressions);
            
            TelteNixListingData data;

            if (instruction.AddressingMode == TelteNixAddressingMode.RELATIVE)
            {
                data = ProcessRelativeMnemonic(srcLoc, instruction, expressions);
            }
            else if (instruction.AddressingMode == TelteNixAddressingMode.ACCUMULATOR)
            {
                data = ProcessAccMnemonic(instruction);
            }
            else
            {
                data = ProcessAbsoluteMnemonic(srcLoc, instruction, expressions);
            }

            // Only the opcode bytes reach the binary generator here; any relocation was already
            // recorded while encoding.
            _context.BinfileGenerator.AddOpcode(srcLoc, data.Data);
            return data;
        }

        /// <summary>
        /// The relocation is recorded even when building the ELF expression failed; the failure
        /// only adds E11031 at the statement's location.
        /// </summary>
        private void AddReloc(ISrcLoc srcLoc, IElfExpr expr, IRelocInfo relinfo)
        {
            _context.BinfileGenerator.AddReloc(expr.Expr, relinfo);
            if (!expr.Success)
            {
                _context.AddMessage(srcLoc, MessageCode.E11031);
            }
        }

        private TelteNixListingData GetRelativeCode(ISrcLoc srcLoc, int current, int target, ITelteNixInstruction instruction)
        {
            // The offset is measured from the end of the instruction: current 0x100, target 0x110
            // and length 2 give 0x0E, and a target behind the instruction gives a negative gap.
            var gap = target - current - instruction.InstructionLength;
            _ec.Location = srcLoc;
            // Range checking is left to the instruction; hasSymbol is false because the target
            // here is a known number.
            instruction.Validate(_ec, srcLoc, new[] { gap }, false);
            var data = new TelteNixListingData {Data = instruction.CombineOpCode(gap)};
            return data;
        }

        private TelteNixListingData GetRelativeRelocCode(ISrcLoc srcLoc, IElfExpr expr,
            ITelteNixInstruction instruction)
        {
            // The opcode is encoded with a zero offset, and the same relocation info object passed
            // to AddReloc is returned with the listing data.
            var relocInfo = instruction.GetRelocInfo(0);

            AddReloc(srcLoc, expr, relocInfo);
            return new TelteNixListingData(instruction.CombineOpCode(0), relocInfo);
        }

        private TelteNixListingData ProcessAbsoluteMnemonic(ISrcLoc srcLoc, ITelteNixInstruction instruction,
            IExpression[] expressions)
        {
            // An instruction with no operands is encoded from its opcode alone.
            if (expressions.Length == 0)
            {
                return new TelteNixListingData {Data = instruction.CombineOpCode()};
            }

            var expr = expressions[0].EvalAsNumber(_context);
            if (!expr.EvalOk)
            {
                Context.AddMessage(expressions[0].Location, expr.Message.Code, expr.Message.Args);
                // On failure the opcode is still produced with a zero operand, so the caller still
                // emits an opcode for this line.
                return new TelteNixListingData(instruction.CombineOpCode(0));
            }


            var hasSymbol = false;

            if (expr.EvalSymbol != null)
            {
                // A macro cannot stand as a value: E11242 is reported and the opcode is emitted
                // with a zero operand.
                if (expr.EvalSymbol is Macro)
                {
                    Context.AddMessage(expressions[0].Location, MessageCode.E11242);
                    return new TelteNixListingData(instruction.CombineOpCode(0));
                }

                // Symbol operands skip Validate: the operand is encoded as 0 and covered by the
                // relocation recorded here.
                var relInfo = instruction.GetRelocInfo(0);
                var exprImpl = expressions[0].GetElfExpr(_context);
                AddReloc(srcLoc, exprImpl, relInfo);
                hasSymbol = true;
                return new TelteNixListingData(instruction.CombineOpCode(0), relInfo);
            }

            int data;
            // A float operand is truncated toward zero by the cast, so 3.9 encodes as 3 and -3.9
            // as -3.
            if (expr.ResultAsNumber.IsFloat)
            {
                data = (int)expr.ResultAsNumber.Float;
            }
            else
            {
                data = expr.ResultAsNumber.Number;
            }

            _ec.Location = srcLoc;
            // Validate reports range problems through _ec, whose Location was just set; encoding
            // then goes ahead with the same value.
            instruction.Validate(_ec, srcLoc, new[] { data }, hasSymbol);
            return new TelteNixListingData(instruction.CombineOpCode(data));
        }

        private TelteNixListingData ProcessAccMnemonic(ITelteNixInstruction instruction)
        {
            return new TelteNixListingData(instruction.CombineOpCode());
        }

        private TelteNixListingData ProcessRelativeMnemonic(ISrcLoc srcLoc, ITelteNixInstruction instruction,
            IExpression[] expressions)
        {
            // expressions[0] is read without a length check, so a relative instruction needs at
            // least one operand.
            var result = expressions[0].EvalAsNumber(_context);
            if (!result.EvalOk)
            {
                Context.AddMessage(expressions[0].Location, result.Message.Code, result.Message.Args);
                return new TelteNixListingData(instruction.CombineOpCode(0));
            }

            int target;
            // For a label in another section the offset is not computed here; W20001 is reported
            // and a relocation carries the target.
            if (EvalResultUtil.LabelInOtherSection(result, Context))
            {
                Context.AddMessage(srcLoc, MessageCode.W20001);
                var expr = expressions[0].GetElfExpr(_context);
                return GetRelativeRelocCode(srcLoc, expr, instruction);
            }

            if (result.ResultAsNumber.IsFloat)
            {
                target = (int)result.ResultAsNumber.Float;
            }
            else
            {
                target = result.ResultAsNumber.Number;
            }
            
            // The PC is read before Execute hands this instruction's bytes to AddOpcode.
            return GetRelativeCode(srcLoc, _context.GetCurrentPc().RomAddress, target, instruction);
        }

        #region Nested Members

        /// <summary>
        /// Relocation description for a single absolute 8-bit data byte at offset 0.
        /// </summary>
        private class ByteRelocInfo : IRelocInfo
        {
            public ByteRelocInfo()
            {
                Offset = 0;
                Width = 8;
                InstBusWidth = 8;
                InstWordLength = 1;
                RelType = RelocType.Absolute;
                TextOffset = 0;
            }

            public int InstBusWidth { get; private set; }
            public int InstWordLength { get; private set; }
            public int Offset { get; private set; }
            public RelocType RelType { get; private set; }
            public int TextOffset { get; private set; }
            public int Width { get; private set; }
        }
        
        /// <summary>
        /// Forwards messages to the context; the overload without a location uses the Location
        /// field, which holds whatever was set last.
        /// </summary>
        private class DefaultLocationErrorCollect : IErrorCollect
        {
            public ISrcLoc Location;
            private readonly IErrorCollect target;

            public DefaultLocationErrorCollect(IErrorCollect target)
            {
                this.target = target;
            }

            public void AddMessage(MessageCode errorId, params String[] args)
            {
                target.AddMessage(Location, errorId, args);
            }

            public void AddMessage(ISrcLoc srcLoc, MessageCode errorId, params String[] args)
            {
                target.AddMessage(srcLoc, errorId, args);
            }
        }

        /// <summary>
        /// Relocation description for an absolute 16-bit, two-byte data value at offset 0; AddWords
        /// and AddDWords both use it.
        /// </summary>
        private class WordRelocInfo : IRelocInfo
        {
            public WordRelocInfo()
            {
                Offset = 0;
                Width = 16;
                InstBusWidth = 8;
                InstWordLength = 2;
                RelType = RelocType.Absolute;
                TextOffset = 0;
            }

            public int InstBusWidth { get; private set; }
            public int InstWordLength { get; private set; }
            public int Offset { get; private set; }
            public RelocType RelType { get; private set; }
            public int TextOffset { get; private set; }
            public int Width { get; private set; }
        }

        #endregion
    }
}
