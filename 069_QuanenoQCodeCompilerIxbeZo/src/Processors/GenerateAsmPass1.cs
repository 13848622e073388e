/*
 * Runs one assembler-generation pass by passing the build result, the services and the caller's
 * progress handler to a new AsmBuilder.
 */
using System;
using Quaneno.Core;
using System.Threading;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors {
	class GenerateAsmPass1 : IProcessor {
		public int ProgressFactor {
			get {
				return 10;
			}
		}


		public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress) {
			var bld = new AsmBuilder();
			bld.Build(result, provider, progress);
		}
	}
}
