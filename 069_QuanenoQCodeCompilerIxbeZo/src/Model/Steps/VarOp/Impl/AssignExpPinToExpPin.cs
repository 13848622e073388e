/*
 * Compiles an assignment from one IO-expander pin to another IO-expander pin into a single
 * M_QCI_EXPybToEXPxb macro. Supports accepts only that shape. CreateInstance copies the two
 * operands into a new instance, and the receiving object acts only as a factory.
 * CollectInformation registers the configuration ids derived from both operands. Codegen asks the
 * expander service for each pin's expander and port numbers and emits the macro.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
	class AssignExpPinToExpPin : IOperandCommand
	{
		/// <summary>
		/// Destination pin; its PinValue supplies the port to look up and the feet passed to the
		/// macro.
		/// </summary>
		public Operand Lhs;
		/// <summary>
		/// Source pin, read the same way as Lhs.
		/// </summary>
		public Operand Rhs;

		public INyasmCode Codegen(IServiceProvider provider)
		{
			IIoExpanderService exp = provider.GetService<IIoExpanderService>();
			int destExpId, destPortId, sourceExpId, sourcePortId;
			// The return value of TryGetCodegenParam is ignored, so destExpId and destPortId are whatever the
			// service writes to them even when no parameters are found for the port.
			exp.TryGetCodegenParam(Lhs.PinValue.Port, out destExpId, out destPortId);
			exp.TryGetCodegenParam(Rhs.PinValue.Port, out sourceExpId, out sourcePortId);
			// Arguments run destination first (the two ids for Lhs's port, then its feet), then
			// the same triple for Rhs. Feet values go through unchanged, while each port is
			// replaced by the two ids the expander service gave for it.
			return new NyasmCommand(
				"M_QCI_EXPybToEXPxb",
				CodegenHelper.AsExpression(destExpId),
				CodegenHelper.AsExpression(destPortId),
				CodegenHelper.AsExpression(Lhs.PinValue.Feet),
				CodegenHelper.AsExpression(sourceExpId),
				CodegenHelper.AsExpression(sourcePortId),
				CodegenHelper.AsExpression(Rhs.PinValue.Feet));
		}

		public void CollectInformation(IServiceProvider provider)
		{
			IProgramConfigService srv = provider.GetService<IProgramConfigService>();
			// GetConfigId yields a sequence for each operand, possibly empty. SelectMany flattens
			// Lhs's ids, then Rhs's, and passes each to Set.
			foreach (var id in new Operand[] { Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
			{
				srv.Set(id);
			}
		}

		public IOperandCommand CreateInstance(IExpression target)
		{
			// Assumes Supports returned true for this expression; otherwise an as-cast yields null
			// and the member access throws NullReferenceException.
			AssignExpression ex = target as AssignExpression;
			SingleVariableExpression lhs = ex.Lhs as SingleVariableExpression;
			SingleVariableExpression rhs = ex.Rhs as SingleVariableExpression;
			return new AssignExpPinToExpPin
			{
				Lhs = lhs.Op,
				Rhs = rhs.Op,
			};
		}

		public bool Supports(IExpression target)
		{
			AssignExpression ex = target as AssignExpression;
			if (ex == null) return false;
			SingleVariableExpression lhs = ex.Lhs as SingleVariableExpression;
			if (lhs == null) return false;
			SingleVariableExpression rhs = ex.Rhs as SingleVariableExpression;
			if (rhs == null) return false;
			// Both sides must be pins on an expander. A plain destination with an expander source
			// is taken by AssignExpPinToPin instead.
			if (lhs.Op.Type != SymbolType.Pin || !IoExpanderHelper.IsExpanderPin(lhs.Op.PinValue)) return false;
			if (rhs.Op.Type != SymbolType.Pin || !IoExpanderHelper.IsExpanderPin(rhs.Op.PinValue)) return false;
			return true;
		}

		/// <summary>
		/// Reports nothing; all operand restrictions are applied in Supports.
		/// </summary>
		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			
		}
	}
}
