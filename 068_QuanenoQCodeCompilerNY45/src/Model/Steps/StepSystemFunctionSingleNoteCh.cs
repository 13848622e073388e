/*
 * Step that stores a Channel but produces no output. Validation always adds EvaError9 at the
 * step's location, and code generation returns null.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionSingleNoteCh
        : StepSystemFunction
    {
        private Channel channel;
        public Channel Channel
        {
            get { return channel; }
            set { channel = value; }
        }

        public override void collectInformation(System.IServiceProvider provider)
        {
            
        }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            ec.Add(this.Location, QCodeErrorId.EvaError9);
        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            // Returns null rather than an empty NyasmCodeCollection, so callers get no code object
            // for this step.
            return null;
        }
    }
}
