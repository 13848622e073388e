using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// Pauses the sentence played on a thread.
    /// </summary>
    class StepSystemFunctionPauseS : StepSystemFunction
    {
        public Operand Thread { get; set; }

        /// <summary>
        /// The flag is set whatever the thread, so any PauseS enables the sentence pause.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IProgramConfig>().Set(ConfigId.PAUSES);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            ParameterRules.Apply(ParameterRules.IsThread(), Thread).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand(FirmwareApi.PauseS, new NyasmNumberExpression(Thread.NumberValue, 16, 4));
        }
    }
}
