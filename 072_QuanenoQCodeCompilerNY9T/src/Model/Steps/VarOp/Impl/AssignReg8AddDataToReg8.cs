/*
 * Compiles a REGISTER8 assigned the sum of a REGISTER8 and a number, in either written order, to
 * the Xi_Xj_PLUS_Data Nyasm command. Each register is addressed through its high and low halves.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY9T.Services;

    using System;


    internal class AssignReg8AddDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get; } = NY9TSymbolType.REGISTER8;
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.NUMBER;
        public override NY9TSymbolType RequiredTargetType { get; } = NY9TSymbolType.REGISTER8;

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            IRegisterService registerService = provider.GetService<IRegisterService>();

            // Each half is looked up by the operand's register name plus a lowercase h or l
            // suffix. For example, a target named VAROP_TEMP1 is looked up as VAROP_TEMP1h and
            // VAROP_TEMP1l, and each half brings its own page.
            Register target8H = registerService.GetRegisterByName(this.TargetOp.RegisterValue + "h");
            Register target8L = registerService.GetRegisterByName(this.TargetOp.RegisterValue + "l");
            Register source8H = registerService.GetRegisterByName(this.SourceOp1.RegisterValue + "h");
            Register source8L = registerService.GetRegisterByName(this.SourceOp1.RegisterValue + "l");

            // Arguments are page-and-name pairs for target high, target low, source high and
            // source low, then the number. The emitted names carry uppercase H and L suffixes.
            return new NyasmCommand(
                "Xi_Xj_PLUS_Data",
                new INyasmExpression[] { CodegenHelper.AsPageExpression(target8H.Page), CodegenHelper.AsExpression(this.TargetOp.RegisterValue + "H"), CodegenHelper.AsPageExpression(target8L.Page), CodegenHelper.AsExpression(this.TargetOp.RegisterValue + "L"), CodegenHelper.AsPageExpression(source8H.Page), CodegenHelper.AsExpression(this.SourceOp1.RegisterValue + "H"), CodegenHelper.AsPageExpression(source8L.Page), CodegenHelper.AsExpression(this.SourceOp1.RegisterValue + "L"), CodegenHelper.AsExpression(this.SourceOp2.NumberValue) });
        }
    }
}
