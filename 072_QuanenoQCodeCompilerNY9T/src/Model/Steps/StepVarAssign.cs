/*
 * Compiles a one-to-one assignment step, lhs = rhs, by asking the variable-assign implement
 * service for the commands that realize it and delegating to them. collectInformation must run
 * first: it fills impls, which validate and codegen both read, and it passes the information pass
 * on to each found command. validate reports an error when no command was found or when the target
 * is a number, and adds PWM warnings for port or pin targets. codegen joins the commands' output.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps {

	internal class StepVarAssign : AbstractStepVarOp {
		/// <summary>
		/// Commands found for this assignment; stays unset until collectInformation runs.
		/// </summary>
		private IEnumerable<IOperandCommand> impls;

		public StepVarAssign(Quaneno.Core.ITextLocation loc, NY9TOperand lhs, NY9TOperand rhs)
			: base(loc) {
			Operands.Add(lhs);
			Operands.Add(rhs);
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			var nc = new NyasmCodeCollection().AddCode(impls.Select(o => {
				return o.Codegen(provider);
			}));

			// With more than one item the output is labelled and wrapped: two commands give
			// [comment "a=b", begin, c1, c2, end]. A single item is returned bare.
			if (nc.CodeCount > 1) {
				nc.InsertCode(0, new NyasmComment(string.Format("{0}={1}", Operands[0], Operands[1])));
				nc.InsertCode(1, NyasmBeginGroupCode.Instance);
				nc.AddCode(NyasmEndGroupCode.Instance);
			}
			return nc;
		}

		public override void collectInformation(System.IServiceProvider provider) {
			var ec = provider.GetService<IErrorCollect>();
			base.collectInformation(provider);
			var finder = provider.GetService<IVariableAssignImplementService>();
			this.impls = finder.FindImplements(provider, new AssignExpression {
				Lhs = new SingleVariableExpression {
					Op = Operands[0],
				},
				Rhs = new SingleVariableExpression {
					Op = Operands[1],
				}
			});

			foreach (var impl in impls) {
				impl.CollectInformation(provider);
			}
		}

		public override void validate(IErrorCollect ec, System.IServiceProvider provider) {
			base.validate(ec, provider);
			// An empty result means no implementation supports this operand combination, so the
			// step is reported instead of validating commands.
			if (impls.Any() == false) {
				ec.Add(Location, QCodeErrorId.ERROR_05_EXPR_01);
			} else {
				foreach (var impl in impls) {
					impl.Validate(ec, provider);
				}
			}

			// chcek for lhs can't be const
			var pins = provider.GetService<INY9TIoInfo>();
			var opts = provider.GetService<IOptionService>();

			if (Operands[0].NY9TType == NY9TSymbolType.NUMBER) {
				ec.Add(Location, QCodeErrorId.ERROR_06_IMPOSSBILE_CODE);
			}

			// The PWM checks run only on the NY9T group. A whole port warns only if all of its pins
			// are PWM; a single pin warns if it is a PWM output.
			if (opts.ChipSeries == ChipGroup.NY9TA) {
				if (Operands[0].NY9TType == NY9TSymbolType.PORT) {
					if (Operands[0].PortValue.IsAllPortPWM(pins)) {
						ec.Add(Location, QCodeErrorId.WARN_65_USE_PWM_PORT, Operands[0].PortValue.ToString());
					}
				} else if (Operands[0].NY9TType == NY9TSymbolType.PIN) {
					// A pin warns only when an entry in the pin table has the same port and feet
					// and is marked as a PWM output.
					if (pins.Pins.Any(o => o.Port == Operands[0].PinValue.Port && o.Feet == Operands[0].PinValue.Feet && o.Usage == NY9TSpecialUsage.PWM_OUTPUT)) {
						ec.Add(Location, QCodeErrorId.WARN_63_USE_NV4, Operands[0].PinValue.ToString());
					}
				}
			}
		}
	}
}
