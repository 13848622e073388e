/*
 * Emits M_QCI_TmrRead with one page and name pair per byte register and two pairs per word
 * register. Operands arrive through AddOperands, which creates the list lazily, and Operands reads
 * an absent list as empty. Collection resolves each operand. Validation checks IO and the
 * comparator option, then applies an 8-bit-width rule that allows register and word register
 * types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
	internal class StepSystemFunctionCompRead : StepSystemFunction {
		/// <summary>
		/// This stays null until AddOperands is first called.
		/// </summary>
		private List<Operand> ops;

		public StepSystemFunctionCompRead() {
		}

		/// <summary>
		/// Repeated calls accumulate operands, and the method returns this so calls can be chained.
		/// </summary>
		public StepSystemFunction AddOperands(IEnumerable<Operand> ops) {
			if (this.ops == null) {
				this.ops = new List<Operand>();
			}

			this.ops.AddRange(ops);
			return this;
		}

		public IEnumerable<Operand> Operands {
			get {
				if (ops == null) {
					return Enumerable.Empty<Operand>();
				}

				return ops;
			}
		}

		public override void collectInformation(IServiceProvider provider) {
			IOperandService o = provider.GetService<IOperandService>();

			foreach (Operand op in Operands) {
				o.FindOperand(op);
			}
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider) {
			IOptionService options = provider.GetService<IOptionService>();

			if (!options.Body.Supports(HardwareFunction.IO)) {
				ec.Add(Location, QCodeErrorId.NO_ON_BOARD_IO);
			} else if (!OptionSwitch.On.Equals(options.GetValue(OptionId.ONBOARD_USE_ANALOG_COMPARATOR_AS_IO))) {
				ec.Add(this.Location, QCodeErrorId.OPTION_NOT_SET_TO_CORRECT_LEVEL, "comparator");
			}

			// The width rule is skipped when no operands were ever added.
			if (ops != null) {
				ParameterRules.Apply(ParameterRules.Bitwidth(
											ParameterRules.OfType(SymbolType.REGISTER, SymbolType.WORD_REGISTER),
											8),
											ops
											).PopulateTo(ec);
			}
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			IRegisterService r = provider.GetService<IRegisterService>();
			List<INyasmExpression> paras = new List<INyasmExpression>();

			// Operands of any other type add no arguments.
			foreach (Operand op in Operands) {
				switch (op.Type) {
					case SymbolType.REGISTER: {
						Register reg = r.GetRegisterByName(op.RegisterValue);
						// Each byte register is inserted at the front. Byte registers a then b
						// therefore yield b's page and name, then a's, and then any word-register
						// pairs.
						paras.InsertRange(0, new INyasmExpression[] {
							reg.Page.AsExpression(),
							op.RegisterValue.AsExpression()
						});
						break;
					}

					case SymbolType.WORD_REGISTER: {
						// A word register w is looked up as its halves "wh" and "wl". It is
						// emitted low half first with uppercase names: page of wl, "wL", page of
						// wh, "wH".
						Register reg = r.GetRegisterByName(op.RegisterValue + "h");
						Register reg2 = r.GetRegisterByName(op.RegisterValue + "l");
						paras.AddRange(new INyasmExpression[] {
							reg2.Page.AsExpression(),
							(op.RegisterValue + "L").AsExpression(),
							reg.Page.AsExpression(),
							(op.RegisterValue + "H").AsExpression()
						});
						break;
					}
				}
			}

			// With no operands, the macro is emitted with an empty argument list.
			return new NyasmCommand("M_QCI_TmrRead", paras);
		}

		/// <summary>
		/// This uses the same eight forbidden path types as the other comparator steps.
		/// </summary>
		protected override IEnumerable<PathType> ForbiddenInPaths {
			get {
				return new[] { PathType.COUNTER, PathType.KEYPADINTERRUPT, PathType.TIMER, PathType.COMPARATOR, PathType.SYNC1, PathType.SYNC2, PathType.EFFECT1, PathType.EFFECT2 };
			}
		}
	}
}
