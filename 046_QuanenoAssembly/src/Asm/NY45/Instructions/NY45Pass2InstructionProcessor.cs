/*
 * Emits final opcodes and data for NY45 instructions. Each operand is evaluated to a number, and a
 * symbol operand becomes a relocation with a zero placeholder. The instruction then validates the
 * operands and combines them into an opcode, which goes to the binary file generator, and listing
 * data is returned. Byte and word directives use the same evaluation and relocation helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Assembly.Asm;
using Quaneno.Assembly.Asm.BinFile;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.Asm.Internals;
using Quaneno.Assembly.Asm.Listings;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Chips;
using Quaneno.Assembly.Service;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Instructions
{
    internal class NY45Pass2InstructionProcessor : AbstractNy45InstructionProcessor
    {
        /// <summary>
        /// A shared empty listing, returned for unknown mnemonics, which emit no opcode.
        /// </summary>
        private readonly NullListingData _nullData = new NullListingData();
        private readonly AssemblingContext _context;
        /// <summary>
        /// Created at the first word directive that has a symbol and reused for every later one. It
        /// reads IcProfile only when it is created.
        /// </summary>
        private WordRelocInfo _wordReloc = null;

        public NY45Pass2InstructionProcessor(AssemblingContext context) : base(context)
            => _context = context;

        protected override IListingData ExcuteInstruction(ISrcLoc srcLoc, string instName, IExpression[] expressions)
        {
            IRiscInstruction inst = GetInstruction(srcLoc, instName);
            if (inst == null)
                return _nullData;

            int opCount = expressions.Length;
            int[] operands = new int[opCount];
            var listingData = new Ny45ListingData(null);
            bool hasReloc = false;

            for (int i = 0; i < opCount; i++)
            {
                IExpression expr = expressions[i];
                var result = expr.EvalAsNumber(_context);
                // A symbol operand yields 0 here, and the field is left to the relocation recorded
                // on the next line.
                operands[i] = GetInstParam(expr.Location, result);
                var relocInfo = InsertReloc(expr.Location, expr, result, inst, i);
                listingData.AddReloc(relocInfo);
                // hasReloc tells Validate and the instruction hook that at least one operand
                // carries a relocation.
                if (relocInfo != null)
                    hasReloc = true;
            }

            inst.Validate(_context, srcLoc, operands, hasReloc);
            _context.ServiceProvider.GetService<IRiscInstructionService>().AddInstHook(inst, operands, hasReloc);

            // The span check runs only for a one-operand jmp whose ELF expression was built. A
            // target not allowed from the current section gives a warning, and the opcode is still
            // emitted.
            if (inst.Mnemonic.Equals("jmp", StringComparison.OrdinalIgnoreCase) && expressions.Length == 1)
            {
                var service = _context.ServiceProvider.GetService<ICodeSpanService>();
                var expr = expressions[0].GetElfExpr(_context);
                var sectionIndex = _context.BinfileGenerator.GetSectionIndex();
                if (expr.Success && !service.IsAllowJmp(_context.ServiceProvider, sectionIndex, expr.Expr, WordLength.Word))
                    _context.AddMessage(srcLoc, MessageCode.W32798);
            }

            var code = inst.CombineOpCode(operands);
            _context.BinfileGenerator.AddOpcode(srcLoc, code);
            listingData.Data = code;
            return listingData;

        }

        /// <summary>
        /// Returns null, adding no relocation, when no symbol was involved. A macro symbol is
        /// reported at both its use and its definition and also gets no relocation.
        /// </summary>
        private IRelocInfo InsertReloc(ISrcLoc srcLoc, IExpression expr, EvalResult result, IRiscInstruction inst, int operandIndex)
        {
            if (result.EvalSymbol == null)
                return null;

            if (result.EvalSymbol is Asm.Symbols.Macro)
            {
                var loc = result.EvalSymbol.DefineLocation;
                _context.AddMessage(srcLoc, MessageCode.E11242);
                _context.AddMessage(loc, MessageCode.E11242);
                return null;
            }

            var relocInfo = inst.GetRelocInfo(operandIndex);
            var elfExpr = expr.GetElfExpr(_context);
            AddReloc(srcLoc, relocInfo, elfExpr);
            return relocInfo;
        }

        /// <summary>
        /// On a failed evaluation the message is reported and the number is still returned, so
        /// assembly goes on. A float is reported but its number is used. Any symbol gives 0.
        /// </summary>
        private int GetInstParam(ISrcLoc srcLoc, EvalResult result)
        {
            if (!result.EvalOk)
            {
                _context.AddMessage(srcLoc, result.Message.Code, result.Message.Args);
                return result.ResultAsNumber.Number;
            }

            if (result.ResultAsNumber.IsFloat)
                _context.AddMessage(srcLoc, MessageCode.E11030);

            if (result.EvalSymbol != null)
                return 0;

            return result.ResultAsNumber.Number;
        }

        /// <summary>
        /// The relocation is recorded even when the ELF expression failed, and the failure is then
        /// reported.
        /// </summary>
        private void AddReloc(ISrcLoc srcLoc, IRelocInfo relocInfo, IElfExpr expr)
        {
            _context.BinfileGenerator.AddReloc(expr.Expr, relocInfo);
            if (!expr.Success)
                _context.AddMessage(srcLoc, MessageCode.E11031);
        }

        public override IListingData AddBytes(ISrcLoc srcLoc, params IExpression[] expressions)
        {
            var dataList = new List<byte>();
            foreach (IExpression expr in expressions)
            {
                var result = expr.EvalAsNumber(_context);
                int data = GetInstParam(expr.Location, result);
                dataList.Add((Byte)data);

                // The low byte has already been stored, so 0x1FF is reported and kept as 0xFF.
                // Negative values are not reported, so -1 is stored as 0xFF.
                if (data > Byte.MaxValue)
                    _context.AddMessage(expr.Location, MessageCode.E00166, String.Format("0x{0:X}", data));
            }

            if (dataList.Count % 2 != 0) //8bit的data转换为16bit
                dataList.Add(0);

            // Each pair is swapped, so bytes 1, 2, 3, padded to 1, 2, 3, 0, are stored as 2, 1, 0,
            // 3.
            for (int i = 0; i < dataList.Count; i += 2)
            {
                var temp = dataList[i];
                dataList[i] = dataList[i + 1];
                dataList[i + 1] = temp;
            }

            _context.BinfileGenerator.AddData(srcLoc, dataList.ToArray());
            var listingData = new Ny45ListingData(dataList.ToArray());
            return listingData;
        }

        public override IListingData AddWords(ISrcLoc srcLoc, params IExpression[] expressions)
        {
            var allBytes = new List<byte>();
            var listData = new Ny45ListingDataArray();
            foreach (IExpression expr in expressions)
            {
                var data = new Ny45ListingData(null);
                var result = expr.EvalAsNumber(_context);
                int word = GetInstParam(expr.Location, result);
                word = CheckAndFixDataWordLength(expr.Location, word);

                if (result.EvalSymbol != null)
                {
                    if (_wordReloc == null)
                        _wordReloc = new WordRelocInfo(IcProfile);

                    // Relocation errors are reported at the directive's location, not the
                    // expression's.
                    var elfExpr = expr.GetElfExpr(_context);
                    AddReloc(srcLoc, _wordReloc, elfExpr);
                    data.AddReloc(_wordReloc);
                }

                // Each word is written low byte first, so 0x1234 becomes 0x34 then 0x12.
                var bytes = new byte[2];
                bytes[0] = (byte)word;
                bytes[1] = (byte)(word >> 8);
                _context.BinfileGenerator.AddData(srcLoc, bytes);
                allBytes.AddRange(bytes);
                data.Data = bytes;
                listData.Add(data);
            }
            return listData;
        }

        /// <summary>
        /// Without an IC profile the value is cut to 16 bits with no message. Otherwise a value of
        /// 2^RomBusWidth or more is reported and masked, so on a 14-bit bus 0x4005 gives an error
        /// and 0x0005.
        /// </summary>
        private int CheckAndFixDataWordLength(ISrcLoc srcLoc, int result)
        {
            if (IcProfile == null)
                return result & 0xFFFF;

            if (result >= (1 << IcProfile.MaskRom.RomBusWidth))
            {
                _context.AddMessage(srcLoc, MessageCode.E11019, IcProfile.MaskRom.RomBusWidth.ToString());
                result &= ((1 << IcProfile.MaskRom.RomBusWidth) - 1);
            }
            return result;
        }

        /// <summary>
        /// An absolute relocation that fills a whole one-word slot from offset 0. Its width is the
        /// ROM bus width, or 16 bits without a profile.
        /// </summary>
        private class WordRelocInfo : IRelocInfo
        {
            public WordRelocInfo(IcProfile ic)
            {
                Width = ic?.MaskRom.RomBusWidth ?? 16;
                InstBusWidth = ic?.MaskRom.RomBusWidth ?? 16;
                InstWordLength = 1;
                Offset = 0;
                RelType = RelocType.Absolute;
                TextOffset = 0;
            }

            public RelocType RelType { get; private set; }
            public int TextOffset { get; private set; }
            public int Offset { get; private set; }
            public int Width { get; private set; }
            public int InstBusWidth { get; private set; }
            public int InstWordLength { get; private set; }
        }
    }
}
