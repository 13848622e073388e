/*
 * Emits M_QCI_EXPyAddVar with the Var4Bit selector. The destination is a port on an IO expander,
 * and the value is a binary expression of another expander port and a 4-bit register. Supports
 * tries both operand orders. CreateInstance normalises them so Lhs holds the port and Rhs the
 * register. Codegen then looks up expander and port ids for Target and Lhs and emits Rhs's
 * register number. It matches AssignExpPortAddReg8ToExpPort except for the register type and width
 * selector.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
	class AssignExpPortAddRegToExpPort : IOperandCommand
	{
		/// <summary>
		/// Destination expander port; resolved to its own expander and port ids.
		/// </summary>
		public Operand Target;
		/// <summary>
		/// Source expander port after reordering.
		/// </summary>
		public Operand Lhs;
		/// <summary>
		/// Register4Bit operand after reordering; only its RegisterValue is emitted.
		/// </summary>
		public Operand Rhs;

		public INyasmCode Codegen(IServiceProvider provider)
		{
			IIoExpanderService exp = provider.GetService<IIoExpanderService>();
			int targetExpId, targetPortId, sourceExpId, sourcePortId;
			exp.TryGetCodegenParam(Target.PortValue, out targetExpId, out targetPortId);
			exp.TryGetCodegenParam(Lhs.PortValue, out sourceExpId, out sourcePortId);
			// Var4Bit marks the register as 4-bit; the other arguments follow the 8-bit variant's
			// order.
			return new NyasmCommand(
				"M_QCI_EXPyAddVar",
				FirmwareApi.Var4Bit,
				CodegenHelper.AsExpression(targetExpId),
				CodegenHelper.AsExpression(targetPortId),
				CodegenHelper.AsExpression(sourceExpId),
				CodegenHelper.AsExpression(sourcePortId),
				CodegenHelper.AsExpression(Rhs.RegisterValue));
		}

		public void CollectInformation(IServiceProvider provider)
		{
			IProgramConfigService srv = provider.GetService<IProgramConfigService>();
			// Each of the three operands may contribute config ids; every id found is passed to
			// Set.
			foreach (var id in new Operand[] { Target, Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
			{
				srv.Set(id);
			}
		}

		public IOperandCommand CreateInstance(IExpression target)
		{
			AssignExpPortAddRegToExpPort result = new AssignExpPortAddRegToExpPort();
			AssignExpression ex = target as AssignExpression;
			SingleVariableExpression var = ex.Lhs as SingleVariableExpression;
			IBinaryOperationExpression bi = ex.Rhs as IBinaryOperationExpression;
			result.Target = var.Op;
			// Example: for R op E the left operand is a Register4Bit, so the swap gives Lhs = E
			// and Rhs = R. For E op R nothing moves.
			if (bi.Lhs.Type == SymbolType.Register4Bit)
			{
				result.Lhs = bi.Rhs;
				result.Rhs = bi.Lhs;
			}
			else
			{
				result.Lhs = bi.Lhs;
				result.Rhs = bi.Rhs;
			}
			return result;
		}

		public bool Supports(IExpression target)
		{
			AssignExpression ex = target as AssignExpression;
			if (ex == null) return false;
			SingleVariableExpression var = ex.Lhs as SingleVariableExpression;
			if (var == null) return false;
			IBinaryOperationExpression bi = ex.Rhs as IBinaryOperationExpression;
			if (bi == null) return false;
			// Rejects any destination that is not a Port on an expander, whatever the right side
			// holds.
			if (var.Op.Type != SymbolType.Port || !IoExpanderHelper.IsExpanderPort(var.Op.PortValue)) return false;
			// Register4Bit on the left with an expander port on the right; the next line covers
			// the reverse.
			if (bi.Lhs.Type == SymbolType.Register4Bit && bi.Rhs.Type == SymbolType.Port && IoExpanderHelper.IsExpanderPort(bi.Rhs.PortValue)) return true;
			if (bi.Rhs.Type == SymbolType.Register4Bit && bi.Lhs.Type == SymbolType.Port && IoExpanderHelper.IsExpanderPort(bi.Lhs.PortValue)) return true;
			return false;
		}

		/// <summary>
		/// Adds no errors; the operand checks are made in Supports.
		/// </summary>
		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			
		}
	}
}
