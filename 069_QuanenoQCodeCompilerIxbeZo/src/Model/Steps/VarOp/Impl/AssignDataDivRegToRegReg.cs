/*
 * Recognises an assignment of a number-by-register binary operation into a pair of plain
 * registers, and emits M_QCI_DatDivVar in Var4Bit mode. It matches the same shape as the 8-bit
 * variant, with REGISTER in place of REGISTER8BIT for both targets and the right operand. Supports
 * filters the expression, and CreateInstance copies the two targets and two sources into a new
 * instance. CollectInformation sets every config id those operands yield, and Codegen writes the
 * command. CreateInstance casts without checking and depends on a prior successful Supports call.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
	class AssignDataDivRegToRegReg:IOperandCommand,INY4plusOperandCommand
    {
		/// <summary>
		/// Taken from the first operand of the left-side list, and emitted as the first register
		/// argument.
		/// </summary>
		public Operand TargetH { get; set; }
		public Operand TargetL { get; set; }
		public Operand SourceOp1 { get; set; }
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
			// Count() enumerates Operands. With exactly two items, the First and Last checks below
			// cover both targets.
			if (tlhs.Operands.Count() != 2)
			{
				return false;
			}
			if (tlhs.Operands.First().Type != SymbolType.REGISTER)
			{
				return false;
			}
			if (tlhs.Operands.Last().Type != SymbolType.REGISTER)
			{
				return false;
			}
			if (!(rhs is IBinaryOperationExpression))
			{
				return false;
			}
			IBinaryOperationExpression trhs = rhs as IBinaryOperationExpression;
			// The number has to sit on the left and the register on the right. Swapped operands
			// make this return false.
			if (trhs.Lhs.Type != SymbolType.NUMBER)
			{
				return false;
			}
			if (trhs.Rhs.Type != SymbolType.REGISTER)
			{
				return false;
			}
			return true;
		}


		public IOperandCommand CreateInstance(IExpression ex)
		{
			MultipleVariableExpression tlhs = ((ex as AssignExpression).Lhs as MultipleVariableExpression);
			IBinaryOperationExpression trhs = ((ex as AssignExpression).Rhs as IBinaryOperationExpression);
			var result = new AssignDataDivRegToRegReg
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
			// Each operand may contribute zero or more config ids. All of them are marked through
			// IProgramConfigService.Set before code generation.
			foreach (var cfgId in new Operand[] { TargetH, TargetL, SourceOp1, SourceOp2 }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
			{
				cfgSrv.Set(cfgId);
			}
		}
		/// <summary>
		/// Nothing beyond the shape test in Supports is checked for this command.
		/// </summary>
		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
		}
		public INyasmCode Codegen(IServiceProvider provider)
		{
			// The operand order matches the 8-bit variant. Only the mode argument differs: Var4Bit
			// here.
			return new NyasmCommand("M_QCI_DatDivVar", FirmwareApi.Var4Bit, TargetH.RegisterValue.AsExpression(), TargetL.RegisterValue.AsExpression(), SourceOp1.NumberValue.AsExpression(), SourceOp2.RegisterValue.AsExpression());
		}
	}
}
