/*
 * Second-pass processor for absolute-mode NY45 code that writes the final bytes. It evaluates
 * every operand and reports failures, truncates floats to integers, range-checks data values, and
 * validates instruction operands before encoding. Validation covers the service-level checks,
 * page-crossing targets against the current PC, and the instruction's own rules. Byte data is
 * packed in pairs with their order swapped, and word data is masked to the ROM bus width. The
 * listing mirrors the emitted bytes, with dw values kept as separate items so long lists wrap
 * across lines.
 */
using Quaneno.Assembly.Asm;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.Asm.Internals;
using Quaneno.Assembly.Asm.Listings;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Chips;
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Instructions {

    internal class Ny45AbsPass2InstructionProcessor : Ny45AbsoluteInstructionProcessor {

        /// <summary>
        /// Adapter for instruction validators that report without a location: such messages receive
        /// whatever Location was last assigned.
        /// </summary>
        private sealed class DefaultLocationErrorCollect : IErrorCollect {
            public ISrcLoc Location;
            private readonly IErrorCollect target;

            public DefaultLocationErrorCollect(IErrorCollect target) {
                this.target = target;
            }
            public void AddMessage(MessageCode errorId, params string[] args) {
                target.AddMessage(Location, errorId, args);
            }

            public void AddMessage(ISrcLoc srcLoc, MessageCode errorId, params string[] args) {
                target.AddMessage(srcLoc, errorId, args);
            }
        }

        private readonly AssemblingContext _context;
        /// <summary>
        /// Its Location is overwritten before each inst.Validate call in ValidateInstruction.
        /// </summary>
        private DefaultLocationErrorCollect _ec;
        private readonly NullListingData _nullData = new NullListingData();

        public Ny45AbsPass2InstructionProcessor(AssemblingContext context) : base(context) {
            _context = context;
            _ec = new DefaultLocationErrorCollect(context);
        }

        /// <summary>
        /// Keeps each value's low byte and reports values above 0xFF as E00166. An odd count gets a
        /// zero pad byte, and each pair is then swapped. For example, 0x12, 0x34, 0x56 becomes 12
        /// 34 56 00, then 34 12 00 56, i.e. words 0x1234 and 0x5600 stored low byte first.
        /// </summary>
        public override IListingData AddBytes(ISrcLoc srcLoc, params IExpression[] expressions) {
            var datal = new List<byte>();
            foreach (var expr in expressions) {
                var result = expr.EvalAsNumber(_context);
                var val = GetInstParam(expr.Location, result);
                datal.Add((byte)val);
                if (val > 0xff) {
                    _context.AddMessage(expr.Location, MessageCode.E00166, $"0x{val:X}");
                }
            }
            if (datal.Count % 2 != 0) {
                datal.Add(0);
            }
            for (var j = 0; j < datal.Count; j += 2) {
                var x = datal[j];
                datal[j] = datal[j + 1];
                datal[j + 1] = x;
            }
            _context.BinfileGenerator.AddData(srcLoc, datal.ToArray());
            return new Ny45ListingData(datal.ToArray());
        }

        /// <summary>
        /// Each value is masked to the bus width and emitted as its own little-endian word. The
        /// result is a Ny45ListingDataArray with one item per word, so the listing can spread long
        /// lists over several lines.
        /// </summary>
        public override IListingData AddWords(ISrcLoc srcLoc, params IExpression[] expressions) {
            var datall = new List<byte>();
            var disList = new Ny45ListingDataArray();
            foreach (var expr in expressions) {
                var d = new Ny45ListingData();
                var result = expr.EvalAsNumber(_context);
                var val = GetInstParam(expr.Location, result);
                val = CheckAndFixDataWordLength(expr.Location, val);
                var data = new byte[] { (byte)val, (byte)(val >> 8) };
                _context.BinfileGenerator.AddData(srcLoc, data);
                datall.AddRange(data);
                d.Data = data;
                disList.Add(d);
            }
            return disList;
        }

        protected override IListingData ExcuteInstruction(ISrcLoc srcLoc, string instName, IExpression[] expressions) {
            var inst = GetInstruction(srcLoc, instName);
            if (inst == null) {
                return _nullData;
            }
            var parCount = expressions.Length;
            var pars = new int[parCount];
            ISymbol symbol = null;
            for (var i = 0; i < parCount; i++) {
                var expr = expressions[i];
                var result = expr.EvalAsNumber(_context);
                pars[i] = GetInstParam(expr.Location, result);
                symbol = result.EvalSymbol;
            }
            // The validate service checks first; ValidateInstruction may then cut page-crossing
            // operands down to their in-page bits before CombineAbsolute encodes them. symbol is
            // the last operand's EvalSymbol.
            _context.ServiceProvider.GetService<AbsoluteInstValidateService>().Validate(srcLoc, inst, pars, expressions);
            ValidateInstruction(srcLoc, inst, pars);
            var opCode = _context.ServiceProvider
                .GetService<IRiscInstructionService>()
                .CombineAbsolute(_context.ServiceProvider, ISA, inst, pars, symbol);
            _context.BinfileGenerator.AddOpcode(srcLoc, opCode);
            return new Ny45ListingData(opCode);
        }

        /// <summary>
        /// Without a chip profile only the low 16 bits are kept. Otherwise, values at or above
        /// 2^RomBusWidth are reported as E11019 and masked. For example, with width 14 the limit is
        /// 0x4000, and 0x4005 becomes 0x0005.
        /// </summary>
        private int CheckAndFixDataWordLength(ISrcLoc srcLoc, int result) {
            if (IcProfile == null) {
                return result & 0xffff;
            }
            var busWidth = 1 << IcProfile.MaskRom.RomBusWidth;
            if (result >= busWidth) {
                _context.AddMessage(srcLoc, MessageCode.E11019, IcProfile.MaskRom.RomBusWidth.ToString());
                result &= busWidth - 1;
            }
            return result;
        }

        /// <summary>
        /// On failure it reports the evaluation message but still returns the result's number, so
        /// encoding continues. Floats are truncated toward zero by the int cast.
        /// </summary>
        private int GetInstParam(ISrcLoc srcLoc, EvalResult result) {
            if (!result.EvalOk) {
                _context.AddMessage(srcLoc, result.Message.Code, result.Message.Args);
                return result.ResultAsNumber.Number;
            }
            if (result.ResultAsNumber.IsFloat) {
                return (int)result.ResultAsNumber.Float;
            }

            return result.ResultAsNumber.Number;
        }

        /// <summary>
        /// For each operand marked cross-page, the operand's Width gives the in-page bits. For
        /// example, with width 11, PC 0x7FE and target 0x812: the page bits 0x800 and 0x000 differ,
        /// so W32802 is reported. The PC's offset 0x7FE is one of the last two in the page, so
        /// W32790 is reported. The operand becomes 0x012.
        /// </summary>
        private void ValidateInstruction(ISrcLoc srcLoc, IRiscInstruction inst, int[] args) {
            for (var i = 0; i < args.Length; i++) {
                if (inst.CheckCrossPage(i)) {
                    var op = inst.GetOperands()[i];
                    var mask = (1 << op.Width) - 1;
                    var maskInv = ~mask;
                    var pc = _context.GetCurrentPc().RomAddress;
                    if ((args[i] & maskInv) != (pc & maskInv)) {
                        _context.AddMessage(srcLoc, MessageCode.W32802, $"0x{args[i]:X}", $"0x{pc:X}");
                    }
                    if (((pc & mask) == (1 << op.Width) - 1) || ((pc & mask) == (1 << op.Width) - 2)) {
                        _context.AddMessage(srcLoc, MessageCode.W32790, $"0x{pc:X}");
                    }
                    args[i] = args[i] & mask;
                }
            }
            // Set before Validate so messages reported without a location point at this statement.
            _ec.Location = srcLoc;
            inst.Validate(_ec, srcLoc, args, false);
        }
    }
}
