/*
 * Emits M_QCI_EXPxbToVarb with the FirmwareApi.Var4Bit selector to copy one pin on an IO expander
 * into one bit of a RegisterBit operand. Supports checks the destination type and that the source
 * is an expander pin. CreateInstance stores both operands in a new instance, and
 * CollectInformation registers their config ids. Codegen looks up only the source pin's expander
 * and port ids.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
	class AssignExpPinToRegBit : IOperandCommand
	{
		/// <summary>
		/// RegisterBit destination; its register number and bit index are emitted as given.
		/// </summary>
		public Operand Lhs;
		public Operand Rhs;

		public INyasmCode Codegen(IServiceProvider provider)
		{
			IIoExpanderService exp = provider.GetService<IIoExpanderService>();
			int expId, portId;
			exp.TryGetCodegenParam(Rhs.PinValue.Port, out expId, out portId);
			// Same argument layout as AssignExpPinToReg8Bit: width selector, register, bit, then
			// the source's expander id, port id and feet. Only the selector differs.
			return new NyasmCommand(
				"M_QCI_EXPxbToVarb",
				FirmwareApi.Var4Bit,
				CodegenHelper.AsExpression(Lhs.RegisterValue),
				CodegenHelper.AsExpression(Lhs.RegisterBitValue),
				CodegenHelper.AsExpression(expId),
				CodegenHelper.AsExpression(portId),
				CodegenHelper.AsExpression(Rhs.PinValue.Feet));
		}

		public void CollectInformation(IServiceProvider provider)
		{
			IProgramConfigService srv = provider.GetService<IProgramConfigService>();
			// Collects the config ids of both operands, Lhs first, and sets each one.
			foreach (var id in new Operand[] { Lhs, Rhs }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
			{
				srv.Set(id);
			}
		}

		public IOperandCommand CreateInstance(IExpression target)
		{
			// Expects an expression Supports accepted; any other shape makes a cast return null
			// and the field access throw.
			AssignExpression ex = target as AssignExpression;
			SingleVariableExpression lhs = ex.Lhs as SingleVariableExpression;
			SingleVariableExpression rhs = ex.Rhs as SingleVariableExpression;
			return new AssignExpPinToRegBit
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
			SingleVariableExpression rhs = ex.Rhs as SingleVariableExpression;
			if (lhs == null || rhs == null) return false;
			// Only RegisterBit qualifies here; Register8BitBit goes to AssignExpPinToReg8Bit.
			if (lhs.Op.Type != SymbolType.RegisterBit) return false;
			if (rhs.Op.Type != SymbolType.Pin || !IoExpanderHelper.IsExpanderPin(rhs.Op.PinValue)) return false;
			return true;
		}

		/// <summary>
		/// Adds no errors; all filtering happens in Supports.
		/// </summary>
		public void Validate(IErrorCollect ec, IServiceProvider provider)
		{
			
		}
	}
}
