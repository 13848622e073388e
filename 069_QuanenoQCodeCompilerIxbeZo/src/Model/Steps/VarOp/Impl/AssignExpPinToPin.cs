/*
 * Emits the M_QCI_EXPybToPxb macro for an assignment from a pin on an IO expander to a pin that is
 * not on one. Only the source pin goes through the expander service; the destination's port and
 * feet reach the macro as they stand. Supports filters the expression shape, CreateInstance copies
 * the two operands into a new instance, and CollectInformation registers their config ids, as in
 * AssignExpPinToExpPin.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
	class AssignExpPinToPin : IOperandCommand
	{
		/// <summary>
		/// Destination pin, not on an expander; its port is emitted directly, with no lookup.
		/// </summary>
		public Operand Lhs;
		public Operand Rhs;

		public INyasmCode Codegen(IServiceProvider provider)
		{
			IIoExpanderService exp = provider.GetService<IIoExpanderService>();
			int expId, portId;
			exp.TryGetCodegenParam(Rhs.PinValue.Port, out expId, out portId);
			// Destination port and feet come first, then the source's expander id, port id and
			// feet.
			return new NyasmCommand(
				"M_QCI_EXPybToPxb",
				CodegenHelper.AsExpression(Lhs.PinValue.Port),
				CodegenHelper.AsExpression(Lhs.PinValue.Feet),
				CodegenHelper.AsExpression(expId),
				CodegenHelper.AsExpression(portId),
				CodegenHelper.AsExpression(Rhs.PinValue.Feet));
		}

		public void CollectInformation(IServiceProvider provider)
		{
			IProgramConfigService srv = provider.GetService<IProgramConfigService>();
			// Each operand may contribute zero or more ids; all of them are passed to Set, Lhs's
			// first.
			foreach (var id in new Operand[] { Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
			{
				srv.Set(id);
			}
		}

		public IOperandCommand CreateInstance(IExpression target)
		{
			// Valid only after Supports returned true; a mismatched expression makes a cast yield
			// null and the next access throw.
			AssignExpression ex = target as AssignExpression;
			SingleVariableExpression lhs = ex.Lhs as SingleVariableExpression;
			SingleVariableExpression rhs = ex.Rhs as SingleVariableExpression;
			return new AssignExpPinToPin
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
			// The destination must not be an expander pin, which is the reverse of
			// AssignExpPinToExpPin. The two commands therefore never both accept the same
			// expression.
			if (lhs.Op.Type != SymbolType.Pin || IoExpanderHelper.IsExpanderPin(lhs.Op.PinValue)) return false;
			if (rhs.Op.Type != SymbolType.Pin || !IoExpanderHelper.IsExpanderPin(rhs.Op.PinValue)) return false;
			return true;
		}

		/// <summary>
		/// Adds no errors; the operand checks live in Supports.
		/// </summary>
		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			
		}
	}
}
