/*
 * Wraps the user's custom Qio assembly program in one Nyasm routine. The routine opens with the
 * L_QCP_QioCustom label and a begin-group marker. Each source line then follows as a location
 * record and its raw text. It closes with a JMP to L_USR_QioExit, an end-group marker and a line
 * separator.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors {
    class QioCustomCollector: INyasmRoutineProvider, INyasmContentProvider {

        /// <summary>
        /// Returns a one-element array even when Collect added nothing, so the routine list can
        /// hold an empty collection.
        /// </summary>
        public IEnumerable<INyasmCodeCollection> Routines {
            get { return new NyasmCodeCollection[] { codes }; }
        }

        public void Collect(IServiceProvider provider) {
            IQioCustomService service = provider.GetService<IQioCustomService>();
            // Without a custom program no code is added at all, not even the label or the exit
            // jump.
            if(!service.Exists) {
                return;
            }
            QCodeAsm program = service.Content;
            codes.AddCode(
                new NyasmLabel("L_QCP_QioCustom"),
                NyasmBeginGroupCode.Instance
            );
            foreach (var line in program.Lines) {
                codes.AddCode(
                    new NyasmRecordLocation(line.Location),
                    new NyasmRawLine(line.OriginalText)
                );
            }
            codes.AddCode(
                new NyasmCommand(AsmCommand.JMP, CodegenHelper.AsExpression("L_USR_QioExit")),
                NyasmEndGroupCode.Instance,
                NyasmLineSeparator.Instance
            );
        }

        NyasmCodeCollection codes = new NyasmCodeCollection();
    }
}
