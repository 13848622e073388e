/*
 * Models a conditional step that compares the received IR value against a constant.
 * collectInformation marks IR_RX in the program config. validate rejects the step under the rc5 or
 * nec IR options; otherwise it range-checks Value against the width of the configured IrMode.
 * codegen emits an equal or not-equal jump to the true path, then the false-path code.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
	// Conditional Step: if(rx(d check value))
	// Format: 2-operand
	// Syntax: if(rx <op> <d>) {}

	/// <summary>
	/// Conditional rx
	/// </summary>
	internal class StepConditionalRx : StepConditionalBase
	{
		/// <summary>
		/// Constant to compare against; its valid range depends on the IR mode, e.g. 0 to 0xf in
		/// 4-bit mode.
		/// </summary>
		private int value;
		private ConditionalOpType opType;

		public int Value
		{
			get { return value; }
			set { this.value = value; }
		}

		public ConditionalOpType OpType
		{
			get { return opType; }
			set { opType = value; }
		}

		public override void collectInformation(IServiceProvider provider)
		{
			base.collectInformation(provider);
            provider.GetService<IProgramConfig>().Set(ConfigId.IR_RX);
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.validate(ec, provider);
			var service = provider.GetService<IOptionService>();

			if (service.IR == IR.rc5 || service.IR == IR.nec)
			{
				ec.Add(Location, QCodeErrorId.DISABLED_RX_BECAUSE_IR_OPTION);
				// Returns early, so a disabled receiver yields this one error and no range errors.
				return;
			}

			// Each mode allows 0 to 2^bits-1, so in 8-bit mode a Value of 0x100 is reported; an
			// IrMode outside these four is not range-checked.
			if (service.IrMode == IrBit.B4Bit)
			{
				if (Value < 0 || Value > 0xf)
					ec.Add(Location, QCodeErrorId.IR_VALUE_OUT_OF_BOUND_4Bits);
			}
			if (service.IrMode == IrBit.B8Bit)
			{
				if (Value < 0 || Value > 0xff)
					ec.Add(Location, QCodeErrorId.IR_VALUE_OUT_OF_BOUND_8Bits);
			}
			if (service.IrMode == IrBit.B12Bit)
			{
				if (Value < 0 || Value > 0xfff)
					ec.Add(Location, QCodeErrorId.IR_VALUE_OUT_OF_BOUND_12Bits);
			}
			if (service.IrMode == IrBit.B16Bit)
			{
				if (Value < 0 || Value > 0xffff)
					ec.Add(Location, QCodeErrorId.IR_VALUE_OUT_OF_BOUND_16Bits);
			}
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			var formatProvider = provider.GetService<INyasmFormatterProvider>();

			var nyasmCode = new NyasmCodeCollection();
			var expressionCollection =
				new NyasmExpressionCollection()
					.Add(FBG, new NyasmNumberExpression(value, 16, 4))
					.Add(PathUtils.ConvertToPathParameter(provider, TruePath.Text));

			// Only Equal and NotEqual emit a jump; the false-path code below is appended either
			// way.
			if (opType == ConditionalOpType.Equal)
				nyasmCode.AddCode(new NyasmCommand("M_QCI_JmpRxEquDat", expressionCollection));
			else if (opType == ConditionalOpType.NotEqual)
				nyasmCode.AddCode(new NyasmCommand("M_QCI_JmpRxNeqDat", expressionCollection));

			codegenFalsePath(nyasmCode, provider);

			return nyasmCode;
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
