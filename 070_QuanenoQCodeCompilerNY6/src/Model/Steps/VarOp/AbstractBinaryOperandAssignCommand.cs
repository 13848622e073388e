/*
 * Base for commands that compile an assignment whose right side is a binary operation, as in
 * target = a op b. Supports filters candidate expressions by the three required symbol types.
 * CreateInstance copies the three operands out of the expression into a fresh instance of the
 * concrete subclass. CollectInformation then sets config ids for those operands, and the
 * subclass's Codegen turns them into one Nyasm command. Operand order is kept as written, so the
 * left operand of the operation becomes SourceOp1.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp
{
    abstract class AbstractBinaryOperandAssignCommand : IOperandCommand
    {
        public abstract SymbolType RequiredTargetType { get; }
        public abstract SymbolType RequiredSourceOp1Type { get; }
        public abstract SymbolType RequiredSourceOp2Type { get; }
        public abstract INyasmCode Codegen(IServiceProvider provider);

        public Operand TargetOp { get; set; }
        public Operand SourceOp1 { get; set; }
        public Operand SourceOp2 { get; set; }

        public virtual void CollectInformation(IServiceProvider provider)
        {
            var cfgSrv = provider.GetService<Services.IProgramConfigService>();
            // Gathers config ids from the target and both sources, in that order, and sets each
            // one on the program config service; an operand that yields no ids adds nothing.
            foreach (var configId in new[] { TargetOp, SourceOp1, SourceOp2 }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                cfgSrv.Set(configId);
            }
        }

        public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
        {

        }

        public virtual bool Supports(IExpression expr)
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
            if ((lhs as SingleVariableExpression).Op.Type != RequiredTargetType)
            {
                return false;
            }

            var biExp = rhs as IBinaryOperationExpression;
            if (biExp == null)
            {
                return false;
            }

            return biExp.Lhs.Type == RequiredSourceOp1Type && biExp.Rhs.Type == RequiredSourceOp2Type;
        }

        public virtual IOperandCommand CreateInstance(IExpression ex)
        {
            // The instance called on serves only as a template. The expression must be one
            // Supports accepted, or a cast below yields null and reading its members throws.
            var cmd = (AbstractBinaryOperandAssignCommand)Activator.CreateInstance(this.GetType());
            cmd.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;
            cmd.SourceOp1 = ((ex as AssignExpression).Rhs as IBinaryOperationExpression).Lhs;
            cmd.SourceOp2 = ((ex as AssignExpression).Rhs as IBinaryOperationExpression).Rhs;

            return cmd;
        }
    }
}
