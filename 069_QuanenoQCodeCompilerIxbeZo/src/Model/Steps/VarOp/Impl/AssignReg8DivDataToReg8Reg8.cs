/*
 * Recognises an assignment whose left side lists exactly two 8-bit registers and whose right side
 * is a binary operation of an 8-bit register (left) and a number (right). It turns that into one
 * M_QCI_VarDivDat command in Var8Bit mode. This is the mirror of AssignDataDivReg8ToReg8Reg8, and
 * both the operand order and the macro name are swapped. Supports filters the expression, and
 * CreateInstance copies the operands into a new instance. CollectInformation sets the operands'
 * config ids, and Codegen emits the command.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignReg8DivDataToReg8Reg8:IOperandCommand,INY4plusOperandCommand
    {
		public Operand TargetH { get; set; }
		public Operand TargetL { get; set; }
		/// <summary>
		/// The register on the left of the operation; Codegen reads it through RegisterValue.
		/// </summary>
		public Operand SourceOp1 { get; set; }
		/// <summary>
		/// The number on the right of the operation; Codegen reads it through NumberValue.
		/// </summary>
		public Operand SourceOp2 { get; set; }
		public bool Supports(IExpression expr)
		{
			if (!(expr is AssignExpression))
			{
				return false;
			}

			var lhs = (expr as AssignExpression).Lhs;
			var rhs = (expr as AssignExpression).Rhs;

			if (!(lhs is MultipleVariableExpression))
			{
				return false;
			}
			MultipleVariableExpression tlhs = lhs as MultipleVariableExpression;
			// Exactly two registers must be listed as targets.
			if (tlhs.Operands.Count() != 2)
			{
				return false;
			}
			if (tlhs.Operands.First().Type != SymbolType.REGISTER8BIT)
			{
				return false;
			}
			if (tlhs.Operands.Last().Type != SymbolType.REGISTER8BIT)
			{
				return false;
			}
			if (!(rhs is IBinaryOperationExpression))
			{
				return false;
			}
			IBinaryOperationExpression trhs = rhs as IBinaryOperationExpression;
			// Register first, number second. A number-first expression fails here and fits the
			// DatDiv variant instead.
			if (trhs.Lhs.Type != SymbolType.REGISTER8BIT)
			{
				return false;
			}
			if (trhs.Rhs.Type != SymbolType.NUMBER)
			{
				return false;
			}
			return true;
		}


		/// <summary>
		/// The casts assume Supports already accepted this expression.
		/// </summary>
		public IOperandCommand CreateInstance(IExpression ex)
		{
			MultipleVariableExpression tlhs = ((ex as AssignExpression).Lhs as MultipleVariableExpression);
			IBinaryOperationExpression trhs = ((ex as AssignExpression).Rhs as IBinaryOperationExpression);
			var result = new AssignReg8DivDataToReg8Reg8
			{
				TargetH = tlhs.Operands.First(),
				TargetL = tlhs.Operands.Last(),
				SourceOp1 = trhs.Lhs,
				SourceOp2 = trhs.Rhs
			};
			return result;
		}

		public void CollectInformation(IServiceProvider provider)
		{
			var cfgSrv = provider.GetService<IProgramConfigService>();
			// The config ids of all four operands are flattened and set one by one.
			foreach (var cfgId in new Operand[] { TargetH, TargetL, SourceOp1, SourceOp2 }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
			{
				cfgSrv.Set(cfgId);
			}
		}
		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
		}
		public INyasmCode Codegen(IServiceProvider provider)
		{
			// Arguments: mode, high target, low target, register dividend, number.
			return new NyasmCommand("M_QCI_VarDivDat", FirmwareApi.Var8Bit, TargetH.RegisterValue.AsExpression(), TargetL.RegisterValue.AsExpression(), SourceOp1.RegisterValue.AsExpression(), SourceOp2.NumberValue.AsExpression());
		}
	}
}
