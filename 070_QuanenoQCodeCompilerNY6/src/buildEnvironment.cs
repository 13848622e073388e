/*
 * Holds the per-build settings and shared state: input and output providers, the target directory,
 * derived output paths, the program being compiled and the service container bound to it. Both
 * constructors create a fresh program whose Context points back here. They then wrap it in a
 * thread-safe service container and register a user-file lookup rooted at the source file's
 * directory. Replacing CurrentProgram rebuilds that container, so services set on the previous one
 * do not carry over.
 */
using System;
using System.Threading;
using System.IO;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Service.details;
using Quaneno.Resources;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.QCode.Compiler.NY6
{
	internal class BuildEnvironment : IBuildEnvironment {
		/// <summary>
		/// Readonly flags that are never assigned stay false. The first constructor always sets
		/// both to true, and the second sets each only when its option bit is present.
		/// </summary>
		internal readonly bool CleanFiles;
		internal readonly bool GenerateResources;
		internal readonly string WorkingFileName = "";
		private string targetDirectory = "";
		internal List<string> GarbageFiles;
		private QCodeProgram currentProgram;
		internal Dictionary<string, string> MdbEntries = new Dictionary<string, string>();
		private Quaneno.Resources.IResourceConverter resources;

		// 6*1: (NY6-August) added for UserRam Start Address
		// NY6 USER Page#0 ~ Page#5
		internal Tuple<int, int, int, int, int, int> NY6UserRamStartAddress = new Tuple<int, int, int, int, int, int>(8, 8, 8, 8, 8, 8);

		public IOutputWriterProvider AsmOutput;
		public IOutputWriterProvider UserRamHeaderOutput;
		public IInputStreamProvider QcInput;
		public IServiceContainer ServiceProvider;

		/// <summary>
		/// cancellation token. 현재는 사용되지 않음
		/// </summary>
		public CancellationToken CancelToken = CancellationToken.None;
		public string CbFilename;

		public BuildEnvironment(string filename, string targetDir, IOutputWriterProvider asmOutput, IInputStreamProvider qcInput) {
			CleanFiles = true;
			GenerateResources = true;
			WorkingFileName = filename;
			targetDirectory = targetDir;
			GarbageFiles = new List<string>();

			currentProgram = new QCodeProgram();
			currentProgram.Context = this;

			AsmOutput = asmOutput;
			QcInput = qcInput;
			// TargetDirectory reads targetDirectory, so the assignment above must come first. For
			// example, filename "src/game.qc" with target "out" gives CbFilename "out/game.cb".
			UserRamHeaderOutput = new FileOutputWriterProvider(Path.Combine(TargetDirectory, "UserRam.h"));
			CbFilename = Path.Combine(TargetDirectory, Path.GetFileName(Path.ChangeExtension(filename, ".cb")));
			ServiceProvider = new ThreadSafeServiceContainer(new ServiceContainer(new NY6ServiceProvider(currentProgram)));
			// this code will be not thread-safe if QcInput is stdin.
			ServiceProvider.Set(typeof(IFindUserFileService), new FindUserFileService(Path.GetDirectoryName(WorkingFileName)));
		}

		/// <summary>
		/// 우선 게임 프로그램을 만든 다음.. 실제 소스 파일 리딩하면서, 빌드 시스템 구조 진행함.
		/// </summary>
		public BuildEnvironment(string filename, string targetDir, CompileOption options, IOutputWriterProvider asmOutput, IInputStreamProvider qcInput) {
			if ((options & CompileOption.CLEAN_FILES) == CompileOption.CLEAN_FILES)
				CleanFiles = true;
			if ((options & CompileOption.GENERATE_RESOURCES) == CompileOption.GENERATE_RESOURCES)
				GenerateResources = true;

			WorkingFileName = filename;
			// With USE_QC_FILE_DIRECTORY the targetDir argument is ignored and outputs go beside
			// the source file.
			if ((options & CompileOption.USE_QC_FILE_DIRECTORY) == CompileOption.USE_QC_FILE_DIRECTORY) {
				targetDirectory = Path.GetDirectoryName(filename);
			} else {
				targetDirectory = targetDir;
			}

			GarbageFiles = new List<string>();

			currentProgram = new QCodeProgram();
			currentProgram.Context = this;
			if ((options & CompileOption.DEBUG_MODE) == CompileOption.DEBUG_MODE)
				currentProgram.IsDebugMode = true;
			else
				currentProgram.IsDebugMode = false;
			AsmOutput = asmOutput;
			QcInput = qcInput;
			UserRamHeaderOutput = new FileOutputWriterProvider(Path.Combine(TargetDirectory, "UserRam.h"));
			CbFilename = Path.Combine(TargetDirectory, Path.GetFileName(Path.ChangeExtension(filename, ".cb")));
			ServiceProvider = new ThreadSafeServiceContainer(new ServiceContainer(new NY6ServiceProvider(currentProgram)));
			// this code will be not thread-safe if QcInput is stdin.
			ServiceProvider.Set(typeof(IFindUserFileService), new FindUserFileService(Path.GetDirectoryName(WorkingFileName)));
		}

		public IQCodeProgram CurrentProgram
		{
			get
			{
				return currentProgram;
			}
			set
			{
				// The cast yields null for any implementation that is not a QCodeProgram, and that
				// null is what the new service provider receives.
				currentProgram = value as QCodeProgram;
				ServiceProvider = new ThreadSafeServiceContainer(new ServiceContainer(new NY6ServiceProvider(currentProgram)));
				// this code will be not thread-safe if QcInput is stdin.
				ServiceProvider.Set(typeof(IFindUserFileService), new FindUserFileService(Path.GetDirectoryName(WorkingFileName)));
			}
		}
		public string TargetDirectory
		{
			get { return targetDirectory; }
		}
		public void AddMdbEntry(MdbEntry entry)
		{
			// Dictionary.Add throws ArgumentException when the same label is added twice.
			MdbEntries.Add(entry.Label, entry.FileName);
		}
		/// <summary>
		/// Rooted paths pass through unchanged, and relative ones resolve against the source file's
		/// directory. For example, "C:\proj\main.qc" with "snd\a.wav" gives "C:\proj\snd\a.wav". If
		/// that directory is null, the name is returned as given.
		/// </summary>
		public string FindUserFile(string filename)
		{
			var bd = Path.GetDirectoryName(WorkingFileName);
			if (Path.IsPathRooted(filename))
				return filename;
			return Path.Combine(bd ?? string.Empty, filename);
		}


		internal IResourceConverter ResourceManager
		{
			get
			{
				return resources;
			}
			set
			{
				resources = value;
			}
		}

		/// <summary>
		/// Replaces all six per-page start addresses at once, since the tuple is immutable. Each
		/// page defaults to 8.
		/// </summary>
		public void SetNY6UserRamStartAddress(int Page0Start, 
			int Page1Start, int Page2Start, int Page3Start, int Page4Start, int Page5Start)
		{
			NY6UserRamStartAddress = new
				Tuple<int, int, int, int, int, int>(Page0Start, Page1Start, Page2Start, Page3Start, Page4Start, Page5Start);
		}
	}
}
