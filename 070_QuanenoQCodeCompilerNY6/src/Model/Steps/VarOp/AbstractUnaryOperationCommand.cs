/*
 * Base for commands compiling a unary operation on a single variable. Supports matches an
 * IUnaryOperationExpression whose operand has RequiredTargetType, and CreateInstance puts that
 * operand into a fresh instance of the concrete subclass. CollectInformation sets the operand's
 * config ids on the program config service, and the subclass's Codegen emits the code.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp
{
    abstract class AbstractUnaryOperationCommand : IOperandCommand
    {
        public abstract SymbolType RequiredTargetType { get; }
        public abstract INyasmCode Codegen(IServiceProvider provider);

        public Operand TargetOp { get; set; }
        public IOperandCommand CreateInstance(IExpression target)
        {
            // The called instance is only a template. The expression must be one Supports
            // accepted, or the cast gives null and reading Op throws.
            var cmd = (AbstractUnaryOperationCommand)Activator.CreateInstance(this.GetType());
            cmd.TargetOp = (target as IUnaryOperationExpression).Op;

            return cmd;
        }

        public virtual void CollectInformation(IServiceProvider provider)
        {
            var cfgSrv = provider.GetService<Services.IProgramConfigService>();

            foreach (var configId in TempRegisterHelper.GetConfigId(TargetOp))
            {
                cfgSrv.Set(configId);
            }
        }

        public bool Supports(IExpression ex)
        {
            if (!(ex is IUnaryOperationExpression))
            {
                return false;
            }

            if ((ex as IUnaryOperationExpression).Op.Type != RequiredTargetType)
            {
                return false;
            }

            return true;
        }

        public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
        {

        }
    }
}
