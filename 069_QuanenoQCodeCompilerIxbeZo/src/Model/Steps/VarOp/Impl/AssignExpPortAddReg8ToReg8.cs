/*
 * Turns an assignment into one M_QCI_EXPxAddVar macro call with the FirmwareApi.Var8Bit argument.
 * The assignment must have an 8-bit variable on the left and, on the right, a binary operation
 * between an I/O expander port and another 8-bit variable. Supports checks that shape.
 * CreateInstance builds a new instance and places the port operand in Lhs. CollectInformation
 * reports the configuration ids of the operands. Codegen converts the port into expander and
 * register offsets and emits the call.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using System;
    using System.Linq;

    internal class AssignExpPortAddReg8ToReg8 : IOperandCommand
    {
        /// <summary>
        /// CreateInstance fills these three fields; Codegen and CollectInformation read them.
        /// </summary>
        public Operand Target;
        public Operand Lhs;
        public Operand Rhs;

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var SvcIoExpandder = provider.GetService<IIoExpanderService>();
            // The port lookup yields two offsets, which become the second and third macro
            // arguments after the target register.
            SvcIoExpandder.TryGetCodegenParam(this.Lhs.PortValue, out int expOffset, out int regOffset);
            var result = new NyasmCommand("M_QCI_EXPxAddVar", FirmwareApi.Var8Bit,
                CodegenHelper.AsExpression(Target.RegisterValue),
                CodegenHelper.AsExpression(expOffset),
                CodegenHelper.AsExpression(regOffset),
                CodegenHelper.AsExpression(Rhs.RegisterValue));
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
            // The casts use `as` and are dereferenced without null checks, so this method relies
            // on Supports having returned true for the same expression; otherwise it throws
            // NullReferenceException.
            var assign = target as AssignExpression;
            var result = new AssignExpPortAddReg8ToReg8
            {
                Target = (assign.Lhs as SingleVariableExpression).Op
            };
            var binOp = assign.Rhs as IBinaryOperationExpression;
            // For source `v = w + p`, binOp.Lhs is the variable w, so the else branch stores p in
            // Lhs and w in Rhs.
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
            // The target type is checked first; the two tests below then accept the port on either
            // side of the operation.
            if (single.Op.Type != SymbolType.Var8)
                return false;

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
