/*
 * Emits M_QCI_CmpDis with no arguments and collects nothing. Validation requires on-board IO and
 * the analog-comparator-as-IO option switched on.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
	internal class StepSystemFunctionCompOff : StepSystemFunction {
		public override void collectInformation(IServiceProvider provider) {
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider) {
			IOptionService options = provider.GetService<IOptionService>();

			// The early return means the option check runs only on boards with IO, so at most one
			// error is reported.
			if (!options.Body.Supports(HardwareFunction.IO)) {
				ec.Add(Location, QCodeErrorId.NO_ON_BOARD_IO);
				return;
			}

			// Calling Equals on OptionSwitch.On tolerates a null option value, which simply counts
			// as not On; "comparator" names the option in the error.
			if (!OptionSwitch.On.Equals(options.GetValue(OptionId.ONBOARD_USE_ANALOG_COMPARATOR_AS_IO))) {
				ec.Add(this.Location, QCodeErrorId.OPTION_NOT_SET_TO_CORRECT_LEVEL, "comparator");
			}
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			return new NyasmCommand("M_QCI_CmpDis");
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
