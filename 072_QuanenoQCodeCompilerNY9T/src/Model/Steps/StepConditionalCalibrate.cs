/*
 * Emits the jump for a calibrate condition. codegen builds a collection with one CALIBRATE_E_LABEL
 * command pointing at the true path's label, then codegenFalsePath appends the false branch to
 * that same collection. validate runs the base checks first, then reports an error for any chip
 * series other than 0x9000. The step declares JUDGE and COUNTER as forbidden path types.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepConditionalCalibrate : StepConditionalBase
    {
        public override INyasmCode codegen(IServiceProvider provider)
        {
            INyasmCodeCollection result = new NyasmCodeCollection()
                .AddCode(new NyasmCommand("CALIBRATE_E_LABEL", TruePathLabel(provider, TruePath.Text)));

            //False Path
            codegenFalsePath(result, provider);

            return result;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            IOptionService options = provider.GetService<IOptionService>();
            if ((int)options.ChipSeries != 0x9000)
            {
                ec.Add(this.Location, QCodeErrorId.SERIES_CALIBRATE);
            }
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.JUDGE, PathType.COUNTER }; }
        }
    }
}
