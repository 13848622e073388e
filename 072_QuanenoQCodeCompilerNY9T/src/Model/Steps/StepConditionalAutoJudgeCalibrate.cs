/*
 * Emits the jump for an auto-judge calibrate condition. codegen writes one
 * AutoJudge_Calibrate_E_LABEL command pointing at the label resolved for TruePath, then
 * codegenFalsePath appends the false branch to the same collection. validate reports an error for
 * any chip series other than 0x9000.
 */
using System;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepConditionalAutoJudgeCalibrate : StepConditionalBase
    {
        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection result = new NyasmCodeCollection();
            result.AddCode(new NyasmCommand("AutoJudge_Calibrate_E_LABEL", TruePathLabel(provider, TruePath.Text)));

            //False Path
            codegenFalsePath(result, provider);

            return result;
        }


        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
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
    }
}
