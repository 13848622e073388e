/*
 * Emits Ri_Rj_AND_Data, assigning to a register the AND of a register and a number. The
 * commutative base class supplies the operands, and this class gives the types and builds the
 * command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignRegAndDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.REGISTER;
        public override NY9TSymbolType RequiredSourceOp2Type { get; }
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var reigster = provider.GetService<IRegisterService>();

            // Only the target and SourceOp1 are registers, and they are looked up for their pages;
            // SourceOp2 is passed as a number.
            var r = reigster.GetRegisterByName(this.TargetOp.RegisterValue);
            var x = reigster.GetRegisterByName(this.SourceOp1.RegisterValue);

            // There are five arguments: the target's page and name, SourceOp1's page and name,
            // then the number.
            return new NyasmCommand("Ri_Rj_AND_Data",
                CodegenHelper.AsPageExpression(r.Page),
                CodegenHelper.AsExpression(this.TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(x.Page),
                CodegenHelper.AsExpression(this.SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(this.SourceOp2.NumberValue)
            );
        }
    }
}
