/*
 * Turns an assignment into one M_QCI_EXPyAndDat macro call. Here both the target and one operand
 * are I/O expander ports, and the other operand is a numeric literal. Supports requires the target
 * to be an expander port and accepts the port and the number in either order. CreateInstance
 * returns a new instance with the port in Lhs and the number in Rhs. CollectInformation sets the
 * operands' configuration ids. Codegen makes two offset lookups, first for the target port and
 * then for the source port, and passes those four offsets and the number. Unlike the
 * register-target classes, it passes no FirmwareApi width constant.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using System;
    using System.Linq;

    internal class AssignExpPortAndDataToExpPort : IOperandCommand
    {
        public Operand Target;
        public Operand Lhs;
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var SvcIoExpandder = provider.GetService<IIoExpanderService>();
            // The target port's offsets are looked up first and become the first two macro
            // arguments; the source port's offsets follow.
            SvcIoExpandder.TryGetCodegenParam(Target.PortValue, out int expOffsetT, out int regOffsetT);
            SvcIoExpandder.TryGetCodegenParam(this.Lhs.PortValue, out int expOffset, out int regOffset);
            // Five arguments in total: target expander offset, target register offset, source
            // expander offset, source register offset, then the literal from Rhs.NumberValue.
            var result = new NyasmCommand("M_QCI_EXPyAndDat",
                CodegenHelper.AsExpression(expOffsetT),
                CodegenHelper.AsExpression(regOffsetT),
                CodegenHelper.AsExpression(expOffset),
                CodegenHelper.AsExpression(regOffset),
                CodegenHelper.AsExpression(Rhs.NumberValue));
            return result;
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var svcConfig = provider.GetService<IProgramConfigService>();

            foreach (var configId in new Operand[] { this.Target, this.Lhs, this.Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                svcConfig.Set(configId);
            }
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var assign = target as AssignExpression;
            // single is assigned but not read; Target is taken by casting assign.Lhs again.
            var single = assign.Lhs as SingleVariableExpression;
            var binOp = assign.Rhs as IBinaryOperationExpression;
            // Each branch builds its own instance. For `q = 3 & p`, binOp.Lhs is the number, so
            // Lhs becomes p and Rhs becomes 3.
            if (binOp.Lhs.Type == SymbolType.Port)
            {
                return new AssignExpPortAndDataToExpPort
                {
                    Target = (assign.Lhs as SingleVariableExpression).Op,
                    Lhs = binOp.Lhs,
                    Rhs = binOp.Rhs,
                };
            }
            else
            {
                return new AssignExpPortAndDataToExpPort
                {
                    Target = (assign.Lhs as SingleVariableExpression).Op,
                    Lhs = binOp.Rhs,
                    Rhs = binOp.Lhs,
                };
            }
        }

        public bool Supports(IExpression target)
        {
            var assign = target as AssignExpression;
            if (assign == null)
                return false;
            var single = assign.Lhs as SingleVariableExpression;
            if (single == null)
                return false;
            var binOp = assign.Rhs as IBinaryOperationExpression;
            if (binOp == null)
                return false;
            // Unlike the register variants, the target is tested with IsExpanderPort instead of a
            // SymbolType comparison.
            if (!IoExpanderHelper.IsExpanderPort(single.Op))
                return false;

            // Only a Number is accepted with the port; a variable operand is handled by classes
            // such as AssignExpPortAndReg8ToExpPort.
            if (IoExpanderHelper.IsExpanderPort(binOp.Lhs) && binOp.Rhs.Type == SymbolType.Number)
                return true;
            if (binOp.Lhs.Type == SymbolType.Number && IoExpanderHelper.IsExpanderPort(binOp.Rhs))
                return true;
            return false;
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }
    }
}
