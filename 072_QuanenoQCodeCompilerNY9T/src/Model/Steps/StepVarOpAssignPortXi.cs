/*
 * Emits code that moves a value to two ports, either from an 8-bit register or from a numeric
 * constant, with no implement-service lookup. codegen picks the form from operand 2's type and
 * returns an empty collection for any other type. validate reports that case as an error, along
 * with non-port operands 0 and 1. It also warns for each port whose pins are all PWM.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps {

	internal class StepVarOpAssignPortXi : AbstractStepVarOp {
		public StepVarOpAssignPortXi(Quaneno.Core.ITextLocation loc, NY9TOperand op0, NY9TOperand op1, NY9TOperand op2)
			: base(loc) {
			Operands.Add(op0);
			Operands.Add(op1);
			Operands.Add(op2);
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			if (Operands[2].NY9TType == NY9TSymbolType.REGISTER8) {
				var opts = provider.GetService<IOptionService>();
				var ser = provider.GetService<IRegisterService>();
				// Pages come from looking up the register name with lowercase h and l appended,
				// while the emitted operands append uppercase H and L to the same name.
				var reg1 = ser.GetRegisterByName(Operands[2].RegisterValue + "h");
				var reg2 = ser.GetRegisterByName(Operands[2].RegisterValue + "l");

				return new NyasmCommand("Px_Py_Xi",
					CodegenHelper.AsExpression(Operands[0].PortValue),
					CodegenHelper.AsExpression(Operands[1].PortValue),
					CodegenHelper.AsPageExpression(reg1.Page),
					CodegenHelper.AsExpression(Operands[2].RegisterValue + "H"),
					CodegenHelper.AsPageExpression(reg2.Page),
					CodegenHelper.AsExpression(Operands[2].RegisterValue + "L")
				);
			} else if (Operands[2].NY9TType == NY9TSymbolType.NUMBER) {
				// A constant is split into nibbles: the high nibble goes to operand 0's port and
				// the low nibble to operand 1's, so 0x5A sends 5 and 10.
				return new NyasmCodeCollection()
					.AddCode(new NyasmCommand("Px_Data", CodegenHelper.AsExpression(Operands[0].PortValue), CodegenHelper.AsExpression((Operands[2].NumberValue >> 4) & 0x0F)))
					.AddCode(new NyasmCommand("Px_Data", CodegenHelper.AsExpression(Operands[1].PortValue), CodegenHelper.AsExpression((Operands[2].NumberValue) & 0x0F)));
			} else {
				return new NyasmCodeCollection();
			}
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider) {
			base.validate(ec, provider);
			var opts = provider.GetService<IOptionService>();
			var pins = provider.GetService<Quaneno.QCode.Compiler.NY9T.IOPinMappings.INY9TIoInfo>();

			if (Operands[0].NY9TType != NY9TSymbolType.PORT
				|| Operands[1].NY9TType != NY9TSymbolType.PORT) {
				ec.Add(Location, QCodeErrorId.ERROR_05_EXPR_01);
			}

			if (Operands[2].NY9TType != NY9TSymbolType.REGISTER8 &&
				Operands[2].NY9TType != NY9TSymbolType.NUMBER) {
				ec.Add(Location, QCodeErrorId.ERROR_05_EXPR_01);
			}


			// Each port is checked separately, so both can warn on one step.
			if (Operands[0].NY9TType == NY9TSymbolType.PORT && Operands[0].PortValue.IsAllPortPWM(pins)) {
				ec.Add(Location, QCodeErrorId.WARN_65_USE_PWM_PORT, Operands[0].PortValue.ToString());
			}

			if (Operands[1].NY9TType == NY9TSymbolType.PORT && Operands[1].PortValue.IsAllPortPWM(pins)) {
				ec.Add(Location, QCodeErrorId.WARN_65_USE_PWM_PORT, Operands[1].PortValue.ToString());
			}

		}
	}
}
