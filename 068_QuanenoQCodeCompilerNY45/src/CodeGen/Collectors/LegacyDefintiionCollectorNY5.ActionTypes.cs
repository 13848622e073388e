/*
 * Builds NYASM definitions for the NY45 legacy collector: a QIO/wavemark flag taken from the voice
 * files, per-channel action type symbols, an optional action-mark symbol and the matrix key
 * debounce time. Each collector reads only its own inputs and shares no state with the others. The
 * enumerator collectors are lazy, so their definitions are produced only when the caller
 * enumerates them. StepWalker turns a delegate into a model walker that hands each visited step to
 * that delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.Md2FileConverter;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors {
    /// <summary>
    /// Legacy definition collector for NY45.
    /// </summary>
    partial class LegacyDefintiionCollectorNY5 : INyasmDefinitionProvider, INyasmContentProvider {
        /// <summary>
        /// Forwards every VisitStep call to the stored delegate instead of running the base
        /// implementation.
        /// </summary>
        private class StepWalker : QCodeModelWalker {
            private System.Action<IQCodeStep> action;

            public StepWalker(System.Action<IQCodeStep> action) {
                this.action = action;
            }

            public override void VisitStep(IQCodeStep step) {
                action(step);
            }
        }

        private IEnumerable<INyasmDefinition> collectQioWavemark(IVoiceFileService voices) {
            // Any is false on an empty voice file list, so QIO_WAVEMARK is 0 when there are no
            // voice files.
            var hasQioOrWavemark = voices.AllVoiceFile.Any(o => o.SupportQIO || o.SupportWavemark);
            yield return new NyasmDefinition() {
                Name = "QIO_WAVEMARK",
                Value = hasQioOrWavemark ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(0)
            };
        }

        /// <summary>
        /// Emits ACTIONn_TYPE for n from 1 to 8, but only for channels whose flag is positive; a
        /// zero or negative flag produces no definition. For example, actionchannelflag3 = 2 yields
        /// ACTION3_TYPE with value 2.
        /// </summary>
        private IEnumerable<INyasmDefinition> collectActionTypes(QCodeProgramOld _prog) {
            for (int i = 0; i < 8; i++) {
                var name = string.Format("ACTION{0}_TYPE ", i + 1);
                if (i == 0 && _prog.actionchannelflag1 > 0) {
                    yield return new NyasmDefinition() { Name = name, Value = CodegenHelper.AsExpression(_prog.actionchannelflag1) };
                }
                if (i == 1 && _prog.actionchannelflag2 > 0) {
                    yield return new NyasmDefinition() { Name = name, Value = CodegenHelper.AsExpression(_prog.actionchannelflag2) };
                }
                if (i == 2 && _prog.actionchannelflag3 > 0) {
                    yield return new NyasmDefinition() { Name = name, Value = CodegenHelper.AsExpression(_prog.actionchannelflag3) };
                }
                if (i == 3 && _prog.actionchannelflag4 > 0) {
                    yield return new NyasmDefinition() { Name = name, Value = CodegenHelper.AsExpression(_prog.actionchannelflag4) };
                }
                if (i == 4 && _prog.actionchannelflag5 > 0) {
                    yield return new NyasmDefinition() { Name = name, Value = CodegenHelper.AsExpression(_prog.actionchannelflag5) };
                }
                if (i == 5 && _prog.actionchannelflag6 > 0) {
                    yield return new NyasmDefinition() { Name = name, Value = CodegenHelper.AsExpression(_prog.actionchannelflag6) };
                }
                if (i == 6 && _prog.actionchannelflag7 > 0) {
                    yield return new NyasmDefinition() { Name = name, Value = CodegenHelper.AsExpression(_prog.actionchannelflag7) };
                }
                if (i == 7 && _prog.actionchannelflag8 > 0) {
                    yield return new NyasmDefinition() { Name = name, Value = CodegenHelper.AsExpression(_prog.actionchannelflag8) };
                }
            }
        }

        private IEnumerable<INyasmDefinition> collectActionMark(QCodeProgramOld _prog) {
            // The definition has no Value, so it is a bare symbol that appears only when action
            // marks are in use.
            if (_prog.hasUseActionMark) {
                yield return new NyasmDefinition() { Name = "Action_Mark_Function" };
            }
        }

        /// <summary>
        /// Returns the debounce time in milliseconds; for NY4Group chips, or when there are no
        /// matrix pins, options.Debounce is passed through unchanged.
        /// </summary>
        private INyasmDefinition collectMatrixDebounceTime(IOptionService options, INY45IoInfo io) {
            var debounceTime = options.Debounce;
            if (options.ChipGroup != ChipGroup.NY4Group && io.MatrixPins.Any()) {
                // The key scan interval (ms, 0 when unset) is scaled by 1000 to line up with the
                // microsecond scan delay and debounce below.
                var mkeyInt = (int)(options.GetValue(OptionId.ScankeyInterval) ?? 0) * 1000;
                // convert the scan delay to microseconds
                int sdInt = 0;
                // A delay value not listed here leaves sdInt at 0.
                switch ((MatrixScanDelay)options.GetValue(OptionId.MatrixScanDelay)) {
                    case MatrixScanDelay.DELAY_256US:
                        sdInt = 256;
                        break;
                    case MatrixScanDelay.DELAY_512US:
                        sdInt = 512;
                        break;
                    case MatrixScanDelay.DELAY_768US:
                        sdInt = 768;
                        break;
                    case MatrixScanDelay.DELAY_1024US:
                        sdInt = 1024;
                        break;
                    case MatrixScanDelay.DELAY_1536US:
                        sdInt = 1536;
                        break;
                }

                // get debounce  time in microseconds
                var dbTime = options.Debounce * 1000;

                // get the number independent input clusters
                var numIClusters = io.MatrixPins.Select(o => o.Item1).Distinct().Count();

                // The raw minimum is one scan period per input cluster. With 3 clusters, a 1 ms
                // interval (1000) and DELAY_512US this gives 3 * 1512 = 4536.
                var dbRaw = numIClusters * (mkeyInt + sdInt);

                // A configured debounce below the raw minimum is raised to two extra scan periods.
                // In the example, a 4 ms debounce (4000 < 4536) becomes 5 * 1512 = 7560.
                if (dbTime < dbRaw) {
                    dbTime = (numIClusters + 2) * (mkeyInt + sdInt);
                }

                // Rounds up to the next multiple of 4000 µs: 7560 becomes 8000, while exact
                // multiples and 0 stay unchanged.
                dbTime = (dbTime / 4000 + (dbTime % 4000 > 0 ? 1 : 0)) * 4000;

                // Converts back to milliseconds, so 8000 becomes 8.
                debounceTime = dbTime / 1000;
            }

            var def = new NyasmDefinition() {
                Name = "D_MKEY_DbTime",
                Value = CodegenHelper.AsExpression(debounceTime)
            };
            return def;
        }

        private List<INyasmDefinition> defs = new List<INyasmDefinition>();
    }
}
