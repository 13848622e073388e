/*
 * Compiles the assignment of an immediate value to a whole port. Validation accepts only
 * immediates from 0 to 15, and code generation emits one Px_Data command with the port and the
 * value.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignDataToPort : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.Port;

        protected override SymbolType RequiredSourceOpType => SymbolType.Immediate;

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            ParameterRules.Apply(
                    ParameterRules.Range(
                        ParameterRules.OfType(SymbolType.Immediate),
                        0, 15, ""),
                    SourceOp)
                .PopulateTo(ec);
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Masking with 15 keeps the low four bits, so a value of 18 would be emitted as 2.
            return new NyasmCommand(
                "Px_Data",
                CodegenHelper.AsExpression(TargetOp.PortValue),
                CodegenHelper.AsExpression(SourceOp.NumberValue & 15));
        }
    }
}
