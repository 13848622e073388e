/*
 * Turns an assignment into one M_QCI_EXPxAndDat macro call with the FirmwareApi.Var8Bit argument.
 * The assignment stores a binary operation between an I/O expander port and a numeric literal into
 * an 8-bit variable. Supports requires a Var8 target and accepts the port and the number in either
 * order. CreateInstance returns a new instance with the port in Lhs and the number in Rhs.
 * CollectInformation sets each operand's configuration ids, and Codegen emits the call from the
 * target register, the port's two offsets and the literal.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using System;
    using System.Linq;

    internal class AssignExpPortAndDataToReg8 : IOperandCommand
    {
        public Operand Target;
        public Operand Lhs;
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var SvcIoExpandder = provider.GetService<IIoExpanderService>();
            // Converts the port in Lhs into expander and register offsets; these sit between the
            // target register and the literal in the argument list.
            SvcIoExpandder.TryGetCodegenParam(this.Lhs.PortValue, out int expOffset, out int regOffset);
            // The macro name is the same one used by the Var target variant; only the width
            // constant differs.
            var result = new NyasmCommand("M_QCI_EXPxAndDat", FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(Target.RegisterValue),
                CodegenHelper.AsExpression(expOffset),
                CodegenHelper.AsExpression(regOffset),
                CodegenHelper.AsExpression(Rhs.NumberValue));
            return result;
        }
        public void CollectInformation(IServiceProvider provider)
        {
            var svcConfig = provider.GetService<IProgramConfigService>();

            // Ids are gathered from all three operands in the order Target, Lhs, Rhs, and each one
            // is set on the configuration service.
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
            // For `v8 = p & 0x0F`, binOp.Lhs has Type Port, so the fields keep the source order:
            // Lhs is p and Rhs is the number.
            if (binOp.Lhs.Type == SymbolType.Port)
            {
                return new AssignExpPortAndDataToReg8
                {
                    Target = (assign.Lhs as SingleVariableExpression).Op,
                    Lhs = binOp.Lhs,
                    Rhs = binOp.Rhs,
                };
            }
            else
            {
                return new AssignExpPortAndDataToReg8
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
            // A target that is not Var8 is rejected before the operands are examined.
            if (single.Op.Type != SymbolType.Var8)
                return false;

            // Either operand order matches, so `p & 5` and `5 & p` both reach CreateInstance.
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
