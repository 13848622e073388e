/*
 * Emits M_QCI_TmrEn with a fixed first argument of 1 and the operand's number as the second.
 * Collection resolves the operand when present and marks COUNTER in the shared config. Validation
 * adds the IO and timer-conflict checks plus a rule that the operand be a constant from 1 to 256.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System.Linq;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
	internal class StepSystemFunctionCompCntOn : StepSystemFunction {

		public Operand Operand { get; set; }

		public override void collectInformation(IServiceProvider serviceProvider) {
			var os = serviceProvider.GetService<IOperandService>();

			// Operand may be null here, and it is resolved only when present.
			if (Operand != null) {
				os.FindOperand(Operand);
			}

			serviceProvider.GetService<IProgramConfigService>().Set(ConfigId.COUNTER);
		}

		public override void validate(IErrorCollect ec, IServiceProvider serviceProvider) {
			IOptionService options = serviceProvider.GetService<IOptionService>();
			IProgramConfigService constants = serviceProvider.GetService<IProgramConfigService>();

			if (!options.Body.Supports(HardwareFunction.IO)) ec.Add(Location, QCodeErrorId.NO_ON_BOARD_IO);
			if (constants.IsAnySet(ConfigId.TIMER)) ec.Add(Location, QCodeErrorId.USING_TIMER_WITH_COUNTER);

			serviceProvider.GetService<IOperandService>().ValidateOperand(Operand);
			// The operand must be a constant symbol in the range 1 to 256, and any rule failures
			// are copied into ec.
			ParameterRules.Apply(
				ParameterRules.Range(
					ParameterRules.OfType(SymbolType.CONSTANT),
					1, 
					256),
				Operand
				).PopulateTo(ec);
		}

		public override INyasmCode codegen(IServiceProvider serviceProvider) {
			// For an operand of 10 this emits M_QCI_TmrEn 1, 10; NumberValue is read directly, so
			// Operand must be set by now.
			return new NyasmCommand("M_QCI_TmrEn", 1.AsExpression(), Operand.NumberValue.AsExpression());
		}

		/// <summary>
		/// This uses the same eight forbidden path types as the counter-off step.
		/// </summary>
		protected override IEnumerable<PathType> ForbiddenInPaths {
			get { 
				return new[] { PathType.COUNTER, PathType.KEYPADINTERRUPT, PathType.TIMER, PathType.COMPARATOR, PathType.SYNC1, PathType.SYNC2, PathType.EFFECT1, PathType.EFFECT2 };
			}
		}
	}
}
