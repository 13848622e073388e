/*
 * Sets or clears one bit of a plain register from a constant. Validate reports any constant other
 * than 0 or 1. Codegen looks up the register's page and emits either Ri@n_0 or Ri@n_1, passing the
 * page, the register name and the bit index. The constant is consumed by the choice of command and
 * is not itself an argument.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 常数赋值到寄存器位
    /// </summary>
    internal class AssignDataToRegBit : AbstractSingleOperandAssignCommand
    {
        /// <summary>
        /// 赋值目标：只能是寄存器1位
        /// </summary>
        protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.REGISTER_BIT;

        /// <summary>
        /// 赋值常量：只能是数值
        /// </summary>
        protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.NUMBER;


        /// <summary>
        /// 校验
        /// </summary>
        /// <param name="ec">错误集</param>
        /// <param name="provider">服务提供程序</param>
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Only 0 and 1 pass. A value such as 2 is reported with the error id for the 0-or-1
            // requirement, at the constant's location.
            if (this.SourceOp.NumberValue != 0 && this.SourceOp.NumberValue != 1)
                ec.Add(this.SourceOp.Location, QCodeErrorId.NumberIsTooBigRequire01);
        }

        /// <summary>
        /// 代码生成
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var regService = provider.GetService<IRegisterService>();
            // One lookup is enough here because a plain register has a single page.
            var reg = regService.GetRegisterByName(TargetOp.RegisterValue);
            // A value of 0 emits Ri@n_0. Any other value, including one Validate has already
            // rejected, falls to the else branch and emits Ri@n_1.
            if (this.SourceOp.NumberValue == 0)
                return new NyasmCommand("Ri@n_0", CodegenHelper.AsPageExpression(reg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(TargetOp.RegisterBitValue));
            else
                return new NyasmCommand("Ri@n_1", CodegenHelper.AsPageExpression(reg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(TargetOp.RegisterBitValue));
        }
    }
}
