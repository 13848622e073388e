/*
 * Shared base for the NY45 instruction processors. It turns assembler statements (instructions,
 * banksel, nibble and reserve directives) into bytes passed to the context's BinfileGenerator, and
 * it returns listing data that describes those bytes. The constructor loads the chip profile from
 * the configured mask ROM, if one exists, and SetIcBody then installs the RISC instruction set
 * that instruction lookups consult. Execute first tries the name as a symbol, expanding macros and
 * reporting other symbols, and only hands it to the subclass's ExcuteInstruction when no symbol
 * matches. Subclasses supply the per-pass AddBytes, AddWords and ExcuteInstruction.
 */
using Quaneno.Assembly.Asm;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.Asm.Internals;
using Quaneno.Assembly.Asm.Listings;
using Quaneno.Assembly.Asm.NY45.Exceptions;
using Quaneno.Assembly.Asm.NY45.Statements;
using Quaneno.Assembly.Asm.Service;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Chips;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Assembly.Asm.NY45.Instructions {
    internal abstract class AbstractNy45InstructionProcessor : INY45InstructionProcessor {
        private readonly IAssemblingContext _context;
        /// <summary>
        /// Set by the constructor or by SetIcBody; it stays null when no mask ROM is configured and
        /// SetIcBody has not run.
        /// </summary>
        protected IcProfile IcProfile;
        /// <summary>
        /// Null when the profile's instruction set is not a RiscInstructionSet; IsInstruction and
        /// the protected GetInstruction both check for that.
        /// </summary>
        protected RiscInstructionSet ISA;
        /// <summary>
        /// Built on the first AddBanksel from the IcProfile current at that moment, then reused for
        /// every later banksel.
        /// </summary>
        private BankselRelocInfo _bankselReloc;

        protected AbstractNy45InstructionProcessor(IAssemblingContext context) {
            _context = context;
            var mr = context.Config.GetMaskRom();
            if (mr != null) {
                IcProfile = MicronChipManager.GetChip(mr.Id);
                // No source statement triggers this call, so an E11207 raised here carries the
                // null location.
                SetIcBody(NullSrcLoc.Instance, IcProfile);
            }
        }

        /// <summary>
        /// Registers a banksel relocation carrying the expression's ELF form and emits one or two
        /// zero placeholder words, per InstWordLength, for the relocation to fill. The listing gets
        /// zeros of the same length plus the relocation mask, so its digits print as 'r'.
        /// </summary>
        public IListingData AddBanksel(ISrcLoc srcLoc, IExpression expression) {
            var listingData = new Ny45ListingData();
            // The numeric result is not used; the value reaches the binary only through the
            // relocation added below.
            expression.EvalAsNumber(_context);
            if (_bankselReloc == null) {
                _bankselReloc = new BankselRelocInfo(IcProfile);
            }
            var exep = expression.GetElfExpr(_context);
            // The relocation is registered before the success check, so a failed ELF conversion is
            // reported as E11031 but still leaves a relocation entry.
            _context.BinfileGenerator.AddReloc(exep.Expr, _bankselReloc);
            if (!exep.Success) {
                _context.AddMessage(srcLoc, MessageCode.E11031);
            }
            listingData.AddReloc(_bankselReloc);
            // One two-byte zero word, reused for both placeholder opcodes.
            byte[] fake = new byte[2];
            if (_bankselReloc.InstWordLength >= 1) {
                _context.BinfileGenerator.AddOpcode(srcLoc, fake);
            }
            if (_bankselReloc.InstWordLength >= 2) {
                _context.BinfileGenerator.AddOpcode(srcLoc, fake);
            }
            _context.BinfileGenerator.AddSymbolBanksel();
            // Sized to the placeholder words just emitted: one word gives 2 bytes, two words give
            // 4.
            listingData.Data = new byte[_bankselReloc.InstWordLength * 2];
            return listingData;
        }

        public abstract IListingData AddBytes(ISrcLoc srcLoc, params IExpression[] expressions);

        /// <summary>
        /// Each successfully evaluated expression contributes its low 4 bits as one nibble. Values
        /// above 0xF are truncated and reported as E00167. Failed evaluations are reported and
        /// skipped, so they add no nibble.
        /// </summary>
        public IListingData AddNibble(ISrcLoc srcLoc, IList<IExpression> expressions) {
            var nibblelist = new List<byte>();
            foreach (var expr in expressions) {
                var result = expr.EvalAsNumber(_context);
                if (!result.EvalOk) {
                    _context.AddMessage(srcLoc, result.Message.Code, result.Message.Args);
                    continue;
                }
                var val = result.ResultAsNumber.Number;
                nibblelist.Add((byte)(val & 0xF));
                if (val > 0xF) {
                    _context.AddMessage(srcLoc, MessageCode.E00167, $"0x{val:X}");
                }
            }
            // Pads with zero nibbles to a multiple of four so every group fills one 16-bit word.
            while (nibblelist.Count % 4 != 0) {
                nibblelist.Add(0);
            }
            var datac = new List<byte>();
            // A group n0,n1,n2,n3 becomes the word n0n1n2n3 stored low byte first. For example,
            // nibbles 1,2,3,4 give bytes 0x34, 0x12, i.e. word 0x1234.
            for (var j = 0; j < nibblelist.Count; j += 4) {
                datac.Add((byte)((nibblelist[j + 2] << 4) | nibblelist[j + 3]));
                datac.Add((byte)((nibblelist[j] << 4) | nibblelist[j + 1]));
            }
            _context.BinfileGenerator.AddData(srcLoc, datac.ToArray());
            return new Ny45ListingData(datac.ToArray());
        }

        public abstract IListingData AddWords(ISrcLoc srcLoc, params IExpression[] expressions);

        /// <summary>
        /// Reserves length words, each holding the low 16 bits of fillValue, low byte first. For
        /// example, length 2 with fill 0x1234 writes 34 12 34 12. No listing data is returned.
        /// </summary>
        public void AddRes(ISrcLoc srcLoc, int length, int fillValue) {
            var data = new byte[length * 2];
            for (var i = 0; i < data.Length; i += 2) {
                data[i] = (byte)fillValue;
                data[i + 1] = (byte)(fillValue >> 8);
            }
            _context.BinfileGenerator.AddData(srcLoc, data);
        }

        /// <summary>
        /// Returns null when the name resolved to a symbol, because the expansion or report has
        /// already produced the output.
        /// </summary>
        public IListingData Execute(ISrcLoc srcLoc, string instName, params IExpression[] expressions) {
            if (TryExpandSymbol(srcLoc, instName, expressions)) {
                return null;
            }
            return ExcuteInstruction(srcLoc, instName, expressions);
        }

        protected abstract IListingData ExcuteInstruction(ISrcLoc srcLoc, string instName, IExpression[] expressions);

        public bool IsInstruction(string name) {
            if (ISA == null) {
                return false;
            }
            if (ISA.TryGet(name, out _)) {
                return true;
            }
            return false;
        }

        public void ResetPc() {
        }

        /// <summary>
        /// Also stores the chip body in the shared config. If the instruction set is not RISC, ISA
        /// becomes null, and later instruction lookups cancel the assembly with E11203.
        /// </summary>
        public void SetIcBody(ISrcLoc srcLoc, IcProfile icProfile) {
            IcProfile = icProfile;
            _context.Config.IcBody = icProfile.Body;
            ISA = icProfile.InstructionSet as RiscInstructionSet;
            if (ISA == null) {
                _context.AddMessage(srcLoc, MessageCode.E11207);
            }
        }

        /// <summary>
        /// Runs the expansion as a statement. A ControlFlowException from inside it is reported at
        /// its own location, and the context state is popped back to the macro-expansion level.
        /// </summary>
        protected virtual void ExpandMacro(ISrcLoc srcLoc, Macro macro, IExpression[] expressions) {
            try {
                _context.DoStatement(new NY45ExpandMacroStatement(srcLoc, macro, expressions));
            } catch (ControlFlowException e) {
                _context.AddMessage(e.SrcLoc, e.ErrorCode, e.ErrorMsgArgs);
                _context.PopStateToMacroExpansion();
            }
        }

        /// <summary>
        /// A missing instruction set cancels the assembly, reports E11203 and returns null, which
        /// callers turn into NullListingData. An unknown mnemonic throws an AssemblingException
        /// with E11009 instead.
        /// </summary>
        protected virtual IRiscInstruction GetInstruction(ISrcLoc srcLoc, string str) {
            if (ISA == null) {
                _context.InternalCancel();
                _context.AddMessage(srcLoc, MessageCode.E11203);
                return null;
            }
            if (ISA.TryGet(str, out var riscInstruction)) {
                return riscInstruction;
            }
            throw new AssemblingException(MessageCode.E11009, str);
        }

        /// <summary>
        /// Always reports E11009 with the symbol's name; only a DefinitionSymbol also has its
        /// source line written to the listing.
        /// </summary>
        protected void TryListingDefinition(ISrcLoc srcLoc, ISymbol sym) {
            _context.AddMessage(srcLoc, MessageCode.E11009, sym.Name);
            if (!(sym is DefinitionSymbol)) {
                return;
            }
            _context.ListingWriter.Write(srcLoc);
        }

        /// <summary>
        /// A macro expands directly, and a macro parameter expands the macro held in OtherMacro.
        /// Anything else, including a parameter whose OtherMacro is null, ends in
        /// TryListingDefinition.
        /// </summary>
        private void ExpandSymbol(ISrcLoc srcLoc, IExpression[] expressions, ISymbol sym) {
            switch (sym) {
                case Macro macro:
                    ExpandMacro(srcLoc, macro, expressions);
                    return;
                case MacroParameter param:
                    if (param.OtherMacro is var other && other != null) {
                        ExpandMacro(srcLoc, other, expressions);
                        return;
                    }
                    break;
            }
            TryListingDefinition(srcLoc, sym);
        }

        private bool TryExpandSymbol(ISrcLoc srcLoc, string instName, IExpression[] expressions) {
            var symbolService = _context.ServiceProvider.GetService<ISymbolService>();
            // Any successful lookup claims the name, so a symbol takes priority over an
            // instruction mnemonic of the same name.
            if (symbolService.TryLookupSymbol(_context.ServiceProvider, instName, out var symbol)) {
                ExpandSymbol(srcLoc, expressions, symbol);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing, unlike the protected overload.
        /// </summary>
        public Quaneno.Assembly.Chips.IInstruction GetInstruction(string name) {
            if (ISA.TryGet(name, out var instruction)) {
                return instruction;
            }
            return null;
        }

        /// <summary>
        /// Width is twice the ROM bus width, so the field spans two instruction words.
        /// InstWordLength is 1 only when the register XML for the chip body reports Bank 2; it is 2
        /// otherwise, including when no XML loads.
        /// </summary>
        private class BankselRelocInfo : IRelocInfo {

            public BankselRelocInfo(IcProfile ic) {
                Width = ic.MaskRom.RomBusWidth * 2;
                InstBusWidth = ic.MaskRom.RomBusWidth;
                NY8RegisterXmlSource registerXmlSource = new NY8RegisterXmlSource();
                NY8RegisterXmlIc regXml = registerXmlSource.LoadIc(ic.Body);
                if (regXml != null && regXml.Bank == 2) {
                    InstWordLength = 1;
                } else {
                    InstWordLength = 2;
                }
                Offset = 0;
                RelType = RelocType.Banksel;
                TextOffset = 0;
            }

            public int InstBusWidth { get; private set; }

            public int InstWordLength { get; private set; }

            public int Offset { get; private set; }

            public RelocType RelType { get; private set; }

            public int TextOffset { get; private set; }

            public int Width { get; private set; }
        }
    }
}
