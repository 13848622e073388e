/*
 * Declares the settings an assembler run reads, such as checksum and debug-info switches, include
 * and library paths, output naming and type, the error message service and a cancellation token,
 * along with four notification events.
 */
using Quaneno.Assembly.Asm;
using Quaneno.Assembly.Manager;
using Quaneno.Assembly.Service;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Threading;
using Quaneno.Assembly.Asm.Configs;

namespace Quaneno.Assembly {
	public interface IConfig {
		bool CodeChecksum { get; }
		bool ProgramChecksum { get; }
		bool UnlockRsvMem { get; }
		/// <summary>
		/// DebugInfo is the only property with a setter, so a consumer can change it through this
		/// interface.
		/// </summary>
		bool DebugInfo { set; get; }
		int DebugInfoFormat { get; }
		bool NoLinker { get; }
		List<int> DisableWarning { get; }
		string OutputDir { get; }
		string FinalOutputName { get; }
		MaskRomId IcBody { get; }
		List<string> IncludePath { get; }
		List<IRiffFormatSerializable> ExternalChunk { get; }
		string LibarayPath { get; }
		bool NoCfgBlk { get; }
		string CbFileName { get; }
		bool CbPredefine { get; }
		List<string> LicenseFile { get; }
		bool PackageTestMode { get; }
		bool GenerateCinit { get; }
		CancellationToken CancellationToken { get; }
		string LinkScriptFile { get; }
		bool IxbeZo_OptimizeMPG { get; }
		OutputFileType OutputFileType { get; }
		string OrigCommandLine { get; }
		bool PreScanMacro { get; }
		string HostTool { get; }
		string NYASM_Name { get; }
		string NYASM_Company { get; }
		ProductVersion NYASM_Version { get; }
		IErrorMessageService ErrorMessageService { get; }
		Dictionary<string, int> ExternDefinition { get; }

		/// <summary>
		/// Each event is paired with an On* method below that takes the same sender and argument.
		/// The exception is OnAssembleFileEnd, which takes a file name string instead.
		/// </summary>
		event EventHandler<AsmProgressArg> ProgressChange;
		event EventHandler<AsmMessageArg> WarningOrError;
		event EventHandler<LinkerMessageArgs> LinkerMessage;
		event EventHandler<AsmProgressArg> AssembleFileEnd;

		void OnProgressChange(object sender, AsmProgressArg progressArg);
		void OnWarningOrError(object sender, AsmMessageArg msg);
		void OnLinkerMessage(object sender, LinkerMessageArgs msg);
		void OnAssembleFileEnd(object sender, string fname);
	}
}
