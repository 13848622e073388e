/*
 * Represents a tempo-data function that is accepted during parsing but always rejected in
 * validation. collectInformation does nothing, and validate adds a
 * NotAnAllowedFunctionAlternativeIs error at the step's location every time it runs.
 */
using System;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionTempoData : StepSystemFunction
    {
        private int value;

        public StepSystemFunctionTempoData(ITextLocation location, int value)
        {
            this.Location = location;
            // The value given to the constructor is stored in this field.
            this.value = value;
        }

        public override void collectInformation(IServiceProvider provier) { }

        public override void validate(IServiceProvider provider) {
            IErrorCollect m_svcError = provider.GetService<IErrorCollect>();
            m_svcError.Add(this.Location, QCodeErrorId.NotAnAllowedFunctionAlternativeIs);
        }
    }
}
