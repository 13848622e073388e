/*
 * Emits Ri_Px_SUB_Data for a port minus a number stored into a register. The target register's
 * page is looked up through IRegisterService.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignPortSubDataToReg : AbstractBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get { return NY9TSymbolType.PORT; } }
        public override NY9TSymbolType RequiredSourceOp2Type { get { return NY9TSymbolType.NUMBER; } }
        public override NY9TSymbolType RequiredTargetType { get { return NY9TSymbolType.REGISTER; } }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var _options = provider.GetService<IOptionService>();
            var _registers = provider.GetService<IRegisterService>();

            // Only the target is a register, so this is the only lookup. Its Page goes into the
            // argument list just before its name, followed by the port and then the number.
            var r = _registers.GetRegisterByName(TargetOp.RegisterValue);

            return new NyasmCommand("Ri_Px_SUB_Data",
                CodegenHelper.AsPageExpression(r.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue)
                );
        }
    }
}
