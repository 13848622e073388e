/*
 * Compiles a break step into one M_QCI_Break command, records the BREAK_FG flag in the program
 * configuration, and rejects the step when it sits in FG.
 */
using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	class StepBreakFG : StepSystemFunction, INY4plusStep
	{
		public bool SupportsNY4plus {
			get { return true; }
		}

		public override void collectInformation(IServiceProvider provider)
		{
			IProgramConfigService cfgService = provider.GetService<IProgramConfigService>();
			cfgService.Set(ConfigId.BREAK_FG);
		}
		
		public override void validate(IServiceProvider provider)
		{
			IErrorCollect errorService = provider.GetService<IErrorCollect>();

			// When IsFg is true, an InvalidFunctionInFG error is added at the step's Location,
			// carrying its Name. Otherwise validation adds nothing.
			if (IsFg)
				errorService.Add(this.Location, QCodeErrorId.InvalidFunctionInFG, Name);
		}
		
		public override INyasmCode codegen(IServiceProvider provider)
		{
			return
				new NyasmCommand("M_QCI_Break");
		}

		/// <summary>
		/// These are the nine path types in which the step is forbidden. The same list appears in
		/// every step class here that overrides this property.
		/// </summary>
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
