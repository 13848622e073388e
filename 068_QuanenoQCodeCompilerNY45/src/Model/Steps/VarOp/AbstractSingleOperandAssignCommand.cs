/*
 * Base for commands that match a plain copy assignment t = s, where both sides are single
 * variables of fixed types, and emit one Nyasm command. A prototype instance tests expressions
 * with Supports. CreateInstance builds a new instance of the same concrete subclass holding the
 * target and source operands, which Codegen then uses. Unlike the binary base, CollectInformation
 * does nothing here, and Supports and CreateInstance are not virtual.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp
{
	abstract class AbstractSingleOperandAssignCommand : IOperandCommand, INY45OperandCommand
	{
		protected abstract SymbolType RequiredTargetOpType { get; }
		protected abstract SymbolType RequiredSourceOpType { get; }
		public abstract INyasmCode Codegen(IServiceProvider provider);
		public Operand TargetOp { get; set; }
		public Operand SourceOp { get; set; }
		/// <summary>
		/// Within this class only AppendPrecharge reads this value. CreateInstance leaves it false
		/// on new instances.
		/// </summary>
		public bool ParentIsInterrupt { get; set; }

		public virtual void CollectInformation(IServiceProvider provider)
		{
		}
		public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
		{
		}

		public bool Supports(IExpression expr)
		{
			if (!(expr is AssignExpression)) return false;
			IExpression target = (expr as AssignExpression).Lhs;
			IExpression source = (expr as AssignExpression).Rhs;
			if (!(target is SingleVariableExpression)) return false;
            if ((target as SingleVariableExpression).Op.Type != this.RequiredTargetOpType) return false;
			if (!(source is SingleVariableExpression)) return false;
			// Both sides must be single variables; a binary or any other expression on the right
			// is rejected here.
			return (source as SingleVariableExpression).Op.Type == this.RequiredSourceOpType;
		}

		public IOperandCommand CreateInstance(IExpression ex)
		{
			IExpression target = (ex as AssignExpression).Lhs;
			IExpression source = (ex as AssignExpression).Rhs;
			// Requires a public parameterless constructor on the concrete subclass. The casts
			// assume Supports accepted ex and throw NullReferenceException otherwise.
			AbstractSingleOperandAssignCommand result = (AbstractSingleOperandAssignCommand)Activator.CreateInstance(this.GetType( ));
			result.TargetOp = (target as SingleVariableExpression).Op;
			result.SourceOp = (source as SingleVariableExpression).Op;
			return result;
		}

		protected IEnumerable<INyasmExpression> AppendPrecharge(INyasmExpressionCollection parameters, IServiceProvider provider)
		{
			var optionSvc = provider.GetService<IOptionService>( );
			// Same rule as the binary base: on HC88 the parameters get NoPrecharge appended inside
			// an interrupt and WithPrecharge otherwise. Other families get them unchanged.
			if (optionSvc.ChipFamily == Quaneno.Core.ChipFamily.HC88)
			{
				if (this.ParentIsInterrupt)
				{
					return parameters.Expressions.Concat(new[] { FirmwareApi.NoPrecharge });
				}
				else
				{
					return parameters.Expressions.Concat(new[] { FirmwareApi.WithPrecharge });
				}
			}
			else
			{
				return parameters.Expressions;
			}
		}
	}
}
