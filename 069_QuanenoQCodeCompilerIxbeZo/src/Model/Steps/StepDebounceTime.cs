/*
 * Sets both debounce times from one value. It flags MATRIX_DEBOUNCE and DIRECT_DEBOUNCE in the
 * program configuration and checks only an upper bound. It then emits M_QCI_SetDKeyDb followed by
 * M_QCI_SetMKeyDb, both with the same argument.
 */
using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	class StepDebounceTime : StepSystemFunction, IStepDebounceTime, INY4plusStep
	{
		public bool SupportsNY4plus {
			get { return true; }
		}

		/// <summary>
		/// This is the single input of the step, read by both validate and codegen.
		/// </summary>
		public int TimeInUs { get; set; }

		public override void collectInformation(IServiceProvider provider)
		{
			IProgramConfigService cfgService = provider.GetService<IProgramConfigService>();
			cfgService.Set(ConfigId.MATRIX_DEBOUNCE);
			cfgService.Set(ConfigId.DIRECT_DEBOUNCE);
		}

		public override void validate(IServiceProvider provider)
		{
			IErrorCollect errorService = provider.GetService<IErrorCollect>();
			IOptionService optionService = provider.GetService<IOptionService>();
			
			// Only values above 1000000 are rejected. Unlike the direct and matrix debounce steps,
			// there is no multiple-of-4000 check here.
			if (TimeInUs > 1000000)
				errorService.Add(this.Location, QCodeErrorId.DebounceOutOfRange);
		}

		/// <summary>
		/// Both commands take TimeInUs / 1000 with integer division, so 8000 gives 8 and 1500 gives
		/// 1. The two commands always receive equal arguments.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider serviceProvider)
		{
			return
				
				new NyasmCodeCollection()
				.AddCode(
					new NyasmCommand("M_QCI_SetDKeyDb",
				        new INyasmExpression[] {(TimeInUs / 1000).AsExpression()}))
				.AddCode(
					new NyasmCommand("M_QCI_SetMKeyDb",
				        new INyasmExpression[] {(TimeInUs / 1000).AsExpression()}))
								
					;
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
