/*
 * Models a multiply step in two shapes: three operands meaning op1 = op2 * op3, or four meaning
 * the pair [op1, op2] = op3 * op4. The constructor chosen fixes the operand count, and
 * collectInformation uses that count to build either a single-variable or a two-variable
 * assignment for the multiply implement service, with each returned command collecting its own
 * information. It also always sets the VAROP_MULTIPLY config flag. validate and codegen then work
 * on the stored commands as the other variable-operation steps do. The step is also barred from
 * eight path types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
	internal class StepVarOpPairMultiply : AbstractStepVarOp
	{
		/// <summary>
		/// The four-operand form stores the two result operands first, then the two factors.
		/// </summary>
		public StepVarOpPairMultiply(ITextLocation loc, Operand op1, Operand op2, Operand op3, Operand op4)
			: base(loc)
		{
			Operands.Add(op1);
			Operands.Add(op2);
			Operands.Add(op3);
			Operands.Add(op4);
		}

		/// <summary>
		/// The three-operand form stores the result first, then the two factors.
		/// </summary>
		public StepVarOpPairMultiply(ITextLocation loc, Operand op1, Operand op2, Operand op3)
			: base(loc)
		{
			Operands.Add(op1);
			Operands.Add(op2);
			Operands.Add(op3);
		}

		/// <summary>
		/// Set only by one of the two branches in collectInformation; any other operand count would
		/// leave it null.
		/// </summary>
		private IEnumerable<IOperandCommand> impls;

		// ------------------------------------------------------------

		public override void collectInformation(IServiceProvider serviceProvider)
		{
			base.collectInformation(serviceProvider);

			IVariableMultiplyImplementService service = serviceProvider.GetService<IVariableMultiplyImplementService>();

			// Operands.Count selects the expression shape: with four, the left side is a
			// MultipleVariableExpression of Operands[0] and Operands[1].
			if (Operands.Count == 4) {
				// op1 op2 = op3 * op4
				impls = service.FindImplements(serviceProvider, new AssignExpression {
					Lhs = new MultipleVariableExpression().Add(Operands[0]).Add(Operands[1]),
					Rhs = new MultiplyExpression {
						Lhs = Operands[2],
						Rhs = Operands[3],
					},
				});

				foreach (IOperandCommand o in impls) {
					o.CollectInformation(serviceProvider);
				}
			} else if (Operands.Count == 3) {
				// With three, the left side is a single variable and Operands[1] and Operands[2]
				// are the factors.
				impls = service.FindImplements(serviceProvider, new AssignExpression {
					Lhs = new SingleVariableExpression {
						Op = Operands[0],
					},
					Rhs = new MultiplyExpression {
						Lhs = Operands[1],
						Rhs = Operands[2],
					},
				});

				foreach (IOperandCommand o in impls) {
					o.CollectInformation(serviceProvider);
				}
			}

			// The multiply flag is set whatever the operand count, even if no implementing command
			// was found.
			serviceProvider.GetService<IProgramConfigService>().Set(ConfigId.VAROP_MULTIPLY);
		}

		public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
		{
			base.validate(ec, serviceProvider);

			// An empty set yields one generic error at the step location; otherwise each command
			// validates itself.
			if (impls.Any()) {
				foreach (IOperandCommand c in impls) {
					c.Validate(ec, serviceProvider);
				}
			} else {
				ec.Add(Location, QCodeErrorId.GenericVariableOperationCommandParameterError);
			}
		}

		public override INyasmCode codegen(IServiceProvider serviceProvider)
		{
			var ret = new List<INyasmCode>(impls.Select(o=>o.Codegen(serviceProvider)));

			if (ret.Count > 1) {
				// The group comment follows the operand count, for example "x=a*b" for three
				// operands or "[h,l]=a*b" for four. It is added only when there are two or more
				// commands.
				ret.Insert(0, new NyasmComment(Operands.Count == 3 ?
					string.Format("{0}={1}*{2}", Operands[0], Operands[1], Operands[2]) :
					string.Format("[{0},{1}]={2}*{3}", Operands[0], Operands[1], Operands[2], Operands[3])
				));
				ret.Insert(1, NyasmBeginGroupCode.Instance);
				ret.Add(NyasmEndGroupCode.Instance);
			}

			return new NyasmCodeCollection().AddCode(ret);
		}

		/// <summary>
		/// Unlike the other variable-operation steps in this set, multiply declares its forbidden
		/// path types, the same eight the pause and voice steps use.
		/// </summary>
		protected override IEnumerable<PathType> ForbiddenInPaths {
			get {
				return new PathType[] {
					PathType.Call,
					PathType.Switch,
					PathType.Once,
					PathType.ResetSingles,
					PathType.If,
					PathType.Else,
					PathType.ElseIf,
					PathType.End,
				};
			}
		}
	}
}
