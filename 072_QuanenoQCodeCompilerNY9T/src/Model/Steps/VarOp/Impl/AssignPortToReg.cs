/*
 * Reads a port into a register, choosing among three commands by the spelling of the target
 * register's name. Names that look like the high or low half of an 8-bit register go to XiH_Px or
 * XiL_Px. All other names go to Ri_Px. Each branch looks up the named register directly and passes
 * its page, its name and the port value.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 端口赋值给寄存器
    /// </summary>
    internal class AssignPortToReg : AbstractSingleOperandAssignCommand
    {
        /// <summary>
        /// 期望目标操作数类型：寄存器
        /// </summary>
        protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.REGISTER;
        /// <summary>
        /// 期望源操作数类型：端口
        /// </summary>
        protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.PORT;

        /// <summary>
        /// 生成输出执行命令
        /// </summary>
        /// <param name="provider">服务提供程序</param>
        /// <returns></returns>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();
            // The prefix test is case-sensitive, but the suffix test lowercases the name first.
            // For example, x0h and x0H both take this branch, while X0H fails this test and also
            // the next one, so it ends up in Ri_Px.
            if(this.TargetOp.RegisterValue.StartsWith("x") && this.TargetOp.RegisterValue.ToLower().EndsWith("h"))
            {
                var reg = regService.GetRegisterByName(TargetOp.RegisterValue);
                return new NyasmCommand("XiH_Px", CodegenHelper.AsPageExpression(reg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(this.SourceOp.PortValue));
            }else if(this.TargetOp.RegisterValue.ToLower().StartsWith("x") && this.TargetOp.RegisterValue.ToLower().EndsWith("l"))
            {
                var reg = regService.GetRegisterByName(TargetOp.RegisterValue);
                
                return new NyasmCommand("XiL_Px", CodegenHelper.AsPageExpression(reg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(this.SourceOp.PortValue));
            }
            else
            {
                // Every name that matched neither branch is treated as a plain register.
                var reg = regService.GetRegisterByName(TargetOp.RegisterValue);
                return new NyasmCommand("Ri_Px", CodegenHelper.AsPageExpression(reg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsExpression(this.SourceOp.PortValue));
            }
        }
    }
}
