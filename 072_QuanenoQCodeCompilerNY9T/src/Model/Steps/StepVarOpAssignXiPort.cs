/*
 * Emits a single Xi_Px_Py command that pairs an 8-bit register, operand 0, with two ports,
 * operands 1 and 2, the reverse operand order of the Px_Py_Xi step. codegen reads the operands'
 * register and port values without checking their types; validate is where wrong types are
 * reported.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps {
	internal class StepVarOpAssignXiPort : AbstractStepVarOp {
		public StepVarOpAssignXiPort(Quaneno.Core.ITextLocation loc, NY9TOperand op0,
			NY9TOperand op1, NY9TOperand op2)
			: base(loc) {
			Operands.Add(op0);
			Operands.Add(op1);
			Operands.Add(op2);
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			var opts = provider.GetService<IOptionService>();

			var ser = provider.GetService<IRegisterService>();
			// Pages come from the register name plus lowercase h and l, while the emitted names
			// use uppercase H and L.
			var reg1 = ser.GetRegisterByName(Operands[0].RegisterValue + "h");
			var reg2 = ser.GetRegisterByName(Operands[0].RegisterValue + "l");
			return new NyasmCommand("Xi_Px_Py",
				CodegenHelper.AsPageExpression(reg1.Page),
				CodegenHelper.AsExpression(Operands[0].RegisterValue + "H"),
				CodegenHelper.AsPageExpression(reg2.Page),
				CodegenHelper.AsExpression(Operands[0].RegisterValue + "L"),
				CodegenHelper.AsExpression(Operands[1].PortValue),
				CodegenHelper.AsExpression(Operands[2].PortValue)
				);
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider) {
			base.validate(ec, provider);

			// Each failed type check adds its own error, so a bad register and bad ports give two
			// errors.
			if (Operands[0].NY9TType != NY9TSymbolType.REGISTER8) {
				ec.Add(Location, QCodeErrorId.ERROR_05_EXPR_01);
			}

			if (Operands[1].NY9TType != NY9TSymbolType.PORT ||
				Operands[2].NY9TType != NY9TSymbolType.PORT) {
				ec.Add(Location, QCodeErrorId.ERROR_05_EXPR_01);
			}
		}
	}
}
