/*
 * Base for commands compiling a plain copy assignment, target = source, where both sides are
 * single variables. Supports checks that shape and the two required types. CreateInstance is left
 * to each subclass, which must fill TargetOp and SourceOp before CollectInformation sets both
 * operands' config ids and Codegen emits the code.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    abstract class AbstractSingleOperandAssignCommand : IOperandCommand
    {
        protected abstract SymbolType RequiredTargetOpType { get; }
        protected abstract SymbolType RequiredSourceOpType { get; }
        public abstract IOperandCommand CreateInstance(IExpression expr);
        public abstract INyasmCode Codegen(IServiceProvider provider);

        public Operand TargetOp { get; set; }
        public Operand SourceOp { get; set; }
        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
            {
                return false;
            }
            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;
            if (!(lhs is SingleVariableExpression))
            {
                return false;
            }
            if ((lhs as SingleVariableExpression).Op.Type != RequiredTargetOpType)
            {
                return false;
            }

            // Any other right side, such as a binary operation, is rejected here and left to the
            // binary assignment commands.
            if (!(rhs is SingleVariableExpression))
            {
                return false;
            }

            return (rhs as SingleVariableExpression).Op.Type == RequiredSourceOpType;
        }

        public virtual void CollectInformation(IServiceProvider provider)
        {
            var cfgSrv = provider.GetService<Services.IProgramConfigService>();

            foreach (var configId in new[] { TargetOp, SourceOp }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                cfgSrv.Set(configId);
            }
        }

        public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
        {

        }
    }
}
