/*
 * Writes a register to a port, choosing among three commands by the spelling of the source
 * register's name. Names that look like an 8-bit register half select Px_XiH or Px_XiL, and
 * everything else selects Px_Ri. Each command takes the port value first, then the register's page
 * and name.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 寄存器赋值给端口
    /// </summary>
    internal class AssignRegToPort : AbstractSingleOperandAssignCommand
    {
        /// <summary>
        /// 期望目标操作数类型：端口
        /// </summary>
        protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.PORT;
        /// <summary>
        /// 期望源操作数类型：寄存器
        /// </summary>
        protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.REGISTER;

        /// <summary>
        /// 生成输出执行命令
        /// </summary>
        /// <param name="provider">服务提供程序</param>
        /// <returns></returns>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();
            // Both tests are case-sensitive here. For example, x0h emits Px_XiH, while x0H and X0h
            // fall through to Px_Ri.
            if (this.SourceOp.RegisterValue.StartsWith("x") && this.SourceOp.RegisterValue.EndsWith("h"))
            {
                var reg = regService.GetRegisterByName(SourceOp.RegisterValue);
                // The port comes before the register, the reverse of the order used when reading a
                // port into a register.
                return new NyasmCommand("Px_XiH", CodegenHelper.AsExpression(TargetOp.PortValue), CodegenHelper.AsPageExpression(reg.Page), CodegenHelper.AsExpression(this.SourceOp.RegisterValue));
            }
            else if (this.SourceOp.RegisterValue.StartsWith("x") && this.SourceOp.RegisterValue.EndsWith("l"))
            {
                var reg = regService.GetRegisterByName(SourceOp.RegisterValue);
                return new NyasmCommand("Px_XiL", CodegenHelper.AsExpression(TargetOp.PortValue), CodegenHelper.AsPageExpression(reg.Page), CodegenHelper.AsExpression(this.SourceOp.RegisterValue));
            }
            else
            {
                // Any name not matched above is treated as a plain register.
                var reg = regService.GetRegisterByName(SourceOp.RegisterValue);
                return new NyasmCommand("Px_Ri", CodegenHelper.AsExpression(TargetOp.PortValue), CodegenHelper.AsPageExpression(reg.Page), CodegenHelper.AsExpression(this.SourceOp.RegisterValue));
            }
        }
    }
}
