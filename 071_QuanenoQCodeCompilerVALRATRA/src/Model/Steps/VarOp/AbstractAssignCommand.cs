/*
 * Base class for variable operations of the form target = source, where both sides are single
 * variables. Supports matches an expression against the operand types a subclass requires.
 * CreateInstance builds a new instance of that subclass holding the two operands.
 * CollectInformation sets the temporary-register config flags the operands need, and subclasses
 * supply the types and Codegen.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp
{
	abstract class AbstractAssignCommand : IOperandCommand
	{
		public abstract SymbolType RequiredTargetType { get; }
		public abstract SymbolType RequiredSourceType { get; }
		public abstract INyasmCode Codegen(IServiceProvider provider);

		public Operand TargetOp
		{
			get;
            set;
		}

		public Operand SourceOp
		{
			get;
            set;
		}

		public virtual void CollectInformation(IServiceProvider provider)
		{
            IProgramConfig config = provider.GetService<IProgramConfig>();
            // Each operand can yield several config ids, and SelectMany flattens them into one
            // sequence.
            var ConfigToSet = new Operand[] { TargetOp, SourceOp }.SelectMany(o => { return TempRegisterHelper.GetConfigId(o); });
            foreach (var item in ConfigToSet)
                config.Set(item);
        }

		public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
		{

		}

		public virtual bool Supports(IExpression expr)
		{
			if(!(expr is AssignExpression)) return false;
			IExpression lhs = (expr as AssignExpression).Lhs;
			IExpression rhs = (expr as AssignExpression).Rhs;
			if(!(lhs is SingleVariableExpression)) return false;
			if((lhs as SingleVariableExpression).Op.Type != RequiredTargetType) return false;
			if(!(rhs is SingleVariableExpression)) return false;
			return (rhs as SingleVariableExpression).Op.Type == RequiredSourceType;
		}

		/// <summary>
		/// The concrete subclass needs a public parameterless constructor, and the casts assume
		/// Supports accepted the expression; otherwise this throws.
		/// </summary>
		public virtual IOperandCommand CreateInstance(IExpression ex)
		{
			AbstractAssignCommand cmd = (AbstractAssignCommand)Activator.CreateInstance(this.GetType()) ;
			cmd.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;
			cmd.SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op;
			return cmd;
		}
	}
}
