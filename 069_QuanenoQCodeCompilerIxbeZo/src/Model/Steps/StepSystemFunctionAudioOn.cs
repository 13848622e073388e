/*
 * Emits one M_QCI_AudioOn command. It records no configuration flag and performs no validation,
 * but it is forbidden in the same nine path types as the other system steps.
 */
using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	class StepSystemFunctionAudioOn : StepSystemFunction, INY4plusStep
	{
		public bool SupportsNY4plus {
			get { return true; }
		}

		/// <summary>
		/// Empty: nothing is recorded in the program configuration for this step.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{
		}
		
		public override void validate(IServiceProvider provider)
		{
		}
		
		public override INyasmCode codegen(IServiceProvider provider)
		{
			return
				new NyasmCommand("M_QCI_AudioOn");
		}

		/// <summary>
		/// The path types where this step is forbidden, identical to StepSystemFunctionAudioOff.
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
