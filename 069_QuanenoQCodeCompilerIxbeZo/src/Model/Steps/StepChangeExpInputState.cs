/*
 * Step that sets the input state of an IO expander. It resolves StateName to a state id and ExpId
 * to a hardware expander id through two services. It then emits one command with both ids, in that
 * order.
 */
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepChangeExpInputState : Step
    {
        /// <summary>
        /// Resolved by name in codegen; this step performs no validation of it.
        /// </summary>
        public string StateName { get; set; }
        public int ExpId { get; set; }
        
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IServiceProvider serviceProvider)
        {
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var expService = provider.GetService<IIoExpanderService>();
            var state = provider.GetService<IIoExpanderInputStateService>().Get(this.StateName);
            // ExpId is not emitted directly; it is first mapped through GetHwExpId, and the mapped
            // value becomes the command's first argument.
            var expId = expService.GetHwExpId(this.ExpId);
            return new NyasmCommand("M_QCI_IoeInputState", expId.AsExpression(), state.Id.AsExpression());
        }
    }
}
