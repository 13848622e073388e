/*
 * Repeats the assembler-generation build with a new AsmBuilder, as the first pass does, but sends
 * its progress through a MessageFilterProgressHandler that wraps the caller's handler.
 */
using System;
using System.Threading;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors {
	class GenerateAsmPass2 : IProcessor {
		public int ProgressFactor {
			get {
				return 10;
			}
		}

		///<summary>アセンブラ生成は同等処理を2回行うので、Pass1と完了比が被らないようにする。</summary>
		public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress) {
			var bld = new AsmBuilder();
			bld.Build(result, provider, new MessageFilterProgressHandler(progress));
		}
	}
}
