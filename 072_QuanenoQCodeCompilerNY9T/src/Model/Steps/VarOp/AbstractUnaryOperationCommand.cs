/*
 * Matches a unary operation expression whose single operand is an NY9T operand of
 * RequiredTargetType, and keeps that operand for code generation. Supports checks the operand, and
 * CreateInstance builds a new object of the concrete type around it. CollectInformation marks
 * config ids for that operand when it is a temp register.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.NY9T.Services;

    using System;

    internal abstract class AbstractUnaryOperationCommand : IOperandCommand
    {
        public NY9TOperand TargetOp { get; set; }

        public abstract NY9TSymbolType RequiredTargetType { get; }

        #region IOperandCommand 成员

        public bool Supports(IExpression ex)
        {
            if (!(ex is IUnaryOperationExpression))
            {
                return false;
            }

            // A non-NY9T operand becomes null here, and the expression is rejected.
            var op = (ex as IUnaryOperationExpression).Op as NY9TOperand;
            if (op == null)
            {
                return false;
            }

            if (op.NY9TType != this.RequiredTargetType)
            {
                return false;
            }

            return true;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            // Needs a public parameterless constructor on the concrete type; a non-unary
            // expression leaves the cast null, and the member access throws.
            var ret = (AbstractUnaryOperationCommand)Activator.CreateInstance(this.GetType());
            ret.TargetOp = (ex as IUnaryOperationExpression).Op as NY9TOperand;
            return ret;
        }

        public abstract INyasmCode Codegen(IServiceProvider provider);

        public virtual void CollectInformation(IServiceProvider provider)
        {
            var configService = provider.GetService<IProgramConfig>();

            // Only TargetOp is scanned, since unary commands hold no source operands.
            foreach (var config in this.TargetOp.GetConfigId())
            {
                configService.Set(config);
            }
        }

        public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        #endregion
    }
}
