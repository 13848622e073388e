/*
 * First-pass processor built directly on the NY45 base rather than the absolute-mode one. It
 * encodes instructions with the instruction's own CombineOpCode, from operand values that are
 * neither checked nor validated. For db and dw it emits zero-filled data of the size the values
 * will take.
 */
using Quaneno.Assembly.Asm.Internals;
using Quaneno.Assembly.Asm.Listings;

namespace Quaneno.Assembly.Asm.NY45.Instructions {

    internal class Ny45Pass1InstructionProcessor : AbstractNy45InstructionProcessor {
        private readonly AssemblingContext _context;
        private readonly NullListingData _nullData = new NullListingData();

        public Ny45Pass1InstructionProcessor(AssemblingContext context) : base(context) {
            _context = context;
        }

        /// <summary>
        /// Evaluation failures are neither reported nor checked here; the result's number is used
        /// as is.
        /// </summary>
        protected override IListingData ExcuteInstruction(ISrcLoc srcLoc, string instName, IExpression[] expressions) {
            var inst = GetInstruction(srcLoc, instName);
            if (inst == null) {
                return _nullData;
            }
            var parCount = expressions.Length;
            var pars = new int[parCount];
            for (var i = 0; i < parCount; i++) {
                var result = expressions[i].EvalAsNumber(_context);
                pars[i] = result.ResultAsNumber.Number;
            }
            var opCode = inst.CombineOpCode(pars);
            _context.BinfileGenerator.AddOpcode(srcLoc, opCode);
            return new Ny45ListingData(opCode);
        }


        public override IListingData AddBytes(ISrcLoc srcLoc, params IExpression[] expressions) {
            var len = expressions.Length;
            // Rounds up to whole words: 5 bytes become 6.
            len = ((len + 1) >> 1) << 1;
            _context.BinfileGenerator.AddData(srcLoc, new byte[len]);
            return new Ny45ListingData(new byte[len]);
        }

        public override IListingData AddWords(ISrcLoc srcLoc, params IExpression[] expressions) {
            var len = expressions.Length;
            // Each dw expression reserves one two-byte word.
            len *= 2;
            _context.BinfileGenerator.AddData(srcLoc, new byte[len]);
            return new Ny45ListingData(new byte[len]);
        }

    }
}
