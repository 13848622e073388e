/*
 * Implements the bin-file generation interface without encoding anything: Build returns the
 * project's default result, and the QC and code-build methods return at once.
 */
using System;
using System.Threading;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.SpiEncoder.Core
{
	/// <summary>
	/// 表面上 SPI 專案還是有編碼音調，但不需真的實際編碼時使用之空實作。
	/// </summary>
	internal class Null_BinFileGenerater : IBinFileGenerate
	{
		public BuildProjectResult Build(string path, SpiEncoderProject project, BuildProjectConfigure configure)
			=> BuildProjectResult.DefaultValue(project);

		/// <summary>
		/// Writes no QC file, whatever export type or download flag is passed.
		/// </summary>
		public void GenerateDemoQc(SpiEncoderProject project, string qcFilePath, string spiProjectPath, ExportTypes exportTypes = ExportTypes.WithoutBinFile, bool download = false)
		{

		}

		/// <summary>
		/// Does no work, so the cancellation token is never checked.
		/// </summary>
		public void QCodeBuild(SpiEncoderProject project, string qcFilePath, string spiProjectPath, string spiBinFilePath, string toolName, CancellationToken cancellationToken)
		{

		}

		public event EventHandler<System.ComponentModel.ProgressChangedEventArgs> ProgressChanged;
	}
}
