/*
 * Base class for variable operations of the form target = operand1 op operand2. Supports checks
 * the target's type and both operand types in their written order. CreateInstance copies the three
 * operands into a new instance of the concrete subclass. CollectInformation marks the temporary
 * register halves the operands use so that they get configured, and subclasses supply the required
 * types and Codegen.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp
{
	abstract class AbstractBinaryOperandAssignCommand : IOperandCommand
	{
		public abstract SymbolType RequiredTargetType
		{
			get;
		}
		public abstract SymbolType RequiredSourceOp1Type
		{
			get;
		}
		public abstract SymbolType RequiredSourceOp2Type
		{
			get;
		}

		public abstract INyasmCode Codegen(IServiceProvider provider);

		public Operand TargetOp
		{
			get;
			set;
		}
		
		public Operand SourceOp1
		{
			get;
			set;
		}
		
		public Operand SourceOp2
		{
			get;
			set;
		}

		public virtual void CollectInformation(IServiceProvider provider)
		{
			Operand[] ops = new Operand[] { TargetOp, SourceOp1, SourceOp2 };
			IProgramConfig config = provider.GetService<IProgramConfig>();
			foreach (var op in ops)
			{
				// Register names are compared with the enum names ignoring case, so "varop_temp2h"
				// sets VAROP_TEMP2H; a name that matches none of them sets nothing.
				if (op.Type == SymbolType.TemporaryRegister)
                {
                    if (String.Compare(RegisterName.VAROP_TEMP1L.ToString(), op.RegisterValue, true) == 0) config.Set(ConfigId.VAROP_TEMP1L);
                    else if (String.Compare(RegisterName.VAROP_TEMP1H.ToString(), op.RegisterValue, true) == 0) config.Set(ConfigId.VAROP_TEMP1H);
                    else if (String.Compare(RegisterName.VAROP_TEMP2L.ToString(), op.RegisterValue, true) == 0) config.Set(ConfigId.VAROP_TEMP2L);
                    else if (String.Compare(RegisterName.VAROP_TEMP2H.ToString(), op.RegisterValue, true) == 0) config.Set(ConfigId.VAROP_TEMP2H);
                    else if (String.Compare(RegisterName.VAROP_TEMP3L.ToString(), op.RegisterValue, true) == 0) config.Set(ConfigId.VAROP_TEMP3L);
                    else if (String.Compare(RegisterName.VAROP_TEMP3H.ToString(), op.RegisterValue, true) == 0) config.Set(ConfigId.VAROP_TEMP3H);
				}
				else if(op.Type == SymbolType.CompositeTemporaryRegister)
				{
                    // A composite register covers both halves, so "VAROP_TEMP1" sets the L and H
                    // flags; operands of any other type set no flags.
                    if (String.Compare(RegisterName.VAROP_TEMP1.ToString(), op.RegisterValue, true) == 0) { config.Set(ConfigId.VAROP_TEMP1L); config.Set(ConfigId.VAROP_TEMP1H); }
                    else if (String.Compare(RegisterName.VAROP_TEMP2.ToString(), op.RegisterValue, true) == 0) { config.Set(ConfigId.VAROP_TEMP2L); config.Set(ConfigId.VAROP_TEMP2H); }
                    else if (String.Compare(RegisterName.VAROP_TEMP3.ToString(), op.RegisterValue, true) == 0) { config.Set(ConfigId.VAROP_TEMP3L); config.Set(ConfigId.VAROP_TEMP3H); }
				}
			}
		}
		
		
		/// <summary>
		/// Empty by default; the method is virtual so a subclass can add checks.
		/// </summary>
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
			IBinaryOperationExpression bin = rhs as IBinaryOperationExpression;
			if(bin == null) return false;
			// Order matters here: x = a op b is accepted only when a has the first required type
			// and b has the second. The commutative subclass also accepts the swapped order.
			return bin.Lhs.Type == RequiredSourceOp1Type
				&& bin.Rhs.Type == RequiredSourceOp2Type;
		}
		
		public virtual IOperandCommand CreateInstance(IExpression ex)
		{
			// Needs a public parameterless constructor on the concrete subclass and an expression
			// that Supports accepted; otherwise the activation or the casts throw.
			AbstractBinaryOperandAssignCommand cmd = (AbstractBinaryOperandAssignCommand)Activator.CreateInstance(this.GetType()) ;
			cmd.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;
			cmd.SourceOp1 = ((ex as AssignExpression).Rhs as IBinaryOperationExpression).Lhs;
			cmd.SourceOp2 = ((ex as AssignExpression).Rhs as IBinaryOperationExpression).Rhs;
			return cmd;
		}
	}
}
