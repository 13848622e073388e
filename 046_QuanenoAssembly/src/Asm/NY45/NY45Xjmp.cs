using System.Collections.Generic;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.NY45.Expressions;

namespace Quaneno.Assembly.Asm.NY45
{
    /// <summary>
    /// Expands a jump whose target may lie in another page. Init runs lazily on the first XJmp
    /// because the mask ROM config is only read then.
    /// </summary>
    class Ny45Xjmp
    {
        int _pagesize;
        /// <summary>
        /// PCs that once needed a long jump keep it on later passes, so the code size at that PC
        /// does not shrink and shift every later address.
        /// </summary>
        readonly HashSet<int> _longJumpPc = new HashSet<int>();
        readonly IAssemblingContext _context;

        // the greatest variable will jump. (greatest margin)
        int _rpt5 = -1;
        // because per bit offset, so probably rpt5 will load bigger value without add offset. if add it margin will no enough.
        int _rpt5_bit_offset;
        // rpt index
        const int Rpt0 = 0;
        /// <summary>
        /// Rpt0 to Rpt4 take one nibble each, so Rpt0..Rpt3 carry address bits 0-15 and Rpt4
        /// carries bits 16-19.
        /// </summary>
        const int Rpt1 = 1;
        const int Rpt2 = 2;
        const int Rpt3 = 3;
        const int Rpt4 = 4;
        /// <summary>
        /// Set after the first Init even when Init bails out on a missing ROM, so the missing-ROM
        /// message is reported only once.
        /// </summary>
        bool _initial;

        //have MVLR instruction to fast set value by rpt mode.
        bool _hasMvlr;

        /// <summary>
        /// The context is kept for evaluating targets and emitting the generated instructions.
        /// </summary>
        public Ny45Xjmp(IAssemblingContext context)
        {
            _context = context;
        }

        void Init(ISrcLoc srcLoc)
        {
            var rom = _context.Config.GetMaskRom();
            // will check page size by mask
            if (rom == null)
            {
                // With no mask ROM the page size stays 0, so FillBoundary and the page comparisons
                // below treat everything as page 0.
                _context.AddMessage(srcLoc, MessageCode.E11203);
                return;
            }
            // An unlisted family leaves _pagesize at 0 and _rpt5 at -1, so no rpt5 nibble is
            // written.
            switch (rom.Family)
            {
                case Core.ChipFamily.F14:
                    // 1 << 14 gives a 16384-word page. The page index is the address with its low
                    // 14 bits cleared.
                    _pagesize = 1 << 14;
                    //pc only 14bit
                    _rpt5 = -1;
                    _hasMvlr = true;
                    break;
                case Core.ChipFamily.F15:
                    _pagesize = 1 << 14;
                    //pc only 14bit. and type A
                    _rpt5 = 7;
                    _hasMvlr = true;
                    break;
                case Core.ChipFamily.F16_B:
                case Core.ChipFamily.F16:
                    _pagesize = 1 << 16;
                    //pc can access 16bit. BUT last 6bit unused.
                    _rpt5 = 7;
                    // Rpt5 takes bits 20 and up shifted left by 2. For example, address 0x300000
                    // gives (3 << 2) & 15 = 12.
                    _rpt5_bit_offset = 2;
                    _hasMvlr = false;
                    break;
                case Core.ChipFamily.F17_A:
                    _pagesize = 1 << 16;
                    //pc only 16bit and have 6bit spare.
                    _rpt5 = 5;
                    _hasMvlr = false;
                    break;
                case Core.ChipFamily.F17_B:
                    _pagesize = 1 << 16;
                    //pc only 16bit and have 6bit spare.
                    _rpt5 = 5;
                    _hasMvlr = true;
                    break;
            }
        }

        public void XJmp(ISrcLoc srcLoc, IExpression expr)
        {
            if (_initial == false)
            {
                // Runs before FillBoundary, which needs _pagesize.
                Init(srcLoc);
                _initial = true;
            }
            //As long as it might be a long jump, make space, because long jumps must not cross the boundaries
            FillBoundary(srcLoc, 2);
            // Read after FillBoundary so that any padding nops are already counted in the PC.
            var currentPc = _context.GetCurrentPc().RomAddress;
            //try get target address
            var result = expr.EvalAsNumber(_context);
            if (result.EvalOk == false)
            {
                _context.AddMessage(srcLoc, result.Message.Code, result.Message.Args);
                // An unresolved target counts as long from then on, so the size stays stable once
                // the target resolves on a later pass.
                _longJumpPc.Add(currentPc);
                //If cannot got target address, just generate long jump
                LongJump(srcLoc, 0);
                return;
            }
            var targetPc = result.ResultAsNumber.Number;
            //calc currently page and target page, by divide page size get page index.
            var currentPageIndex = currentPc & ~(_pagesize - 1);
            var targetPageIndex = targetPc & ~(_pagesize - 1);
            //If it is not in the same bank and a long jump is unavoidable
            if (currentPageIndex != targetPageIndex)
            {
                _longJumpPc.Add(currentPc);
                LongJump(srcLoc, targetPc);
                return;
            }
            //The distance to the target bank may be too long for the first loop
            if (_longJumpPc.Contains(currentPc))
            {
                LongJump(srcLoc, targetPc);
                return;
            }
            //Until now, only a simple jump can be used.
            InstJump(srcLoc, targetPc);
        }

