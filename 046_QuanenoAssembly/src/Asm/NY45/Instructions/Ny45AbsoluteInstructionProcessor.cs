/*
 * Absolute-mode base that keeps a top-level macro expansion from straddling a ROM page. It records
 * the PC before and after the expansion. If the two fall on different pages and macro control is
 * on, it rolls the expansion back, pads with NOP words up to the next page boundary and expands
 * again. Nested expansions go straight to the base, because insideMacro marks that an outer
 * expansion is in progress.
 */
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.Asm.Internals;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.NY45.Instructions {

    internal abstract class Ny45AbsoluteInstructionProcessor : AbstractNy45InstructionProcessor {
        private readonly IAssemblingContext context;
        private bool insideMacro;

        protected Ny45AbsoluteInstructionProcessor(IAssemblingContext context) : base(context) {
            this.context = context;
        }

        protected sealed override void ExpandMacro(ISrcLoc srcLoc, Macro macro, IExpression[] expressions) {
            if (insideMacro) {
                base.ExpandMacro(srcLoc, macro, expressions);
                return;
            }

            insideMacro = true;
            var startPc = context.GetCurrentPc().RomAddress;
            context.BeginMacro();

            base.ExpandMacro(srcLoc, macro, expressions);

            var endPc = context.GetCurrentPc().RomAddress;
            var maskRom = context.Config.GetMaskRom();
            // With no mask ROM there is no page size, so the expansion is accepted as it is.
            if (maskRom == null) {
                context.AcceptMacro();
                insideMacro = false;
                return;
            }

            // cutMask clears the in-page bits; page sizes are given per chip family.
            var cutMask = ~(GetPageSize(maskRom.Family) - 1);
            var startPage = startPc & cutMask;
            var endPage = endPc & cutMask;

            if (startPage != endPage && context.Config.MacroCtrl) {
                context.RollBackMacro();
                // The distance to the next page boundary. For a page size of 0x800 and startPc
                // 0x7F0, (0x7F0 + 0x7FF) & ~0x7FF = 0x800, so 0x10 NOP words are added.
                var needPad = (startPc + ~cutMask & cutMask) - startPc;
                AppendNop(srcLoc, needPad);
                // The expansion is repeated starting at the page boundary the padding reached.
                base.ExpandMacro(srcLoc, macro, expressions);
            } else {
                context.AcceptMacro();
            }
            insideMacro = false;
        }

        /// <summary>
        /// The NOP word is all ones across the bus width; width 14 gives 0x3FFF. It is emitted size
        /// times, low byte first.
        /// </summary>
        private void AppendNop(ISrcLoc srcLoc, int size) {
            var maskRom = context.Config.GetMaskRom();
            var nopOp = (1 << maskRom.RomBusWidth) - 1;
            var nop = new byte[] { (byte)nopOp, (byte)(nopOp >> 8) };
            for (var i = 0; i < size; i++) {
                context.BinfileGenerator.AddOpcode(srcLoc, nop);
            }
        }

        private int GetPageSize(ChipFamily family) {
            switch (family) {
                case ChipFamily.QuanenoK:
                case ChipFamily.Eruca:
                case ChipFamily.DA3010_A1:
                case ChipFamily.DA3839_A1:
                case ChipFamily.A3881:
                    return 0x4000;
                case ChipFamily.EP:
                case ChipFamily.Tasty:
                case ChipFamily.TASTYK:
                case ChipFamily.TASTYKM:
                    return 0x10000;
                case ChipFamily.NIRVANA:
                case ChipFamily.A3880:
                    return 0x800;
                // Families not listed use 0x10000.
                default:
                    return 0x10000;
            }
        }
    }
}
