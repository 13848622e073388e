/*
 * Emits the Xi_Xj_LShift_Data Nyasm command for an assignment whose target and first source are
 * REGISTER8 operands. The second source is emitted only through its NumberValue. Operand capture
 * comes from AbstractBinaryOperandAssignCommand; this class supplies the three required-type
 * overrides and the code generation.
 */
using System;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignReg8LeftShiftDataToReg8 : AbstractBinaryOperandAssignCommand
    {        
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.REGISTER8;

        /// <summary>
        /// There is no initializer, so this returns default(NY9TSymbolType).
        /// </summary>
        public override NY9TSymbolType RequiredSourceOp2Type { get; }

        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER8;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();

            // Target and first source are each split into h and l register lookups to get their
            // pages, and are emitted under H and L names. For X, the lookups are Xh and Xl and the
            // names are XH and XL.
            Register regTargetH = registerService.GetRegisterByName(TargetOp.RegisterValue + "h");
            Register regTargetL = registerService.GetRegisterByName(TargetOp.RegisterValue + "l");

            Register regSrcH = registerService.GetRegisterByName(SourceOp1.RegisterValue + "h");
            Register regSrcL = registerService.GetRegisterByName(SourceOp1.RegisterValue + "l");

            // Nine arguments: page and name for the target's high and low halves, then the same
            // for the first source, then the number with no page.
            return new NyasmCommand("Xi_Xj_LShift_Data", new INyasmExpression[]{
                CodegenHelper.AsPageExpression(regTargetH.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue +"H"),
                CodegenHelper.AsPageExpression(regTargetL.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue +"L"),
                
                CodegenHelper.AsPageExpression(regSrcH.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue +"H"),
                CodegenHelper.AsPageExpression(regSrcL.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "L"),

                CodegenHelper.AsExpression(SourceOp2.NumberValue)
            });
        }
    }
}
