/*
 * Base for commands that match an assignment whose right side is a binary operation on two
 * operands, such as t = a op b, and turn it into one Nyasm command. A prototype instance of a
 * subclass tests an expression with Supports. On a match, CreateInstance makes a fresh instance of
 * the same subclass that holds the three operands. CollectInformation passes each operand to
 * TempRegisterHelper, and subclasses build their output in Codegen, using AppendPrecharge for the
 * chip-specific trailing argument.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp
{
	abstract class AbstractBinaryOperandAssignCommand : IOperandCommand, INY45OperandCommand
	{
		public abstract SymbolType RequiredTargetType { get; }
		public abstract SymbolType RequiredSourceOp1Type { get; }
		public abstract SymbolType RequiredSourceOp2Type { get; }
		public abstract INyasmCode Codegen(IServiceProvider provider);
		public Operand TargetOp { get; set; }
		public Operand SourceOp1 { get; set; }
		public Operand SourceOp2 { get; set; }
		/// <summary>
		/// CollectInformation and AppendPrecharge both read this, so it must be set before either
		/// runs. CreateInstance does not copy it, so a new instance starts with false.
		/// </summary>
		public bool ParentIsInterrupt { get; set; }

		public virtual void CollectInformation(IServiceProvider provider)
		{
			IProgramConfig config = provider.GetService<IProgramConfig>( );
			// The target and both sources get the same treatment. The interrupt call is made in
			// addition to SetConfigId, not instead of it.
			foreach (var var in new[] { this.TargetOp, this.SourceOp1, this.SourceOp2 })
			{
				TempRegisterHelper.SetConfigId(var, config);
				if (this.ParentIsInterrupt)
				{
                    TempRegisterHelper.SetConfigIdInterrupt(var, config);
				}
			}
		}
		public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
		{
		}

		public virtual bool Supports(IExpression expr)
		{
			if (!(expr is AssignExpression)) return false;
			IExpression lhs = (expr as AssignExpression).Lhs;
			IExpression rhs = (expr as AssignExpression).Rhs;
			if (!(lhs is SingleVariableExpression)) return false;
			if ((lhs as SingleVariableExpression).Op.Type != this.RequiredTargetType) return false;
			IBinaryOperationExpression binaryRhs = rhs as IBinaryOperationExpression;
            if (binaryRhs == null) return false;
			// Types must match in order: Op1 against the left operand and Op2 against the right.
			// Only operand types are checked, not which binary operator is used. The commutative
			// subclass relaxes the order.
			return binaryRhs.Lhs.Type == this.RequiredSourceOp1Type && binaryRhs.Rhs.Type == this.RequiredSourceOp2Type;
		}
		public virtual IOperandCommand CreateInstance(IExpression ex)
		{
			IExpression lhs = (ex as AssignExpression).Lhs;
			IExpression rhs = (ex as AssignExpression).Rhs;
			// Activator needs a public parameterless constructor on the concrete subclass. The
			// casts assume Supports returned true for ex; otherwise a null from "as" throws
			// NullReferenceException.
			AbstractBinaryOperandAssignCommand result = (AbstractBinaryOperandAssignCommand)Activator.CreateInstance(this.GetType( ));
			result.TargetOp = (lhs as SingleVariableExpression).Op;
			result.SourceOp1 = (rhs as IBinaryOperationExpression).Lhs;
			result.SourceOp2 = (rhs as IBinaryOperationExpression).Rhs;
			return result;
		}
		protected IEnumerable<INyasmExpression> AppendPrecharge(INyasmExpressionCollection parameters, IServiceProvider provider)
		{
			var optionSvc = provider.GetService<IOptionService>( );
			// HC88 gets one extra trailing argument: NoPrecharge inside an interrupt and
			// WithPrecharge elsewhere. Other families get the parameters unchanged.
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
