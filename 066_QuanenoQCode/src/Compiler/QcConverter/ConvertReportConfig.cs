/*
 * Carries everything ConvertReportGenerator reads to build a report. The collection properties
 * default to empty arrays, so the generator can test them with Any() without null checks, while
 * Tool, OutputStream and TargetBody start unset and must be supplied.
 */
using System;
using System.Collections.Generic;

using Quaneno.Core;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Compiler.QcConverter
{
	internal class ConvertReportConfig
	{
		public Lang Lang { get; set; }
		public string SourceFileName { get; set; } = string.Empty;
		public IEnumerable<string> ConvertedFiles { get; set; } = new string[0];
		public string ConvertedPath { get; set; } = string.Empty;
		public IEnumerable<Tuple<PinName, PinName>> PinRemapping { get; set; } = new Tuple<PinName, PinName>[0];
		public string Tool { get; set; }
		public DateTime Date { get; set; }
		public System.IO.Stream OutputStream { get; set; }
		public IMaskRom TargetBody { get; set; }
		public IEnumerable<QcConvertMessage> Messages { get; set; } = new QcConvertMessage[0];
	}
}
