/*
 * Emits a single M_QCI_TmrDis macro with no arguments and marks COUNTER in the shared program
 * config during collection. Validation rejects boards without on-board IO and programs where TIMER
 * is already set.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
	internal class StepSystemFunctionCompCntOff : StepSystemFunction {
		public override void collectInformation(IServiceProvider serviceProvider) {
			serviceProvider.GetService<IProgramConfigService>().Set(ConfigId.COUNTER);
		}

		public override void validate(IErrorCollect ec, IServiceProvider serviceProvider) {
			IOptionService options = serviceProvider.GetService<IOptionService>();
			IProgramConfigService constants = serviceProvider.GetService<IProgramConfigService>();

			// The two checks are independent, so one step can report both errors.
			if (!options.Body.Supports(HardwareFunction.IO)) ec.Add(Location, QCodeErrorId.NO_ON_BOARD_IO);
			// TIMER is read from the shared config that other steps fill, so this catches timer
			// and counter use in the same program.
			if (constants.IsAnySet(ConfigId.TIMER)) ec.Add(Location, QCodeErrorId.USING_TIMER_WITH_COUNTER);
		}

		public override INyasmCode codegen(IServiceProvider serviceProvider) {
			return new NyasmCommand("M_QCI_TmrDis");
		}

		/// <summary>
		/// These eight path types reject the step, and the comparator and wait steps below use the
		/// same list.
		/// </summary>
		protected override IEnumerable<PathType> ForbiddenInPaths {
			get { 
				return new[] { PathType.COUNTER, PathType.KEYPADINTERRUPT, PathType.TIMER, PathType.COMPARATOR, PathType.SYNC1, PathType.SYNC2, PathType.EFFECT1, PathType.EFFECT2 };
			}
		}

	}
}
