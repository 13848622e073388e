/*
 * Copies one bit of an 8-bit register into a bit of a plain register. The target is looked up once
 * by name, while the source is split into its h and l halves and each half is looked up for its
 * page. A single Ri@n_Xj@n command carries the target page, name and bit index, then both source
 * half pairs and the source bit index.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 8位寄存器位赋值到寄存器位上
    /// </summary>
    internal class AssignReg8BitToRegBit : AbstractSingleOperandAssignCommand
    {
        /// <summary>
        /// 要求目标操作数类型：1位寄存器
        /// </summary>
        protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.REGISTER_BIT;
        /// <summary>
        /// 要求源操作数类型：8位寄存器位数据
        /// </summary>
        protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.REGISTER8_BIT;

        /// <summary>
        /// 代码生成
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // A plain register needs only one page lookup.
            var ttargetreg = regService.GetRegisterByName(TargetOp.RegisterValue);

            // The source is resolved as two halves even though only one of its bits is read.
            var regh = regService.GetRegisterByName(SourceOp.RegisterValue + "h");
            var regl = regService.GetRegisterByName(SourceOp.RegisterValue + "l");


            // The target's three arguments come first, then the source's five, so the command has
            // eight operands.
            return new NyasmCommand("Ri@n_Xj@n", CodegenHelper.AsPageExpression(ttargetreg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),
                CodegenHelper.AsPageExpression(regh.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue + "h"),
                CodegenHelper.AsPageExpression(regl.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue + "l"),
                CodegenHelper.AsExpression(SourceOp.RegisterBitValue));
        }
    }
}
