/*
 * Emits the NY45 Ri_Rj_LShift_Data command: a plain Reg target receives a plain Reg source shifted
 * left by a constant. The target and source are each looked up by name to get their pages. The
 * constant goes into the command as written. TargetOp, SourceOp1 and SourceOp2 are inherited from
 * the base class.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    ///     逻辑左移动指令集
    ///         Reg -> Reg = Reg LShift Data
    /// </summary>
    internal class AssignRegLeftShiftDataToReg : AbstractBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg;

        /// <summary>
        /// The shift amount is a constant data operand.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Data;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();

            var optSevice = provider.GetService<IOptionService>();
            // Plain Reg operands are looked up by their own name, with no h or l suffix.
            var reg1 = regService.GetRegisterByName(TargetOp.RegisterValue);
            var reg2 = regService.GetRegisterByName(SourceOp1.RegisterValue);

            // Arguments are the target page and name, then the source page and name, then the
            // shift constant.
            var nyCode = new NyasmCommand("Ri_Rj_LShift_Data",
                CodegenHelper.AsPageExpression(reg1.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(reg2.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue));
            return nyCode;
        }
    }
}
