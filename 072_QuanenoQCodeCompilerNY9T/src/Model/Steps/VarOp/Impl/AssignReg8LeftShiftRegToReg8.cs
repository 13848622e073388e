/*
 * Emits the Xi_Xj_LShift_Rk Nyasm command for an assignment whose target and first source are
 * REGISTER8 operands and whose second source is a plain REGISTER. Operand capture comes from
 * AbstractBinaryOperandAssignCommand. This class supplies the required operand types and the code
 * generation, which splits each REGISTER8 operand into halves but keeps the second source whole.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignReg8LeftShiftRegToReg8 : AbstractBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.REGISTER8;

        /// <summary>
        /// The second source is a whole register rather than a REGISTER8, so Codegen looks it up by
        /// its bare name.
        /// </summary>
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.REGISTER;

        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER8;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();

            // For a REGISTER8 name X, the page lookups use Xh and Xl, while the emitted names are
            // XH and XL.
            Register regTargetH = registerService.GetRegisterByName(TargetOp.RegisterValue + "h");
            Register regTargetL = registerService.GetRegisterByName(TargetOp.RegisterValue + "l");

            Register regSrcH = registerService.GetRegisterByName(SourceOp1.RegisterValue + "h");
            Register regSrcL = registerService.GetRegisterByName(SourceOp1.RegisterValue + "l");

            // This lookup has no suffix, because a REGISTER operand is a single register.
            Register regSrc2 = registerService.GetRegisterByName(SourceOp2.RegisterValue);

            // Ten arguments: target high and low, then first source high and low, then the second
            // source, each as a page followed by a name.
            return new NyasmCommand("Xi_Xj_LShift_Rk", new INyasmExpression[]{
                CodegenHelper.AsPageExpression(regTargetH.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue +"H"),
                CodegenHelper.AsPageExpression(regTargetL.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue +"L"),
                
                CodegenHelper.AsPageExpression(regSrcH.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue +"H"),
                CodegenHelper.AsPageExpression(regSrcL.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "L"),

                CodegenHelper.AsPageExpression(regSrc2.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue)                
            });
        }
    }
}
