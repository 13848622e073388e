/*
 * Emits Ri_Rj_SUB_Data for a register minus a number stored into a register.
 */
using System;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignRegSubDataToReg : AbstractBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get { return NY9TSymbolType.REGISTER; } }
        public override NY9TSymbolType RequiredSourceOp2Type { get { return NY9TSymbolType.NUMBER; } }
        public override NY9TSymbolType RequiredTargetType { get { return NY9TSymbolType.REGISTER; } }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var _options = provider.GetService<IOptionService>();
            var _registers = provider.GetService<IRegisterService>();

            // Pages are looked up only for the target (r1) and the first source (r2), since the
            // second source is a number. Each page precedes its register's name, and the number
            // comes last.
            var r1 = _registers.GetRegisterByName(TargetOp.RegisterValue);
            var r2 = _registers.GetRegisterByName(SourceOp1.RegisterValue);

            return new NyasmCommand("Ri_Rj_SUB_Data",
                CodegenHelper.AsPageExpression(r1.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(r2.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue)
                );
        }
    }
}
