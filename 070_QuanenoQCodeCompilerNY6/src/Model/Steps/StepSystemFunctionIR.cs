/*
 * Compiler steps for infrared: one branches on a received IR value, the other sends either a
 * constant or up to four register values. Each step takes part in three passes through a service
 * provider. collectInformation records program-config flags, validate checks IR options and
 * operands against the error collector, and codegen emits Nyasm macro commands. Both steps take
 * the allowed value width from the IR_PROGRESS_BIT option, so range errors depend on the options
 * set when validate runs.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	class StepConditionalRx : StepConditionalBase
	{
		private int value;
		private ConditionalOpType opType;
		public StepConditionalRx() { }
		public int Value { get { return value; } set { this.value = value; } }
		public ConditionalOpType OpType { get { return opType; } set { opType= value; } }

		#region StepBase members
		public override void collectInformation(IServiceProvider provider)
		{
			base.collectInformation(provider);
			provider.GetService<IProgramConfigService>().Set(ConfigId.IR_RX);
		}
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.validate(ec, provider);
			IOptionService option = provider.GetService<IOptionService>();
			// An unset IR format and the Ir_Mit_38K format both report QC0206, and this error does
			// not stop the range checks below.
			if (!option.IsOptionSet(OptionId.IR_FORMAT) || IR.Ir_Mit_38K.Equals(option.GetValue(OptionId.IR_FORMAT)))
			{ ec.Add(Location, QCodeErrorId.QC0206); }

			// Range checks run only when a progress-bit width is set. Each width allows 0 to
			// 2^bits - 1, so 8 bits gives 0..255 and a Value of 300 reports QC0256. Only the
			// matching width can add an error.
			if (option.IsOptionSet(OptionId.IR_PROGRESS_BIT))
			{
				if (IrBit._4Bits.Equals(option.GetValue(OptionId.IR_PROGRESS_BIT)))
				{ if (Value < 0 || Value > (Math.Pow(2, 4) -1)) { ec.Add(Location, QCodeErrorId.QC0255); return; } }
				if (IrBit._8Bits.Equals(option.GetValue(OptionId.IR_PROGRESS_BIT)))
				{ if (Value < 0 || Value > (Math.Pow(2, 8) -1)) { ec.Add(Location, QCodeErrorId.QC0256); return; } }
				if (IrBit._12Bits.Equals(option.GetValue(OptionId.IR_PROGRESS_BIT)))
				{ if (Value < 0 || Value > (Math.Pow(2, 12) -1)) { ec.Add(Location, QCodeErrorId.QC0252); return; } }
				if (IrBit._16Bits.Equals(option.GetValue(OptionId.IR_PROGRESS_BIT)))
				{ if (Value < 0 || Value > (Math.Pow(2, 16) -1)) { ec.Add(Location, QCodeErrorId.QC0253); } }
			}

		}
		public override INyasmCode codegen(IServiceProvider provider)
		{
			NyasmCodeCollection code = new NyasmCodeCollection();
			// Only Equal and NotEqual emit a jump, passing FBG, Value and then the resolved
			// true-path label. Any other operator type leaves just the false-path code.
			if (opType == ConditionalOpType.Equal)
			{
				code.AddCode(new NyasmCommand("M_QCI_JmpRxEquDat", (INyasmExpressionCollection)new NyasmExpressionCollection().Add(FBG, Value.AsExpression()).Add(TruePathLabel(provider, TruePath.Text))));
			}
			else if (opType == ConditionalOpType.NotEqual)
			{
				code.AddCode(new NyasmCommand("M_QCI_JmpRxNeqDat", (INyasmExpressionCollection)new NyasmExpressionCollection().Add(FBG, Value.AsExpression()).Add(TruePathLabel(provider, TruePath.Text))));
			}

			// The false-path code is appended after the jump, so it follows when the comparison
			// does not take the jump.
			codegenFalsePath(code, provider);

			return code;
		}
		#endregion
		protected override IEnumerable<PathType> ForbiddenInPaths { get { return subThread; } }
	}

	class StepIrTxOps : StepSystemFunction
	{
		private List<Operand> ops = new List<Operand>();

		/// <summary>
		/// Returns this so operands can be chained, and ops keeps them in call order, which codegen
		/// walks in reverse.
		/// </summary>
		public StepIrTxOps Add(Operand op) { ops.Add(op); return this; }

		#region StepBase members
		public override void collectInformation(IServiceProvider serviceProvider)
		{
			IOperandService operand = serviceProvider.GetService<IOperandService>();
			IProgramConfigService pc = serviceProvider.GetService<IProgramConfigService>();
			// Every operand is resolved before the flags are set. A subroutine sets a TX flag for
			// each thread it is used in, so one shared routine may set up to three flags.
			ops.ForEach(o => operand.FindOperand(o));
			if (IsBg1) { pc.Set(ConfigId.BG1_IR_TX); }
			else if (IsBg2) { pc.Set(ConfigId.BG2_IR_TX); }
			else if (FgPath is QCodeSubroutine)
			{
				QCodeSubroutine f = FgPath as QCodeSubroutine;
				if (f.UsedInBg1) { pc.Set(ConfigId.BG1_IR_TX); }
				if (f.UsedInBg2) { pc.Set(ConfigId.BG2_IR_TX); }
				if (f.UsedInFg) { pc.Set(ConfigId.FG_IR_TX); }
			}
			else
			{ pc.Set(ConfigId.FG_IR_TX); }
		}
		public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
		{
			IOptionService option = serviceProvider.GetService<IOptionService>();
			// Transmission reports QC0209 when the IR format is unset or is Ir_Nec.
			if (!option.IsOptionSet(OptionId.IR_FORMAT) || IR.Ir_Nec.Equals(option.GetValue(OptionId.IR_FORMAT)))
			{ ec.Add(Location, QCodeErrorId.QC0209); }
			// The 16-bit limits stay in force when no progress-bit width matches, including when
			// the option is unset.
			int max = 65535; int bits = 16;
			if (IrBit._4Bits.Equals(option.GetValue(OptionId.IR_PROGRESS_BIT)))
			{ max = 15; bits = 4; }
			else if (IrBit._8Bits.Equals(option.GetValue(OptionId.IR_PROGRESS_BIT)))
			{ max = 255; bits = 8; }
			else if (IrBit._12Bits.Equals(option.GetValue(OptionId.IR_PROGRESS_BIT)))
			{ max = 4095; bits = 12; }
			else if (IrBit._16Bits.Equals(option.GetValue(OptionId.IR_PROGRESS_BIT)))
			{ max = 65535; bits = 16; }
			// Each operand must be a number within 0..max, a RegisterAfter or a Lut, and must be
			// no wider than bits. For example, 12 bits allows numbers up to 4095.
			ParameterRules.Apply(ParameterRules.BitsMax(ParameterRules.OfType(ParameterRules.Or(ParameterRules.Range(ParameterRules.OfType(SymbolType.Number), 0, max, "")), SymbolType.RegisterAfter,SymbolType.Lut), bits), ops).PopulateTo(ec);
		}
		public override INyasmCode codegen(IServiceProvider serviceProvider)
		{
			IRegisterService r = serviceProvider.GetService<IRegisterService>();
			// A number operand takes precedence: only the first number is sent with TxByDat and
			// every other operand is ignored.
			if (ops.Any(o => o.Type == SymbolType.Number)) return new NyasmCommand("M_QCI_TxByDat", ops.First(o => o.Type == SymbolType.Number).NumberValue.AsExpression());
			List<INyasmExpression> sortOps = new List<INyasmExpression>();
			// Operands are walked last to first, and each adds page/name pairs. A register adds
			// one pair and a Lut adds its low register and then its high one. For ops [r, t] with
			// t a Lut, the list becomes tl, th, r and then one padding pair.
			foreach (Operand o in ops.Reverse<Operand>())
			{
				if (o.Type == SymbolType.RegisterAfter)
				{
					Register re = r.GetRegisterByName(o.RegisterValue);
					sortOps.Add(re.Page.AsExpression()); sortOps.Add(o.RegisterValue.AsExpression());
				}
				else if (o.Type == SymbolType.Lut)
				{
					Register reH = r.GetRegisterByName(o.RegisterValue + "h");
					Register reL = r.GetRegisterByName(o.RegisterValue + "l");
					sortOps.Add(reL.Page.AsExpression()); sortOps.Add((o.RegisterValue + "l").AsExpression());
					sortOps.Add(reH.Page.AsExpression()); sortOps.Add((o.RegisterValue + "h").AsExpression());
				}
			}
			// Unused page/RAM pairs are appended until the list holds eight entries, that is, four
			// page/name pairs.
			while (sortOps.Count() != 8)
			{ sortOps.Add(FirmwareApi.RamPageNoUsed); sortOps.Add(FirmwareApi.RamNoUsed); }
			return new NyasmCommand("M_QCI_TxByVar", sortOps);
		}
		#endregion
		protected override IEnumerable<PathType> ForbiddenInPaths { get { return subThread; } }
	}
}
