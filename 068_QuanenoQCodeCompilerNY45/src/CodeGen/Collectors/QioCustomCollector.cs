/*
 * Emits the program's custom QIO routine as raw assembler lines under the @@QIO_CUSTOM label,
 * ending with a jump to @@QIO_CUSTOM_RET. With no custom block the routine stays empty, yet
 * Routines still returns it as its single element.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class QioCustomCollector : INyasmRoutineProvider
    {
        private NyasmCodeCollection routine = new NyasmCodeCollection();

        public IEnumerable<INyasmCodeCollection> Routines
        {
            get { return new NyasmCodeCollection[] { routine }; }
        }

        public void Collect(IServiceProvider provider)
        {
            var program = provider.GetService<QCodeProgramOld>();

            if (program.QioCustom == null) return;

            routine.AddCode(new NyasmLabel("@@QIO_CUSTOM"));

            foreach (var line in program.QioCustom.Lines)
            {
                // Recording the location before each raw line ties the emitted text back to its
                // source line.
                routine.AddCode(new NyasmRecordLocation(line.Location))
                        .AddCode(new NyasmRawLine(line.OriginalText));
            }

            routine.AddCode(new NyasmCommand(AsmCommandNY45.XJMP,
                                                CodegenHelper.AsExpression("@@QIO_CUSTOM_RET")))
                    .AddCode(NyasmLineSeparator.Instance);
        }
    }
}
