/*
 * Emits one M_QCI_KeyOn command, performs no validation, and marks ConfigId.KEY_ON in the program
 * configuration. StepKeyOff sets the same flag.
 */
using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	class StepKeyOn : Step, INY4plusStep
    {
		public bool SupportsNY4plus { get { return true; } }

        public override void collectInformation(IServiceProvider provider)
		{
			IProgramConfigService cfgService = provider.GetService<IProgramConfigService>();
            cfgService.Set(ConfigId.KEY_ON);
        }

		/// <summary>
		/// Nothing to check, since the step has no parameters of its own.
		/// </summary>
		public override void validate(IServiceProvider provider)
		{
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
		    return
		        new NyasmCommand("M_QCI_KeyOn");
		}

		/// <summary>
		/// These are the path types where a key-on step is forbidden. The list is identical to
		/// StepKeyOff's.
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
