/*
 * Turns an assignment into one M_QCI_EXPxAndDat macro call with the FirmwareApi.Var4Bit argument.
 * The assignment stores a binary operation between an I/O expander port and a numeric literal into
 * a plain Var variable. Supports checks the target type and accepts the port and the number in
 * either order. CreateInstance returns a new instance with the port in Lhs. CollectInformation
 * sets every configuration id of the three operands. Codegen converts the port into expander and
 * register offsets and passes the literal as the last argument.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using System;
    using System.Linq;

    internal class AssignExpPortAndDataToReg : IOperandCommand
    {
        public Operand Target;
        public Operand Lhs;
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var SvcIoExpandder = provider.GetService<IIoExpanderService>();
            // Only the source port is looked up, because the target here is a register rather than
            // a port.
            SvcIoExpandder.TryGetCodegenParam(this.Lhs.PortValue, out int expOffset, out int regOffset);
            // The arguments are the width constant, target register, expander offset, register
            // offset, and finally the number from Rhs.NumberValue, not a register value.
            var result = new NyasmCommand("M_QCI_EXPxAndDat", FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(Target.RegisterValue),
                CodegenHelper.AsExpression(expOffset),
                CodegenHelper.AsExpression(regOffset),
                CodegenHelper.AsExpression(Rhs.NumberValue));
            return result;
        }
        public void CollectInformation(IServiceProvider provider)
        {
            var svcConfig = provider.GetService<IProgramConfigService>();

            // Rhs is a literal here, but it still goes through GetConfigId like the other
            // operands.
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
            // For `v = 15 & p`, binOp.Lhs has Type Number, so the else branch puts p in Lhs and 15
            // in Rhs, as Codegen expects.
            if (binOp.Lhs.Type == SymbolType.Port)
            {
                return new AssignExpPortAndDataToReg
                {
                    Target = (assign.Lhs as SingleVariableExpression).Op,
                    Lhs = binOp.Lhs,
                    Rhs = binOp.Rhs,
                };
            }
            else
            {
                return new AssignExpPortAndDataToReg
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
            // Only Var targets pass; Var8 targets with the same operands are matched by
            // AssignExpPortAndDataToReg8.
            if (single.Op.Type != SymbolType.Var)
                return false;

            // Both orders of port and number are accepted; two ports, or a port with a variable,
            // return false.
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
