/*
 * Turns an assignment into one M_QCI_EXPxAddVar macro call with the FirmwareApi.VarMix argument.
 * The assignment must have an 8-bit variable as target and, on the right, an I/O expander port
 * paired with a plain Var rather than a Var8. Supports accepts the port on either side.
 * CreateInstance normalises the order so the port is in Lhs. CollectInformation sets the
 * configuration ids of all three operands, and Codegen emits the macro from the port offsets and
 * the two register values.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using System;
    using System.Linq;

    internal class AssignExpPortAddRegToReg8 : IOperandCommand
    {
        public Operand Target;
        public Operand Lhs;
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var SvcIoExpandder = provider.GetService<IIoExpanderService>();
            SvcIoExpandder.TryGetCodegenParam(this.Lhs.PortValue, out int expOffset, out int regOffset);
            // This is the only width constant among these Add classes used when the target and
            // operand variable types differ (Var8 target, Var operand).
            var result = new NyasmCommand("M_QCI_EXPxAddVar", FirmwareApi.VarMix,
                CodegenHelper.AsExpression(Target.RegisterValue),
                CodegenHelper.AsExpression(expOffset),
                CodegenHelper.AsExpression(regOffset),
                CodegenHelper.AsExpression(Rhs.RegisterValue));
            return result;
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var svcConfig = provider.GetService<IProgramConfigService>();

            // Target, Lhs and Rhs are each passed to TempRegisterHelper.GetConfigId. Every id
            // returned is set, and an operand may return none.
            foreach (var configId in new Operand[] { this.Target, this.Lhs, this.Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                svcConfig.Set(configId);
            }
        }

        public IOperandCommand CreateInstance(IExpression target)
        {
            var assign = target as AssignExpression;
            var result = new AssignExpPortAddRegToReg8
            {
                Target = (assign.Lhs as SingleVariableExpression).Op
            };
            var binOp = assign.Rhs as IBinaryOperationExpression;
            // For `v8 = w + p`, binOp.Lhs has Type Var, so Lhs becomes p and Rhs becomes w.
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
            // The target must be Var8 while the other operand below must be Var; two Var8 operands
            // are matched by the Reg8ToReg8 variant instead.
            if (single.Op.Type != SymbolType.Var8)
                return false;

            // The second test mirrors this one so that `w + p` is accepted as well as `p + w`.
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
