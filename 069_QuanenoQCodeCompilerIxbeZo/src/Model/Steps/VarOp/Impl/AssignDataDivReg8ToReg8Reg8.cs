/*
 * Recognises an assignment whose left side lists exactly two 8-bit registers and whose right side
 * is a binary operation with a number on the left and an 8-bit register on the right, and turns it
 * into one M_QCI_DatDivVar command in Var8Bit mode. Supports is the filter. CreateInstance builds
 * a new configured object from the same expression. CollectInformation registers config ids for
 * the operands, and Codegen emits the command from the stored operands. CreateInstance casts
 * without checks, so it relies on Supports having returned true for that expression.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignDataDivReg8ToReg8Reg8:IOperandCommand,INY4plusOperandCommand
    {
		/// <summary>
		/// First register listed on the left side; it is passed to the command before TargetL.
		/// </summary>
		public Operand TargetH { get; set; }
		public Operand TargetL { get; set; }
		/// <summary>
		/// The number on the left of the operation; Codegen reads it through NumberValue.
		/// </summary>
		public Operand SourceOp1 { get; set; }
		public Operand SourceOp2 { get; set; }
		public bool Supports(IExpression expr)
		{
			if (!(expr is AssignExpression)){
				return false;
			}

			var lhs = (expr as AssignExpression).Lhs;
			var rhs = (expr as AssignExpression).Rhs;

			if (!(lhs is MultipleVariableExpression)){
				return false;
			}
			MultipleVariableExpression tlhs = lhs as MultipleVariableExpression;
			// Exactly two targets are required, so a list of one or three registers is rejected.
			if (tlhs.Operands.Count() != 2){
				return false;
			}
			if (tlhs.Operands.First().Type != SymbolType.REGISTER8BIT){
				return false;
			}
			if (tlhs.Operands.Last().Type != SymbolType.REGISTER8BIT){
				return false;
			}
			// Only the operand types are checked here, not which operator the binary expression
			// uses.
			if (!(rhs is IBinaryOperationExpression)){
				return false;
			}
			IBinaryOperationExpression trhs = rhs as IBinaryOperationExpression;
			// Order matters: the number must be the left operand. The mirrored
			// register-then-number shape is matched by AssignReg8DivDataToReg8Reg8.
			if (trhs.Lhs.Type != SymbolType.NUMBER){
				return false;
			}
			if (trhs.Rhs.Type != SymbolType.REGISTER8BIT){
				return false;
			}
			return true;
		}


		public IOperandCommand CreateInstance(IExpression ex)
		{
			MultipleVariableExpression tlhs = ((ex as AssignExpression).Lhs as MultipleVariableExpression);
			IBinaryOperationExpression trhs = ((ex as AssignExpression).Rhs as IBinaryOperationExpression);
			var result = new AssignDataDivReg8ToReg8Reg8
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
			// SelectMany flattens the ids that each of the four operands yields, and each id is
			// set on the config service. An operand that yields no ids adds nothing.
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
			// Arguments follow a fixed order: mode, high target, low target, number, divisor
			// register.
			return new NyasmCommand("M_QCI_DatDivVar", FirmwareApi.Var8Bit, TargetH.RegisterValue.AsExpression(), TargetL.RegisterValue.AsExpression(), SourceOp1.NumberValue.AsExpression(), SourceOp2.RegisterValue.AsExpression());
		}
	}
}
