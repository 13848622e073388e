/*
 * Holds a tempo value and its source location, but validation always reports _501 at that
 * location, while information gathering does nothing.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Services;
    using System;

    class StepSystemFunctionTempoData : StepSystemFunction
    {
        private int value;
        

        public StepSystemFunctionTempoData(ITextLocation location, int value)
        {
            this.Location = location;
            this.value = value;
        }

        public override void collectInformation(IServiceProvider provier)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            ec.Add(this.Location, QCodeErrorId._501);            
        }                
    }
}
