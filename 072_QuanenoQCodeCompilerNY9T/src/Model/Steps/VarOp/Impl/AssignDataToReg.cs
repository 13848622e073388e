/*
 * Turns the assignment of a numeric constant to a plain register into one Ri_Data command.
 * Validate runs as its own step and reports constants above 15 into the error collection. Codegen
 * looks up the target register's page and emits the page, the register name and the constant.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 常数赋值到寄存器
    /// </summary>
    internal class AssignDataToReg : AbstractSingleOperandAssignCommand
    {
        /// <summary>
        /// 赋值目标：只能是寄存器
        /// </summary>
        protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.REGISTER;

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
            // Only the upper bound is checked: 15 passes and 16 is reported.
            if (this.SourceOp.NumberValue > 15)
            {
                // The error is recorded at the constant's source location and added to the
                // collection rather than thrown, so this method returns normally either way.
                ec.Add(this.SourceOp.Location, QCodeErrorId.NumberIsTooBigRequire15);
            }
        }

        /// <summary>
        /// 代码生成
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();
            // The register service supplies the page. The name itself is emitted exactly as
            // written.
            var reg = regService.GetRegisterByName(TargetOp.RegisterValue);
            return new NyasmCommand("Ri_Data", CodegenHelper.AsPageExpression(reg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(SourceOp.NumberValue));
        }
    }
}
