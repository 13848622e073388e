/*
 * Holds the state of one build: input and output providers, option flags, the target directory,
 * files to delete, MDB label-to-file entries, the NY7 user RAM start pair, and the current program
 * with a service container built around it. Both constructors create a fresh QCodeProgram whose
 * Context points back to this object, and both derive the UserRam.h path and the .cb file name
 * from the target directory. Assigning a different CurrentProgram rebuilds the service container.
 * FindUserFile and the registered FindUserFileService both resolve relative paths against the
 * directory of WorkingFileName.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    internal class BuildEnvironment : IBuildEnvironment
    {
        public IOutputWriterProvider AsmOutput;
        public IInputStreamProvider QcInput;
        public IServiceContainer ServiceProvider;
        public IOutputWriterProvider UserRamHeaderOutput;
        /// <summary>
        /// These flags are readonly and set only by the constructors. The first constructor sets
        /// all three true. The option-based constructor always sets EncodeVoices but leaves the
        /// other two false unless their option bit is present.
        /// </summary>
        internal readonly bool CleanFiles;
        internal readonly bool EncodeVoices;
        internal readonly bool GenerateResources;
        internal List<string> GarbageFiles;
        private QCodeProgram currentProgram;
        private IResourceConverter resources;
        public CancellationToken CancelToken = CancellationToken.None;
        internal readonly string WorkingFileName = "";
        internal Dictionary<string, string> MdbEntries = new Dictionary<string, string>();
        /// <summary>
        /// Stays (32, 32) until SetNY7UserRamStartAddress replaces it. Item1 holds the page 0 value
        /// and Item2 the page 1 value.
        /// </summary>
        internal Tuple<int, int> NY7UserRamStartAddress = new Tuple<int, int>(32, 32);
        private string targetDirectory = "";
        public string CbFileName = string.Empty;

        public BuildEnvironment(string filename, string targetDir, IOutputWriterProvider asmOutput, IInputStreamProvider qcInput)
        {
            EncodeVoices = true;
            CleanFiles = true;
            GenerateResources = true;
            WorkingFileName = filename;
            targetDirectory = targetDir;
            GarbageFiles = new List<string>();
            currentProgram = new QCodeProgram();
            currentProgram.Context = this;
            // Must follow the WorkingFileName assignment, because CreateServiceProvider reads that
            // file's directory for FindUserFileService.
            ServiceProvider = CreateServiceProvider(currentProgram);

            AsmOutput = asmOutput;
            QcInput = qcInput;
            UserRamHeaderOutput = new FileOutputWriterProvider(Path.Combine(TargetDirectory, "UserRam.h"));
            // Example: filename "src/a.qc" with target directory "out" gives Path.Combine("out",
            // "a.cb").
            CbFileName = Path.Combine(TargetDirectory, Path.ChangeExtension(Path.GetFileName(filename), ".cb"));
        }

        public BuildEnvironment(string filename,string targetDir, CompileOption options, IOutputWriterProvider asmOutput, IInputStreamProvider qcInput)
        {
            if ((options & CompileOption.CleanTempFiles) == CompileOption.CleanTempFiles)
            {
                CleanFiles = true; 
            }
            if ((options & CompileOption.ExtractResources) == CompileOption.ExtractResources)
            {
                GenerateResources = true;
            }
            EncodeVoices = true;
            WorkingFileName = filename;
            // FolderMode ignores targetDir and uses the source file's own directory, e.g.
            // "C:\p\main.qc" gives "C:\p".
            if ((options & CompileOption.FolderMode) == CompileOption.FolderMode)
            {
                targetDirectory = Path.GetDirectoryName(filename);
            }
            else
            {
                targetDirectory = targetDir;
            }
            GarbageFiles = new List<string>();
            currentProgram = new QCodeProgram();
            currentProgram.Context = this;

            if ((options & CompileOption.DebugMode) == CompileOption.DebugMode)
            {
                currentProgram.IsDebugMode = true;
            }
            else
            {
                currentProgram.IsDebugMode = false;
            }
            ServiceProvider = CreateServiceProvider(currentProgram);

            AsmOutput = asmOutput;
            QcInput = qcInput;
            UserRamHeaderOutput = new FileOutputWriterProvider(Path.Combine(TargetDirectory, "UserRam.h"));
            CbFileName = Path.Combine(TargetDirectory, Path.ChangeExtension(Path.GetFileName(filename), ".cb"));
        }


        public IQCodeProgram CurrentProgram
        {
            get
            {
                return currentProgram;
            }
            set
            {
                // The container is rebuilt only when the reference changes. Any value that is not
                // a QCodeProgram makes the cast throw InvalidCastException.
                if (currentProgram != value)
                {
                    ServiceProvider = CreateServiceProvider((QCodeProgram)value);
                }
                currentProgram = (QCodeProgram)value;
            }
        }

        public string TargetDirectory
        {
            get
            {
                return targetDirectory;
            }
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
        /// Dictionary.Add throws ArgumentException if the same label was already added.
        /// </summary>
        public void AddMdbEntry(MdbEntry entry)
        {
            MdbEntries.Add(entry.Label, entry.FileName);
        }

        public string FindUserFile(string filename)
        {
            // Rooted names are returned unchanged. A relative "v.wav" with WorkingFileName
            // "C:\p\main.qc" becomes "C:\p\v.wav", and a null directory falls back to the bare
            // name.
            string dir = Path.GetDirectoryName(WorkingFileName);
            if (Path.IsPathRooted(filename))
            {
                return filename;
            }
            return Path.Combine(dir ?? string.Empty, filename);
        }

        public void SetNY7UserRamStartAddress(int Page0Start, int Page1Start)
        {
            NY7UserRamStartAddress = new Tuple<int, int>(Page0Start, Page1Start);
        }

        private IServiceContainer CreateServiceProvider(QCodeProgram prog)
        {
            // Each call builds a new container, so anything Set on the previous ServiceProvider is
            // not carried over.
            var sp = new ThreadSafeServiceContainer(new ServiceContainer(new QCodeServiceProvider(prog)));
            sp.Set(typeof(IFindUserFileService), new Service.details.FindUserFileService(Path.GetDirectoryName(WorkingFileName)));
            return sp;
        }
    }
}
