/*
 * The matrix counterpart of the direct debounce step. It flags MATRIX_DEBOUNCE, applies the same
 * range and multiple-of-4000 checks to TimeInUs, and emits one M_QCI_SetMKeyDb command.
 */
using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	class StepMatrixDebounceTime : StepSystemFunction, IStepDebounceTime, INY4plusStep
	{
		public bool SupportsNY4plus {
			get { return true; }
		}

		public int TimeInUs { get; set; }

		public override void collectInformation(IServiceProvider provider)
		{
			IProgramConfigService cfgService = provider.GetService<IProgramConfigService>();
			cfgService.Set(ConfigId.MATRIX_DEBOUNCE);
		}

		public override void validate(IServiceProvider provider)
		{
			IErrorCollect errorService = provider.GetService<IErrorCollect>();
			IOptionService optionService = provider.GetService<IOptionService>();
			
			// A value over 1000000 reports DebounceOutOfRange and skips the multiple check. The
			// value 1000000 itself passes both checks, since it equals 250 × 4000.
			if (TimeInUs > 1000000)
				errorService.Add(this.Location, QCodeErrorId.DebounceOutOfRange);
			
			else if (TimeInUs % 4000 != 0)
				errorService.Add(this.Location, QCodeErrorId.DebounceOutOfMultiply);
			
		}

		/// <summary>
		/// Integer division by 1000 turns an accepted 8000 into the argument 8.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider serviceProvider)
		{

			return new NyasmCommand("M_QCI_SetMKeyDb",
				        new INyasmExpression[] {(TimeInUs / 1000).AsExpression()});

						
		}

		protected override IEnumerable<PathType> ForbiddenInPaths {
			get {
				return new PathType[] {
					PathType.Init,
					PathType.Clock,
					PathType.ATB1,
					PathType.ATB2,
					PathType.Power,
					PathType.ModOnEvent,
					PathType.ModOffEvent,
					PathType.ENV1OnEvent,
					PathType.ENV1OffEvent
				};
			}
		}
	}
}
