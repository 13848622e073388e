/*
 * Compiles a division step in two shapes. With three operands, operand 0 = operand 1 / operand 2;
 * with four, operands 0 and 1 together receive operand 2 / operand 3. collectInformation builds
 * the matching assignment for the variable-divide implement service, stores the found commands for
 * validate and codegen, and marks the program configuration with DIVIDE. validate also adds an
 * error inside interrupts and, on bodies 0007, 0008 and 0011, for any 8-bit register operand.
 * ForbiddenPaths gives the base class five path types.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using NyAsmFactory = Quaneno.Core.MaskRomId;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps {
	internal class StepVarOpDivide : AbstractStepVarOp {
		private IEnumerable<IOperandCommand> impls;

		public StepVarOpDivide(Quaneno.Core.ITextLocation loc, NY9TOperand op1,
			NY9TOperand op2, NY9TOperand op3, NY9TOperand op4)
			: base(loc) {
			Operands.Add(op1);
			Operands.Add(op2);
			Operands.Add(op3);
			Operands.Add(op4);
		}
		public StepVarOpDivide(Quaneno.Core.ITextLocation loc, NY9TOperand op1,
			NY9TOperand op2, NY9TOperand op3)
			: base(loc) {
			Operands.Add(op1);
			Operands.Add(op2);
			Operands.Add(op3);
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			var nc = new NyasmCodeCollection().AddCode(impls.Select(o => {
				return o.Codegen(provider);
			}));


			if (nc.CodeCount > 1) {
				// The comment text follows the operand count: "a=b/c" for three operands,
				// "[a,b]=c/d" for four.
				nc.InsertCode(0, new NyasmComment((Operands.Count == 3) ?
						   string.Format("{0}={1}/{2}", Operands[0], Operands[1], Operands[2]) :
						   string.Format("[{0},{1}]={2}/{3}", Operands[0], Operands[1], Operands[2], Operands[3]
				)))
				.InsertCode(1, NyasmBeginGroupCode.Instance);

				nc.AddCode(NyasmEndGroupCode.Instance);
			}
			return nc;
		}

		public override void collectInformation(System.IServiceProvider provider) {
			base.collectInformation(provider);
			var finder = provider.GetService<IVariableDivideImplementService>();

			// Four operands put operands 0 and 1 into a multiple-variable target; any other count
			// is treated as the three-operand form.
			if (Operands.Count == 4) {
				this.impls = finder.FindImplements(provider, new AssignExpression {
					Lhs = new MultipleVariableExpression()
						.Add(Operands[0])
						.Add(Operands[1]),
					Rhs = new DivideExpression {
						Lhs = Operands[2],
						Rhs = Operands[3]
					}
				});
			} else {
				this.impls = finder.FindImplements(provider, new AssignExpression {
					Lhs = new SingleVariableExpression { Op = Operands[0] },
					Rhs = new DivideExpression {
						Lhs = Operands[1],
						Rhs = Operands[2]
					}
				});
			}

			foreach (var impl in impls) {
				impl.CollectInformation(provider);
			}

			var progConfig = provider.GetService<IProgramConfig>();
			// Set after the commands are collected, for every divide step whether or not any
			// command was found.
			progConfig.Set(ConfigId.DIVIDE);
		}

		public override void validate(IErrorCollect ec, System.IServiceProvider provider) {
			base.validate(ec, provider);
			if (impls.Any()) {
				foreach (var impl in impls) {
					impl.Validate(ec, provider);
				}
			} else {
				ec.Add(Location, QCodeErrorId.ERROR_05_EXPR_01);
			}

			var opt = provider.GetService<IOptionService>();

			if (InInterrupt) {
				ec.Add(Location, QCodeErrorId.ERROR_50_UNSUPPORT_CMD, "divide command");
			}

			// Operand 3 is read only when present, so a three-operand divide on these bodies
			// checks indexes 0 to 2.
			if (opt.Body.Id == NyAsmFactory.Body0007
				|| opt.Body.Id == NyAsmFactory.Body0008
				|| opt.Body.Id == NyAsmFactory.Body0011) {
				if (Operands[0].NY9TType == NY9TSymbolType.REGISTER8 ||
					Operands[1].NY9TType == NY9TSymbolType.REGISTER8 ||
					Operands[2].NY9TType == NY9TSymbolType.REGISTER8 ||
					(Operands.Count > 3 && Operands[3].NY9TType == NY9TSymbolType.REGISTER8)) {

					ec.Add(Location, QCodeErrorId.ERROR_05_EXPR_01);
				}
			}
		}

		protected override IEnumerable<PathType> ForbiddenPaths {
			get {
				// A new array is built on every read.
				return new PathType[]{
					PathType.CALL, PathType.GOTO, PathType.IF_BODY,
					PathType.IF_ELSE, PathType.IF_BODY_BLOCK
				};
			}
		}
	}
}
