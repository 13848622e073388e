/*
 * Emits the sentence-related constants with fixed values. Sentence, FG_PlayStc, BG1_PlayStc,
 * BG2_PlayStc and QC_WaitSNUsed are always Disable, and STC_Count is always 0. The services
 * fetched from the provider do not change any of these values.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors {
    /// <summary>
    /// Provides definitions of Sentence.
    /// </summary>
    class SentenceCollector: INyasmDefinitionProvider, INyasmContentProvider {
        public IEnumerable<INyasmDefinition> Definitions {
            get { return defs; }
        }

        /// <summary>
        /// Collect hands all the work to collectDefines, and each call appends another six
        /// definitions to defs.
        /// </summary>
        public void Collect(IServiceProvider provider) {
            this.collectDefines(provider);
        }

        private void collectDefines(IServiceProvider provider) {
            IProgramConfigService config = provider.GetService<IProgramConfigService>();
            ISentenceService svc = provider.GetService<ISentenceService>();
            // stc_count is never changed after this line, so STC_Count is always emitted as 0.
            int stc_count = 0;
            defs.Add(
                new NyasmDefinition() {
                    Name = "Sentence",
                    Value = FirmwareApi.Disable
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "STC_Count",
                    Value = CodegenHelper.AsExpression(stc_count)
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "FG_PlayStc",
                    Value = FirmwareApi.Disable
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "BG1_PlayStc",
                    Value = FirmwareApi.Disable
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "BG2_PlayStc",
                    Value = FirmwareApi.Disable
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "QC_WaitSNUsed",
                    Value = FirmwareApi.Disable
                }
            );
        }

        /// <summary>
        /// Backs Definitions and stays empty until Collect runs.
        /// </summary>
        List<INyasmDefinition> defs = new List<INyasmDefinition>();
    }
}
