/*
 * Emits M_QCI_CmpEn with arguments 0, 0 when no Clock is given. With a Clock it emits 1 followed
 * by a code derived from the clock frequency. A Clock also sets COMPARATOR_CAPTURE during
 * collection. Validation checks IO and the comparator option, then limits the clock to four
 * frequencies.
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
	internal class StepSystemFunctionCompOn : StepSystemFunction {
		public override void collectInformation(IServiceProvider provider) {
			IProgramConfigService constants = provider.GetService<IProgramConfigService>();

			// Only a clocked comparator sets the capture config; without a Clock the shared config
			// is left unchanged.
			if (this.Clock != null) {
				constants.Set(ConfigId.COMPARATOR_CAPTURE);
			}
		}


		public FrequencyModel Clock { get; set; }

		public override void validate(IErrorCollect ec, IServiceProvider provider) {
			IOptionService options = provider.GetService<IOptionService>();

			// The option check runs only when the board supports IO, so at most one of these two
			// errors appears.
			if (!options.Body.Supports(HardwareFunction.IO)) ec.Add(Location, QCodeErrorId.NO_ON_BOARD_IO);
			else if (!OptionSwitch.On.Equals(options.GetValue(OptionId.ONBOARD_USE_ANALOG_COMPARATOR_AS_IO))) {
				ec.Add(this.Location, QCodeErrorId.OPTION_NOT_SET_TO_CORRECT_LEVEL, "comparator");
			}

			if (this.Clock != null) {
				// The frequency is wrapped in a temporary constant Operand that carries the
				// clock's location, so errors point at the clock. The allowed values are 4000000,
				// 1000000, 250000 and 62500 Hz.
				ParameterRules.Apply(
					ParameterRules.Values(
						ParameterRules.OfType(SymbolType.CONSTANT),
						new[] { 4000000, 1000000, 250000, 62500 },
						"62.5kHz | 250KHz | 1MHz | 4MHz"
						),
					new Operand(this.Clock.FrequencyInHz) {
						Location = this.Clock.Location
					}
					).PopulateTo(ec);
			}
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			if (this.Clock == null)
				return new NyasmCommand("M_QCI_CmpEn", 0.AsExpression(), 0.AsExpression());

			// 4000000 gives 0 and each halving adds one, so 250000 gives 4 and 62500 gives 6; any
			// unlisted frequency leaves -1.
			int val = -1;
			switch (this.Clock.FrequencyInHz) {
				case 4000000: val = 0; break;
				case 2000000: val = 1; break;
				case 1000000: val = 2; break;
				case 500000: val = 3; break;
				case 250000: val = 4; break;
				case 125000: val = 5; break;
				case 62500: val = 6; break;
            }
	

			// For example, a 1 MHz clock emits M_QCI_CmpEn 1, 2.
			return new NyasmCommand("M_QCI_CmpEn", 1.AsExpression(), val.AsExpression());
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
