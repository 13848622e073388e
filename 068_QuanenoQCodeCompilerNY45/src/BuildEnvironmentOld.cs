/*
 * Carries the state for one build of a single source file: build flags, target directory, file
 * paths, the program being built and the services that read it. The constructor creates a fresh
 * program, points its Context back at the environment, and wraps a service provider for that
 * program in a thread-safe container. Inputs come from the source file, and output goes through
 * the given writer provider. AsmBuilder later reads the program and services from it and
 * overwrites TargetDirectory.
 */
using System.Collections.Generic;
using System.Threading;
using Quaneno.QCode.Compiler.Service;
using Path = System.IO.Path;
	using System.IO;
	using Quaneno.Core;
	using Quaneno.Tools;
	using Quaneno.Resources;
	using Quaneno.QCode.Compiler.NY45;
	using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45
{
	internal class BuildEnvironmentOld :IBuildEnvironment
	{
        public CancellationToken CancelToken { get; set; } = CancellationToken.None;
        internal readonly bool EncodeVoices;
		internal readonly bool CleanFiles;
		internal readonly bool GenerateResources;


	 
		#region Current State
		
		/// <summary>
		/// Paths of generated files that are deleted when a build fails or are handed back in the
		/// result.
		/// </summary>
		internal  List<string> GarbageFiles;
		private QCodeProgramOld currentProgram;
        internal readonly string WorkingFileName="";
		internal string TargetDirectory="";
		/// <summary>
		/// Worked out once in the constructor from the target directory passed in, so later changes
		/// to TargetDirectory do not change it.
		/// </summary>
		internal  string CbFileName;
		#endregion
		public IOutputWriterProvider AsmOutput; 
        public IInputStreamProvider QcInput;
        public IServiceContainer ServiceProvider;
		private IResourceConverter resources;
		/// <summary>
		/// This overload turns on voice encoding, file cleanup and resource output without any
		/// options.
		/// </summary>
		public BuildEnvironmentOld(string filename, string targetDir, IOutputWriterProvider asmOutput)
		{
			this.EncodeVoices = true;
			this.CleanFiles = true;
			this.GenerateResources = true;

			this.WorkingFileName = filename;
			this.TargetDirectory = targetDir;
			this.GarbageFiles = new List<string>();
			this.currentProgram = new QCodeProgramOld();
			// The program's Context is set before the service provider is built around the
			// program.
			currentProgram.Context = this;
			

            this.ServiceProvider = new ThreadSafeServiceContainer(new ServiceContainer(new Services.QCodeServiceProvider(this.currentProgram )));
           

            this.AsmOutput = asmOutput;
            this.QcInput = new FileInputStreamProvider (filename);
            // For example, "src/game.qc" with target "out" gives "out/game.cb": only the file name
            // is kept, with its extension changed.
            this.CbFileName = Path.Combine (this.TargetDirectory,System.IO.Path.ChangeExtension (Path.GetFileName(filename),".cb"));
		}
        /// <summary>
        /// Each flag is set only when its option bit is present; otherwise the readonly field stays
        /// false.
        /// </summary>
        public BuildEnvironmentOld(string filename, string targetDir, CompileOption options, IOutputWriterProvider asmOutput)
		{
			
			if ((options & CompileOption.CLEANFILE) == CompileOption.CLEANFILE)
			{
				this.CleanFiles = true;
			}
			if ((options & CompileOption.ENCODE_VOICE) == CompileOption.ENCODE_VOICE)
			{
				this.EncodeVoices = true;
			}
			if ((options & CompileOption.OUTPUT_RESOURCES) == CompileOption.OUTPUT_RESOURCES)
			{
				this.GenerateResources = true;
			}

			this.WorkingFileName = filename;
			this.TargetDirectory = targetDir;
			this.GarbageFiles = new List<string>();
			this.currentProgram = new QCodeProgramOld();
            currentProgram.Context = this;
            
			
            this.ServiceProvider = new ThreadSafeServiceContainer(new ServiceContainer(new Services.QCodeServiceProvider(this.currentProgram )));

			// Debug mode is set only here; the other constructor leaves the program's debug flag
			// at its default.
			if ((options & CompileOption.DEBUG)==CompileOption.DEBUG)
			{
				this.currentProgram.IsDebugMode = true;
			}
            this.AsmOutput = asmOutput;
            this.QcInput = new FileInputStreamProvider (filename);
           this.CbFileName = Path.Combine (this.TargetDirectory,System.IO.Path.ChangeExtension (Path.GetFileName(filename),".cb"));
		}

		/// <summary>
		/// Exposes the program through the interface; AsmBuilder casts it back to QCodeProgramOld.
		/// </summary>
		public IQCodeProgram CurrentProgram
		{
			get
			{
				return this.currentProgram;
			}
		}
        internal IResourceConverter ResourceManager
        {
            set { this.resources = value; }
            get { return resources; }
        }
	 
	}
}
