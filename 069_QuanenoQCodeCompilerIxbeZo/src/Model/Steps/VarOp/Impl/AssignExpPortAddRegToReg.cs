/*
 * Turns an assignment into one M_QCI_EXPxAddVar macro call with the FirmwareApi.Var4Bit argument.
 * The assignment must have a plain Var variable on the left and, on the right, a binary operation
 * pairing an I/O expander port with another Var. The steps run as in the other classes here:
 * Supports filters the expression, and CreateInstance returns a new instance with the port first.
 * CollectInformation then sets each operand's configuration ids, and Codegen resolves the port and
 * emits the call. Only the variable type and the width constant differ from the 8-bit variant.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using System;
    using System.Linq;

    internal class AssignExpPortAddRegToReg : IOperandCommand
    {
        public Operand Target;
        public Operand Lhs;
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var SvcIoExpandder = provider.GetService<IIoExpanderService>();
            // The offsets from the lookup, together with the register values of Target and Rhs,
            // give the four macro arguments in the order target, expander offset, register offset,
            // operand.
            SvcIoExpandder.TryGetCodegenParam(this.Lhs.PortValue, out int expOffset, out int regOffset);
            var result = new NyasmCommand("M_QCI_EXPxAddVar", FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(Target.RegisterValue),
                CodegenHelper.AsExpression(expOffset),
                CodegenHelper.AsExpression(regOffset),
                CodegenHelper.AsExpression(Rhs.RegisterValue));
            return result;
        }
        public void CollectInformation(IServiceProvider provider)
        {
            var svcConfig = provider.GetService<IProgramConfigService>();

            // Each operand can contribute zero or more ids through SelectMany; they are passed to
            // Set in the order Target, Lhs, Rhs.
            foreach (var configId in new Operand[] { this.Target, this.Lhs, this.Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                svcConfig.Set(configId);
            }
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var assign = target as AssignExpression;
            var result = new AssignExpPortAddRegToReg
            {
                Target = (assign.Lhs as SingleVariableExpression).Op
            };
            var binOp = assign.Rhs as IBinaryOperationExpression;
            // The branch depends on Type being Port, not on IoExpanderHelper.IsExpanderPort, which
            // Supports uses. For `w + p` the port moves into Lhs and w into Rhs.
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
            // A Var8 target is rejected here, so 8-bit targets fall to the other classes' Supports
            // checks.
            if (single.Op.Type != SymbolType.Var)
                return false;

            // Both operand orders are accepted; a pair with no Var operand, such as port plus
            // number, returns false.
            if (IoExpanderHelper.IsExpanderPort(binOp.Lhs) && binOp.Rhs.Type == SymbolType.Var)
                return true;
            if (binOp.Lhs.Type == SymbolType.Var && IoExpanderHelper.IsExpanderPort(binOp.Rhs))
                return true;
            return false;
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }
    }
}
