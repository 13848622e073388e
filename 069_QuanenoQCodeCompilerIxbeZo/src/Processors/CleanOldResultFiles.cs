/*
 * Deletes result files from an earlier build that share the source file's directory and base name,
 * so they cannot mix with the new output. It does nothing when intermediate files are kept.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Util;
using System;
using System.IO;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors {
	class CleanOldResultFiles : IProcessor {
		public int ProgressFactor {
			get {
				return 2;
			}
		}
		
		///<summary>ビルドに使用するファイル名が固定的であるため、前回ビルド結果と現在のビルド結果が混じらないように、同名の結果ファイルを確実に削除する。</summary>
		public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, System.Threading.CancellationToken cancel, IProgressHandler progress = null) {
			var config = provider.GetService<ICompileConfig>();
			var ec = provider.GetService<IErrorCollect>();
			if (config.KeepIntermediateFiles) return;


			var fileIo = provider.GetService<IFileIoService>();


			var targets = new[] {
				//コンパイラ結果
				".bin", ".htm",

				//bin編集モード結果
				"_SPI.bin", "_SPI_NY.bin",

				//マージ結果
				"_Pack.bin",

				//アクションモード結果
				"_SPI_NY.htm"

				//アセンブラ再出力モード結果
				//これは擬似アセンブラスクリプトをCreateBinとして再出力することは、たとえ成功しても結果はbinファイルだからあえて削除していない
			};

			foreach (var t in targets) {
				// Each suffix replaces the source extension. For example, source demo.qc with
				// _SPI.bin gives demo_SPI.bin in the same directory.
				var file = Path.Combine(Path.GetDirectoryName(fileIo.SourceFileName), Path.GetFileNameWithoutExtension(fileIo.SourceFileName) + t);
				// Files that do not exist are skipped.
				if (File.Exists(file)) {
					Utility.SafeDeleteFile(file);
				}
			}
		}
	}
}
