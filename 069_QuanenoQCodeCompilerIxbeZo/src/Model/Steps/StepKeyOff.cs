/*
 * Emits one M_QCI_KeyOff command and has nothing to validate. It marks ConfigId.KEY_ON in the
 * program configuration, the same flag StepKeyOn sets, so either step turns that flag on.
 */
using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	class StepKeyOff : Step, INY4plusStep
    {
		public bool SupportsNY4plus { get { return true; } }

        public override void collectInformation(IServiceProvider provider)
		{
			IProgramConfigService cfgService = provider.GetService<IProgramConfigService>();
            cfgService.Set(ConfigId.KEY_ON);
        }

		/// <summary>
		/// Empty because the step carries no parameters to check.
		/// </summary>
		public override void validate(IServiceProvider provider)
		{
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
			return
				new NyasmCommand("M_QCI_KeyOff");
		}

		/// <summary>
		/// The same nine forbidden path types as the key, audio, debounce and wait steps here.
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
