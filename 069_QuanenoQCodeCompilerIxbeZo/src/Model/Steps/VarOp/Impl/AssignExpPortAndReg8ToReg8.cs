/*
 * Turns an assignment into one M_QCI_EXPxAndVar macro call with the FirmwareApi.Var8Bit argument.
 * The assignment stores a binary operation between an I/O expander port and an 8-bit variable into
 * an 8-bit variable. Supports requires a Var8 target and accepts the two operands in either order.
 * CreateInstance returns a new instance with the port in Lhs. CollectInformation sets the
 * configuration ids of the operands. Codegen emits the target register, the port's expander and
 * register offsets, and the operand's register.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using System;
    using System.Linq;

    internal class AssignExpPortAndReg8ToReg8 : IOperandCommand
    {
        public Operand Target;
        public Operand Lhs;
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var SvcIoExpandder = provider.GetService<IIoExpanderService>();
            // Only the source port needs offsets, because the target is addressed by its register
            // value.
            SvcIoExpandder.TryGetCodegenParam(this.Lhs.PortValue, out int expOffset, out int regOffset);
            // Argument order: width constant, target register, expander offset, register offset,
            // Rhs register.
            var result = new NyasmCommand("M_QCI_EXPxAndVar", FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(Target.RegisterValue),
                CodegenHelper.AsExpression(expOffset),
                CodegenHelper.AsExpression(regOffset),
                CodegenHelper.AsExpression(Rhs.RegisterValue));
            return result;
        }
        public void CollectInformation(IServiceProvider provider)
        {
            var svcConfig = provider.GetService<IProgramConfigService>();

            // Target, Lhs and Rhs each go through GetConfigId, and every id returned is set.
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
            var result = new AssignExpPortAndReg8ToReg8
            {
                Target = (assign.Lhs as SingleVariableExpression).Op,
            };
            // This class uses the same IsExpanderPort test as Supports to decide the order. For
            // `v8 = w & p`, binOp.Lhs is not a port, so Lhs becomes p and Rhs becomes w.
            if (IoExpanderHelper.IsExpanderPort(binOp.Lhs))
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
            // Only Var8 targets pass; an expander-port target with the same operands goes to
            // AssignExpPortAndReg8ToExpPort.
            if (single.Op.Type != SymbolType.Var8)
                return false;

            // Both operand orders are accepted, but the non-port operand must be Var8; a plain Var
            // or a Number returns false.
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
