/*
 * Models the IR receive system functions. ReadRx stores received data into up to four register
 * operands, while RxOff and RxOn emit fixed commands. All three set IR_RX during
 * collectInformation and report an error under the rc5 or nec IR options. ReadRx resolves each
 * non-null operand and checks that each is an H or HL register within the IrMode bit width. It
 * then expands them into page/name pairs padded to eight expressions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	// System Function: ReadRx(Op0, Op1, Op2, Op3)
	// Format: 0- to 4-operands
	// Syntax: P_ReadRx X1, X2, X3, X4
	// Path: x/a/f/m/s/d type
	internal class StepSystemFunctionReadRx : StepSystemFunction
	{
		/// <summary>
		/// Any slot may be null; null slots are skipped when resolving, validating and generating.
		/// </summary>
		private Operand op0, op1, op2, op3;

		public Operand TargetOp0 { get { return op0; } set { op0 = value; } }
		public Operand TargetOp1 { get { return op1; } set { op1 = value; } }
		public Operand TargetOp2 { get { return op2; } set { op2 = value; } }
		public Operand TargetOp3 { get { return op3; } set { op3 = value; } }

		public override void collectInformation(IServiceProvider provider)
		{
			var pc = provider.GetService<IProgramConfig>();
			var service = provider.GetService<IOperandService>();
			if (op0 != null)
			service.findOperand(op0);
			if (op1 != null)
			service.findOperand(op1);
			if (op2 != null)
			service.findOperand(op2);
			if (op3 != null)
			service.findOperand(op3);

			pc.Set(ConfigId.IR_RX);
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var service = provider.GetService<IOptionService>();
			// Unlike the conditional Rx step, this does not return, so the operand checks still
			// run after the IR option error.
			if (service.IR == IR.rc5 || service.IR == IR.nec)
			{
				ec.Add(Location, QCodeErrorId.DISABLED_RX_BECAUSE_IR_OPTION);
			}

			// Bit width for the register check; stays 16 when IrMode matches no case.
			var maskBits = 16;
			switch (service.IrMode)
			{
				case IrBit.B4Bit:
					maskBits = 4;
					break;
				case IrBit.B8Bit:
					maskBits = 8;
					break;
				case IrBit.B12Bit:
					maskBits = 12;
					break;
				case IrBit.B16Bit:
					maskBits = 16;
					break;
			}
			// Only H and HL registers are accepted, limited by BitsMax to maskBits; null slots are
			// filtered out first.
			ParameterRules.Apply(
				ParameterRules.BitsMax(
					ParameterRules
						.OfType(SymbolType.RegisterH, SymbolType.RegisterHL),
					maskBits),
				from o in new [] { op0, op1, op2, op3 }
				where o != null
				select o
			).PopulateTo(ec);
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			var list = new List<INyasmExpression>();
			// Slots are expanded in order from op0 to op3, so their register pairs appear in that
			// order in the command.
			if (op0 != null) list.AddRange(convertNY7RegisterParameters(op0, provider));
			if (op1 != null) list.AddRange(convertNY7RegisterParameters(op1, provider));
			if (op2 != null) list.AddRange(convertNY7RegisterParameters(op2, provider));
			if (op3 != null) list.AddRange(convertNY7RegisterParameters(op3, provider));
			// Pads with unused page/name pairs to eight entries. For example, one HL operand gives
			// four entries plus two padding pairs, while four HL operands give sixteen entries and
			// are not padded.
			while (list.Count < 8)
			{
				list.Add(FirmwareApi.RamPageNoUsed);
				list.Add(FirmwareApi.RamNoUsed);
			}

			return new NyasmCommand("M_QCI_ReadRx", list);
		}

		/// <summary>
		/// Expands one operand into page/name expressions: two for an H register, four for an HL
		/// register (low half then high half, each page before name), and none for any other type.
		/// </summary>
		private IEnumerable<INyasmExpression> convertNY7RegisterParameters(Operand op, IServiceProvider provider)
		{
			var regService = provider.GetService<IRegisterService>();
			var list = new List<INyasmExpression>();
			if (op.Type == SymbolType.RegisterH)
			{
				var reg = regService.GetRegisterByName(op.RegisterValue);
				list.Add(reg.Page.AsExpression());
				list.Add(op.RegisterValue.AsExpression());
			}
			else if (op.Type == SymbolType.RegisterHL)
			{
				// The register names for an HL operand are its RegisterValue with 'h' or 'l'
				// appended; their pages come from the register service.
				var regH = regService.GetRegisterByName(op.RegisterValue + 'h');
				var regL = regService.GetRegisterByName(op.RegisterValue + 'l');
				list.Add(regL.Page.AsExpression());
				list.Add((op.RegisterValue + 'l').AsExpression());
				list.Add(regH.Page.AsExpression());
				list.Add((op.RegisterValue + 'h').AsExpression());
			}
			return list;
		}

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                yield return PathType.I;
                yield return PathType.II;
                yield return PathType.III;
                yield return PathType.IV;
                yield return PathType.V;
                yield return PathType.Body;
            }
        }
	}

	// System Function: RxOff
	// Format: 0-operands
	// Syntax: P_RxOff;
	// Path: x/a/f/m/s/d type
	internal class StepSystemFunctionRxOff : StepSystemFunction
	{
		/// <summary>
		/// RxOff takes no operands and shares only the IR_RX flag and the IR option check with
		/// ReadRx.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{
			provider.GetService<IProgramConfig>().Set(ConfigId.IR_RX);
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var service = provider.GetService <IOptionService>();
			if (service.IR == IR.rc5 || service.IR == IR.nec)
			{
				ec.Add(Location, QCodeErrorId.DISABLED_RX_BECAUSE_IR_OPTION);
			}
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_RxOff");
		}

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                yield return PathType.I;
                yield return PathType.II;
                yield return PathType.III;
                yield return PathType.IV;
                yield return PathType.V;
                yield return PathType.Body;
            }
        }
	}

	// System Function: RxOn
	// Format: 0-operands
	// Syntax: P_RxOn;
	// Path: x/a/f/m/s/d type
	internal class StepSystemFunctionRxOn : StepSystemFunction
	{
		/// <summary>
		/// RxOn matches RxOff apart from the emitted command.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{
			provider.GetService<IProgramConfig>().Set(ConfigId.IR_RX);
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var service = provider.GetService <IOptionService>();
			if (service.IR == IR.rc5 || service.IR == IR.nec)
			{
				ec.Add(Location, QCodeErrorId.DISABLED_RX_BECAUSE_IR_OPTION);
			}
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			return new NyasmCommand("M_QCI_RxOn");
		}

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                yield return PathType.I;
                yield return PathType.II;
                yield return PathType.III;
                yield return PathType.IV;
                yield return PathType.V;
                yield return PathType.Body;
            }
        }
	}
}
