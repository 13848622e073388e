/*
 * Captures the reset target from the assembler's hook calls and emits the opcode byte 0xd8, tagged
 * ResetVectorJump, at the label it names. ChangeSegmentHook arms capture on entering the "resb"
 * segment, AddDataWordHook records the first single-symbol data word there and disarms,
 * LabelAddedHook emits into both the listing and the binary when a label of that name is added,
 * and FinishAsmFile warns W20022 at the recorded locations if no match ever happened. Reset clears
 * the captured name and locations but leaves Success as it is.
 */
namespace Quaneno.Assembly.Asm.Service.TELTENIX {
    using System;
    using Quaneno.Assembly.Asm.Expressions;
    using Quaneno.Assembly.Asm.TELTENIX.Instructions;

    internal class TELTENIXResetVectorRelocMod : IResetVectorRelocMod, IAddLabelHook {
        private readonly IAssemblingContext context;

        /// <summary>
        /// Set to true only in LabelAddedHook and never cleared by this class, including by Reset.
        /// </summary>
        public bool Success { get; private set; }

        private bool inResetVectorSection;
        private string ResetLabelName;
        private ISrcLoc ResetVectorLocation;
        private ISrcLoc ResetLabelLocation;

        public TELTENIXResetVectorRelocMod(IAssemblingContext context) {
            this.context = context;
        }

        public void AddDataWordHook(ISrcLoc srcLoc, IExpression[] exprs) {
            if (inResetVectorSection) {
                // Entries with zero or several expressions are skipped and capture stays armed for
                // the next data word.
                if (exprs.Length != 1) return;
                // A non-symbol expression also leaves capture armed.
                if (exprs[0] is SymbolExpression symExpr) {
                    ResetLabelName = symExpr.Name;
                    ResetVectorLocation = srcLoc;
                    inResetVectorSection = false;

                    // The label may not be defined yet at this point; the lookup then fails,
                    // ResetLabelLocation stays null, and FinishAsmFile can only warn at the vector
                    // entry.
                    if (this.context.ServiceProvider.GetService<ISymbolService>().TryLookupSymbol(this.context.ServiceProvider, ResetLabelName, out ISymbol symbol)) {
                        this.ResetLabelLocation = symbol.DefineLocation;
                    }
                }
            }
        }

        public void LabelAddedHook(ISrcLoc srcLoc, String labelName) {
            // Labels added before any vector entry was captured trigger nothing.
            if (ResetLabelName == null) return;
            // Case-insensitive, so a vector naming "start" matches a label "START".
            if (string.Equals(ResetLabelName, labelName, StringComparison.OrdinalIgnoreCase)) {
                Success = true;
                var listData = new TelteNixListingData(new byte[] { 0xd8 });
                var currentPc = context.GetCurrentPc();
                this.context.ListingWriter.Write(currentPc, srcLoc, listData);
                var resetRoutine = 0xd8;
                // The tag is set before AddOpcode so that it applies to this opcode.
                this.context.BinfileGenerator.SetTagForNextInst(Core.NyasmLineNumberTag.ResetVectorJump);
                this.context.BinfileGenerator.AddOpcode(srcLoc, new byte[] { (byte)resetRoutine });
            }
        }
        public void LabelAddingHook(string labelName) { }

        public void Reset() {
            this.inResetVectorSection = false;
            this.ResetLabelName = null;
            this.ResetLabelLocation = null;
            this.ResetVectorLocation = null;
        }

        public void ChangeSegmentHook(String sectionName) {
            // Case-sensitive exact match; switching to any other segment disarms capture.
            inResetVectorSection = sectionName == "resb";
        }

        public void FinishAsmFile() {
            if (!this.Success) {
                if (this.ResetVectorLocation != null) {
                    this.context.AddMessage(this.ResetVectorLocation, MessageCode.W20022);
                }
                if (this.ResetLabelLocation != null) {
                    this.context.AddMessage(this.ResetLabelLocation, MessageCode.W20022);
                }
            }
        }
    }
}
