/*
 * First-pass processor for absolute-mode NY45 code. It encodes instructions through the RISC
 * instruction service's CombineAbsolute using whatever operand values evaluation currently yields.
 * For byte and word directives it emits zero-filled data of the final size, so addresses advance
 * as they will when real values are written.
 */
using Quaneno.Assembly.Asm.Internals;
using Quaneno.Assembly.Asm.Listings;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Asm.NY45.Instructions {

    internal class Ny45AbsPass1InstructionProcessor : Ny45AbsoluteInstructionProcessor {
        private readonly AssemblingContext _context;
        private readonly NullListingData _nullData = new NullListingData();

        public Ny45AbsPass1InstructionProcessor(AssemblingContext context) : base(context) {
            _context = context;
        }

        /// <summary>
        /// Operand results are used without checking EvalOk, and nothing is reported here. symbol
        /// keeps only the last operand's EvalSymbol.
        /// </summary>
        protected override IListingData ExcuteInstruction(ISrcLoc srcLoc, string instName, IExpression[] expressions) {
            var inst = GetInstruction(srcLoc, instName);
            if (inst == null) {
                return _nullData;
            }
            var parCount = expressions.Length;
            var pars = new int[parCount];
            ISymbol symbol = null;
            for (var i = 0; i < parCount; i++) {
                var result = expressions[i].EvalAsNumber(_context);
                pars[i] = result.ResultAsNumber.Number;
                symbol = result.EvalSymbol;
            }
            var opCode = _context.ServiceProvider
                .GetService<IRiscInstructionService>()
                .CombineAbsolute(_context.ServiceProvider, ISA, inst, pars, symbol);
            _context.BinfileGenerator.AddOpcode(srcLoc, opCode);
            return new Ny45ListingData(opCode);
        }

        public override IListingData AddBytes(ISrcLoc srcLoc, params IExpression[] expressions) {
            var len = expressions.Length;
            // Rounds the byte count up to an even number to fill whole words: 3 expressions give 4
            // bytes, 0 give 0.
            len = ((len + 1) >> 1) << 1;
            _context.BinfileGenerator.AddData(srcLoc, new byte[len]);

            return new Ny45ListingData(new byte[len]);
        }

        public override IListingData AddWords(ISrcLoc srcLoc, params IExpression[] expressions) {
            var len = expressions.Length;
            // Two bytes per expression, matching the one word each gets in the second pass.
            len *= 2;
            _context.BinfileGenerator.AddData(srcLoc, new byte[len]);
            return new Ny45ListingData(new byte[len]);
        }
    }
}