        /// <summary>
        /// Pads with nops to the next page start when size or fewer words remain in the page. For
        /// example, with a 16384-word page, pc 0x3FFF leaves diff 1, so one nop is emitted.
        /// </summary>
        void FillBoundary(ISrcLoc srcLoc, int size)
        {
            var pc = _context.GetCurrentPc().RomAddress;
			// alignment by page
			var diff = _pagesize - (pc & (_pagesize - 1));
            // When diff equals size the code still pads, even though size words would have fit
            // exactly.
            if (diff <= size)	for (int i = 0; i < diff; i++)
				{
					InstNop(srcLoc);
				}
        }

        void LongJump(ISrcLoc srcLoc, int addr)
        {
            // With mvlr each nibble takes one instruction. Without it each nibble is loaded into A
            // and then stored, which takes two.
            if (_hasMvlr)
            {
                InstMvlr(srcLoc, addr & 15, Rpt0);
                InstMvlr(srcLoc, (addr >> 4) & 15, Rpt1);
                InstMvlr(srcLoc, (addr >> 8) & 15, Rpt2);
                InstMvlr(srcLoc, (addr >> 12) & 15, Rpt3);
            }
            else
            {
                InstMvla(srcLoc, addr & 15);
                InstMvam(srcLoc, Rpt0);
                InstMvla(srcLoc, (addr >> 4) & 15);
                InstMvam(srcLoc, Rpt1);
                InstMvla(srcLoc, (addr >> 8) & 15);
                InstMvam(srcLoc, Rpt2);
                InstMvla(srcLoc, (addr >> 12) & 15);
                InstMvam(srcLoc, Rpt3);
            }

            // The nibble for bits 16-19 always goes through A, even on chips that have mvlr.
            InstMvla(srcLoc, (addr >> 16) & 15);
            InstMvam(srcLoc, Rpt4);
            // _rpt5 is the register index here. Families with -1 skip this nibble.
            if (_rpt5 > 0)
            {
                // Shift precedence gives ((addr >> 20) << offset) & 15, so any high bits pushed
                // past the nibble are dropped.
                InstMvla(srcLoc, (addr >> 20) << _rpt5_bit_offset & 15);
                InstMvam(srcLoc, _rpt5);
            }
            // ldpc comes last, once every rpt nibble holds the target.
            InstLdpc(srcLoc);
        }

        /// <summary>
        /// Each helper emits its line through DoStatement, so the PC and listing advance as they do
        /// for source statements.
        /// </summary>
        void InstJump(ISrcLoc srcLoc, int addr)
        {
            var inst = new GeneralStatement(srcLoc, "jmp", new IExpression[] { new NY45NumberExpression(srcLoc, addr) });
            _context.DoStatement(inst);
        }

        void InstMvlr(ISrcLoc srcLoc, int value, int rpt)
        {
            var inst = new GeneralStatement(srcLoc, "mvlr", new IExpression[] { new NY45NumberExpression(srcLoc, value), new NY45NumberExpression(srcLoc, rpt) });
            _context.DoStatement(inst);
        }

        void InstMvla(ISrcLoc srcLoc, int value)
        {
            var inst = new GeneralStatement(srcLoc, "mvla", new IExpression[] { new NY45NumberExpression(srcLoc, value) });
            _context.DoStatement(inst);
        }

        void InstMvam(ISrcLoc srcLoc, int mem)
        {
            var inst = new GeneralStatement(srcLoc, "mvam", new IExpression[] { new NY45NumberExpression(srcLoc, mem) });
            _context.DoStatement(inst);
        }

        void InstLdpc(ISrcLoc srcLoc)
        {
            var inst = new GeneralStatement(srcLoc, "ldpc");
            _context.DoStatement(inst);
        }

        void InstNop(ISrcLoc srcLoc)
        {
            var inst = new GeneralStatement(srcLoc, "nop");
            _context.DoStatement(inst);
        }
    }
}
