/*
 * Emits Xi_Xj_SUB_Data for subtracting a number from a REGISTER8 operand into another REGISTER8,
 * handling each operand as a high and a low register.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    class AssignReg8SubDataToReg8 : AbstractBinaryOperandAssignCommand
    {
        public override NY9TSymbolType RequiredSourceOp1Type { get { return NY9TSymbolType.REGISTER8; } }
        public override NY9TSymbolType RequiredSourceOp2Type { get { return NY9TSymbolType.NUMBER; } }
        public override NY9TSymbolType RequiredTargetType { get { return NY9TSymbolType.REGISTER8; } }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var _options = provider.GetService<IOptionService>();
            var _registers = provider.GetService<IRegisterService>();

            // Each REGISTER8 name becomes two lookups by suffix. For a name v, the halves are
            // found as vh and vl, while the emitted names use uppercase, vH and vL.
            var tHigh = _registers.GetRegisterByName(TargetOp.RegisterValue + "h");
            var tLow = _registers.GetRegisterByName(TargetOp.RegisterValue + "l");

            var sHigh = _registers.GetRegisterByName(SourceOp1.RegisterValue + "h");
            var sLow = _registers.GetRegisterByName(SourceOp1.RegisterValue + "l");

            // The arguments run target high page and name, target low page and name, then the same
            // four for the source, then the number. Each half carries the page from its own
            // lookup.
            return new NyasmCommand("Xi_Xj_SUB_Data",
                CodegenHelper.AsPageExpression(tHigh.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(tLow.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "L"),

                CodegenHelper.AsPageExpression(sHigh.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(sLow.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "L"),

                CodegenHelper.AsExpression(SourceOp2.NumberValue)
                );
        }
    }
}
