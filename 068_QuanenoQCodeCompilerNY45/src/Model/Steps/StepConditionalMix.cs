/*
 * Models a conditional mix step whose comparison type picks the body label, equal or not equal,
 * and whose integer value is the body's operand; the false path follows in every case. Validation
 * adds an unsupported-instruction error when the body family in the options is BarLow2.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// @(n)e_mix
    /// </summary>
    class StepConditionalMix : StepConditionalBase, IUsageRestrictedStep
    {
        private ConditionalOpType opType;
        public ConditionalOpType OpType { get => opType; set => opType = value; }

        private int value;
        public int Value { get => this.value; set => this.value = value; }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection code = new NyasmCodeCollection();

            // Only E and NE emit a body; any other OpType leaves the collection holding just the
            // false path. For example, NE with Value 5 emits MixCtrl_NE_LABEL with operand 5.
            switch (opType)
            {
                case ConditionalOpType.E:
                    code.AddCode(codegenBody(provider, "MixCtrl_E_LABEL", false, CodegenHelper.AsExpression(value)));
                    break;
                case ConditionalOpType.NE:
                    code.AddCode(codegenBody(provider, "MixCtrl_NE_LABEL", false, CodegenHelper.AsExpression(value)));
                    break;
            }
            return code.AddCode(codegenFalsePath(provider));
        }
        protected override IEnumerable<PathType> ForbiddenPaths => new[] { PathType.Action, PathType.Picture };
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            if (provider.GetService<IOptionService>().Body.Family == ChipFamily.BarLow2)
                ec.Add(Location, QCodeErrorId.ParamInstructionUnsupported);
        }
    }
}
