/*
 * Models the P_IrTx system function, which sends a list of operands over IR. collectInformation
 * resolves each operand and sets the IR transmit flag for the thread the step runs in, or for each
 * thread that uses a containing subroutine. validate checks the IR option and limits operands to
 * numbers within the IrMode width or to H and HL registers. codegen then sends either the first
 * number as data or every register as page/name pairs, padded to eight expressions.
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
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	/// <summary>
	/// Step: IrTx Operands
	/// Format: Multiple-operands
	/// Syntax: P_IrTx Op0, Op1, ..., [OpN]
	/// Path: x/a/f/m/s/d type
	/// </summary>
	internal class StepIrTxOps : StepSystemFunction
	{
		/// <summary>
		/// Operands in source order; both Add overloads append and return this, so calls can be
		/// chained.
		/// </summary>
		private List<Operand> ops = new List<Operand>();

		public StepIrTxOps Add(params Operand[] ops)
		{
			this.ops.AddRange(ops);
			return this;
		}

		public StepIrTxOps Add(IEnumerable<Operand> ops)
		{
			return Add(ops.ToArray());
		}

		public IEnumerable<Operand> Operands { get { return ops; } }

		public override void collectInformation(IServiceProvider provider)
		{
			var pc = provider.GetService<IProgramConfig>();
			var service = provider.GetService<IOperandService>();

			ops.ForEach(o => service.findOperand(o));

			// Background 1 and 2 are checked first. A step inside a subroutine sets a flag for
			// every thread that uses the subroutine, and any other step counts as foreground.
			if (IsBg1)
				pc.Set(ConfigId.BG1_IR_TX);
			else if (IsBg2)
				pc.Set(ConfigId.BG2_IR_TX);
			else if (FgPath is QCodeSubroutine)
			{
				var sub = FgPath as QCodeSubroutine;
				if (sub.UsedInBg1)
					pc.Set(ConfigId.BG1_IR_TX);
				if (sub.UsedInBg2)
					pc.Set(ConfigId.BG2_IR_TX);
				if (sub.UsedInFg)
					pc.Set(ConfigId.FG_IR_TX);
			}
			else pc.Set(ConfigId.FG_IR_TX);
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var service = provider.GetService<IOptionService>();
			if (service.IR != IR.serial && service.IR != IR.rc5)
				ec.Add(this.Location, QCodeErrorId.DISABLED_IR_TX_BECAUSE_OF_IR_OPTION);

			// Stays at 16 bits when IrMode matches none of the cases below.
			var maskValue = 0xffff;
			var maskBits = 16;
			switch (service.IrMode)
			{
				case IrBit.B4Bit:
					maskValue = 0x0f;
					maskBits = 4;
					break;
				case IrBit.B8Bit:
					maskValue = 0xff;
					maskBits = 8;
					break;
				case IrBit.B12Bit:
					maskValue = 0xfff;
					maskBits = 12;
					break;
				case IrBit.B16Bit:
					maskValue = 0xffff;
					maskBits = 16;
					break;
			}
			// Accepts numbers from 0 to maskValue, or H and HL registers, all under a BitsMax
			// limit of maskBits; any errors go to ec.
			ParameterRules.Apply(
				ParameterRules.BitsMax(
					ParameterRules
						.OfType(
							ParameterRules.Or(
								ParameterRules.Range(ParameterRules.OfType(SymbolType.NUMBER), 0, maskValue, "")
							),
							SymbolType.RegisterH, SymbolType.RegisterHL
						),
					maskBits),
				this.ops
			).PopulateTo(ec);
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			var regService = provider.GetService<IRegisterService>();
			var opService = provider.GetService <IOptionService>();
			// When any operand is a number, only the first number is sent and all registers are
			// ignored.
			if (ops.Any(o => o.Type == SymbolType.NUMBER))
			{
				return new NyasmCommand("M_QCI_TxByDat", ops.First(o => o.Type == SymbolType.NUMBER).NumberValue.AsExpression());
			}
			else
			{
				var list = new List<INyasmExpression>();
				// Operands are walked last to first. An HL register adds its low half before its
				// high half, each as page then name.
				foreach (var operand in ops.AsEnumerable().Reverse())
				{
					if (operand.Type == SymbolType.RegisterHL)
					{
						var regH = regService.GetRegisterByName(operand.RegisterValue + 'h');
						var regL = regService.GetRegisterByName(operand.RegisterValue + 'l');
						list.Add(regL.Page.AsExpression());
						list.Add(new NyasmIdentifierExpression(operand.RegisterValue + 'l'));
						list.Add(regH.Page.AsExpression());
						list.Add(new NyasmIdentifierExpression(operand.RegisterValue + 'h'));
					}
					else if (operand.Type == SymbolType.RegisterH)
					{
						var regH = regService.GetRegisterByName(operand.RegisterValue);
						list.Add(regH.Page.AsExpression());
						list.Add(new NyasmIdentifierExpression(operand.RegisterValue));
					}
				}
				// Pads with unused page/name pairs up to eight expressions. For example, one H
				// register gives two entries plus three padding pairs; longer lists are left as
				// they are.
				while(list.Count < 8)
				{
					list.Add(FirmwareApi.RamPageNoUsed);
					list.Add(FirmwareApi.RamNoUsed);
				}
				return new NyasmCommand("M_QCI_TxByVar", list.ToArray());
			}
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
