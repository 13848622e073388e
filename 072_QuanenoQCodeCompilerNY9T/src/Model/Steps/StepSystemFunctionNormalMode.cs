/*
 * Emits Mode_Normal, but validate reports DEPRECATED_FUNCTION for every instance, whatever its
 * context. No configuration is recorded and no path restrictions are declared.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionNormalMode: StepSystemFunction
    {
        public StepSystemFunctionNormalMode()
        {
        }
        
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            ec.Add(Location, QCodeErrorId.DEPRECATED_FUNCTION);
        }

        public override void collectInformation(IServiceProvider provider)
        {
            //Nothing to do
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("Mode_Normal"); 
        }
    }
}
