/*
 * Emits Px_Py_SUB_Data for a port minus a number stored into a port. The overrides give the base
 * class a PORT target, a PORT first source and a NUMBER second source.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignPortSubDataToPort : AbstractBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get { return NY9TSymbolType.PORT; } }
        public override NY9TSymbolType RequiredSourceOp2Type { get { return NY9TSymbolType.NUMBER; } }
        public override NY9TSymbolType RequiredTargetType { get { return NY9TSymbolType.PORT; } }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            // The arguments run target port, source port, then the number, matching the order in
            // the command name.
            return new NyasmCommand("Px_Py_SUB_Data",
                CodegenHelper.AsExpression(TargetOp.PortValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue)
                );
        }
    }
}
