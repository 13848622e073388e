/*
 * Turns an assignment into one M_QCI_EXPyAndVar macro call with the FirmwareApi.Var8Bit argument.
 * The assignment writes to an I/O expander port, and its right side is a binary operation between
 * another expander port and an 8-bit variable. Supports requires an expander-port target and
 * accepts the port and the variable in either order. CreateInstance puts the port in Lhs and the
 * variable in Rhs. CollectInformation sets the configuration ids of all three operands. Codegen
 * makes two offset lookups and emits the macro with the variable's register value last.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using System;
    using System.Linq;

    internal class AssignExpPortAndReg8ToExpPort : IOperandCommand
    {
        public Operand Target;
        public Operand Lhs;
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var SvcIoExpandder = provider.GetService<IIoExpanderService>();
            // The target port is resolved first, and its two offsets lead the argument list after
            // the width constant.
            SvcIoExpandder.TryGetCodegenParam(Target.PortValue, out int expOffsetT, out int regOffsetT);
            SvcIoExpandder.TryGetCodegenParam(this.Lhs.PortValue, out int expOffset, out int regOffset);
            // Arguments after the width constant: target expander offset, target register offset,
            // source expander offset, source register offset, then the register of the Var8
            // operand.
            var result = new NyasmCommand("M_QCI_EXPyAndVar", FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(expOffsetT),
                CodegenHelper.AsExpression(regOffsetT),
                CodegenHelper.AsExpression(expOffset),
                CodegenHelper.AsExpression(regOffset),
                CodegenHelper.AsExpression(Rhs.RegisterValue));
            return result;
        }
        public void CollectInformation(IServiceProvider provider)
        {
            var svcConfig = provider.GetService<IProgramConfigService>();

            // Each operand may contribute zero or more ids; all of them are set, in the order
            // Target, Lhs, Rhs.
            foreach (var configId in new Operand[] { this.Target, this.Lhs, this.Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                svcConfig.Set(configId);
            }
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var assign = target as AssignExpression;
            var single = assign.Lhs as SingleVariableExpression;
            var binOp = assign.Rhs as IBinaryOperationExpression;
            var result = new AssignExpPortAndReg8ToExpPort
            {
                Target = (assign.Lhs as SingleVariableExpression).Op,
            };
            // For `q = w & p`, binOp.Lhs has Type Var8, so Lhs becomes p and Rhs becomes w.
            if (binOp.Lhs.Type == SymbolType.Port)
            {
                result.Lhs = binOp.Lhs;
                result.Rhs = binOp.Rhs;
            }
            else
            {
                result.Lhs = binOp.Rhs;
                result.Rhs = binOp.Lhs;
            }
            return result;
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
            // The target must be an expander port; a variable target with the same operands is
            // matched by AssignExpPortAndReg8ToReg8.
            if (!IoExpanderHelper.IsExpanderPort(single.Op))
                return false;

            // Only a Var8 partner is accepted; a numeric partner is matched by
            // AssignExpPortAndDataToExpPort.
            if (IoExpanderHelper.IsExpanderPort(binOp.Lhs) && binOp.Rhs.Type == SymbolType.Var8)
                return true;
            if (binOp.Lhs.Type == SymbolType.Var8 && IoExpanderHelper.IsExpanderPort(binOp.Rhs))
                return true;
            return false;
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }
    }
}
