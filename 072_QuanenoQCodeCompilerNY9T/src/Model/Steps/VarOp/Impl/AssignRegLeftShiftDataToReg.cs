/*
 * Emits the Ri_Rj_LShift_Data Nyasm command for an assignment where the target and first source
 * are REGISTER operands. The second source is emitted only through its NumberValue. Operand
 * capture comes from AbstractBinaryOperandAssignCommand, and this class supplies the type
 * requirements and the code generation.
 */
using Quaneno.QCode.Compiler.Model;
using System;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignRegLeftShiftDataToReg : AbstractBinaryOperandAssignCommand
    {      
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.REGISTER;

        /// <summary>
        /// There is no initializer, so this returns default(NY9TSymbolType).
        /// </summary>
        public override NY9TSymbolType RequiredSourceOp2Type { get; }

        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();

            // Registers are looked up by their bare names only to get the page emitted before each
            // name.
            Register regTarget = registerService.GetRegisterByName(TargetOp.RegisterValue);
            Register regSrc = registerService.GetRegisterByName(SourceOp1.RegisterValue);

            // Five arguments: target page and name, source page and name, then the number with no
            // page.
            return new NyasmCommand("Ri_Rj_LShift_Data", new INyasmExpression[]{
                CodegenHelper.AsPageExpression(regTarget.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(regSrc.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue)            
            });
        }
    }
}
