/*
 * Emits M_QCI_EXPxAddDat with the Var8Bit selector. The destination is an 8-bit register, and the
 * value is a binary expression of a port on an IO expander and a numeric literal. Supports accepts
 * either operand order. CreateInstance moves the port into Lhs and the number into Rhs, so Codegen
 * can look up Lhs's port through the expander service and emit Rhs's number. It differs from
 * AssignExpPortAddDataToReg only in the register type and width selector.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
	class AssignExpPortAddDataToReg8 : IOperandCommand
	{
		/// <summary>
		/// Register8Bit destination; only its RegisterValue is emitted.
		/// </summary>
		public Operand Target;
		/// <summary>
		/// Port operand after reordering; resolved to expander and port ids in Codegen.
		/// </summary>
		public Operand Lhs;
		/// <summary>
		/// Number operand after reordering; its NumberValue is the last macro argument.
		/// </summary>
		public Operand Rhs;

		public INyasmCode Codegen(IServiceProvider provider)
		{
			IIoExpanderService exp = provider.GetService<IIoExpanderService>();
			int expId, portId;
			exp.TryGetCodegenParam(Lhs.PortValue, out expId, out portId);
			// Var8Bit tells the macro the destination register is 8-bit; the remaining arguments
			// match the 4-bit variant.
			return new NyasmCommand(
				"M_QCI_EXPxAddDat",
				FirmwareApi.Var8Bit,
				CodegenHelper.AsExpression(Target.RegisterValue),
				CodegenHelper.AsExpression(expId),
				CodegenHelper.AsExpression(portId),
				CodegenHelper.AsExpression(Rhs.NumberValue));
		}

		public void CollectInformation(IServiceProvider provider)
		{
			IProgramConfigService srv = provider.GetService<IProgramConfigService>();
			// Registers the config ids of Target, Lhs and Rhs in that order.
			foreach (var id in new Operand[] { Target, Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
			{
				srv.Set(id);
			}
		}

		public IOperandCommand CreateInstance(IExpression target)
		{
			AssignExpression ex = target as AssignExpression;
			AssignExpPortAddDataToReg8 o = new AssignExpPortAddDataToReg8()
			{
				Target = (ex.Lhs as SingleVariableExpression).Op
			};
			// Example: for P op 7 the left operand is a Port, so Lhs = P and Rhs = 7. For 7 op P
			// the operands are swapped to give the same result.
			IBinaryOperationExpression bi = ex.Rhs as IBinaryOperationExpression;
			if (bi.Lhs.Type == SymbolType.Port)
			{
				o.Lhs = bi.Lhs;
				o.Rhs = bi.Rhs;
			}
			else
			{
				o.Lhs = bi.Rhs;
				o.Rhs = bi.Lhs;
			}
			return o;
		}

		public bool Supports(IExpression target)
		{
			AssignExpression ex = target as AssignExpression;
			if (ex == null) return false;
			SingleVariableExpression var = ex.Lhs as SingleVariableExpression;
			if (var == null) return false;
			IBinaryOperationExpression bi = ex.Rhs as IBinaryOperationExpression;
			if (bi == null) return false;
			// Only Register8Bit destinations qualify; Register4Bit is matched by
			// AssignExpPortAddDataToReg.
			if (var.Op.Type != SymbolType.Register8Bit) return false;
			if (IoExpanderHelper.IsExpanderPort(bi.Lhs) && bi.Rhs.Type == SymbolType.Number) return true;
			if (bi.Lhs.Type == SymbolType.Number && IoExpanderHelper.IsExpanderPort(bi.Rhs)) return true;
			return false;
		}

		/// <summary>
		/// Adds no errors; operand checks are done in Supports.
		/// </summary>
		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			
		}
	}
}
