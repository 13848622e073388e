/*
 * Holds the output folder, output file name and chip family for one conversion, and lets the
 * converter report its progress to subscribers through ProgressChanged.
 */
using Quaneno.Core;
using System;
using System.ComponentModel;

namespace Quaneno.Audio.Idb3
{
	/// <summary>
	/// Idb文件转换配置
	/// </summary>
	public class ConvertIdbSettings
	{
		/// <summary>
		/// 输出目录
		/// </summary>
		public string OutputDirectory { get; set; } = string.Empty;

		/// <summary>
		/// 输出的文件名
		/// </summary>
		public string OutputFileName { get; set; } = string.Empty;

		/// <summary>
		/// 芯片系列 默认G81
		/// </summary>
		public ChipFamily ChipFamily { get; set; } = ChipFamily.G81;

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		internal void RaiseProgressChanged(double percentage, object userState = null)
		{
			// The percentage is cut to an int, so 37.9 is reported as 37.
			var e = new ProgressChangedEventArgs((int)percentage, userState);
			ProgressChanged?.Invoke(this, e);
		}
	}
}
