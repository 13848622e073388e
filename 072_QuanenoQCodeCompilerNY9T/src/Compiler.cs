/*
 * Turns a QCode source for the NY9T chip family into a parsed program model and a per-page user
 * RAM layout, and defines the result and configuration types the plugin passes around.
 * Parser.Parse(Stream) saves the stream to the environment's working file, sets up resource
 * services and calls Parse(string). That overload normalizes the text to UTF-8, builds a syntax
 * tree and model, rejects non-NY9TA bodies, runs the post-parsing processor and groups user
 * registers by page. QCodeBuildConfig owns a build directory that it may create under the temp
 * folder and delete when the directory is changed. One static lock, shared by every Parser, makes
 * parsing run one call at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.NY9T.Builders;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Parse;
using Quaneno.QCode.Compiler.NY9T.Resources;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY9T
{
    /// <summary>
    /// Build result with an implicit bool conversion, so callers can write if (result); it is true
    /// only for CompileResultCode.OK, and every other code converts to false.
    /// </summary>
    class NY9TBuildingResult : BuildingResultImpl
    {
        internal NY9TBuildingResult() { }
        internal NY9TBuildingResult(NY9TParsingResult result)
            : base(result) { }

        public static implicit operator bool(NY9TBuildingResult result)
        {
            return result.Result == CompileResultCode.OK;
        }
    }

    /// <summary>
    /// Parse output that carries the build environment it was produced with and a list of files to
    /// delete later.
    /// </summary>
    class NY9TParsingResult : ParsingResult
    {
        internal BuildEnvironment Context;
        internal List<String> garbageFiles = new List<string>(); 
        internal NY9TParsingResult() { }
        /// <summary>
        /// Returns a snapshot array, so callers cannot add to the internal list through it.
        /// </summary>
        public string[] GarbageFiles
        {
            get
            {
                return garbageFiles.ToArray();
            }
        }
    }

    /// <summary>
    /// Compile settings for one build; copying from another ICompileConfig takes its flags and
    /// services but gives this build a directory of its own.
    /// </summary>
    class QCodeBuildConfig : ICompileConfig
    {
        public bool MandatoryOptionCheck { get; set; } = true;
        public bool NX1LvrClockCheck { get; } = true;

        private bool over16k;
        internal bool ProgramRomOver16k
        {
            get { return over16k; }
            set { over16k = value; }
        }
        /// <summary>
        /// Defaults: built-in kernel, checklist and NYASM dialog on, intermediate files and
        /// assembler errors off, non-release build, language en-US, and a fresh random folder under
        /// the temp path.
        /// </summary>
        public QCodeBuildConfig()
        {
            setBuildingPath(Path.GetTempPath());
            UseBuiltinKernel = true;            
            KeepIntermediateFiles = false;
            ShowAssemblerError = false;
            GenerateChecklist = true;
            ShowNYASMDialog = true;
            ReleaseBuild = false;
            this.Lang = "en-US";
        }
        /// <summary>
        /// An empty BuildingDirectory falls back to a random temp folder; otherwise output goes to
        /// a build subfolder, so a directory D becomes D/build.
        /// </summary>
        public QCodeBuildConfig(ICompileConfig cfg)
        {
            if (string.IsNullOrEmpty(cfg.BuildingDirectory))
            {
                setBuildingPath(Path.GetTempPath());
            }
            else
            {
                setBuildingPath(Path.Combine(cfg.BuildingDirectory,"build"));
            }
            
            UseBuiltinKernel = cfg.UseBuiltinKernel;
            GenerateBinFile = cfg.GenerateBinFile;
            GenerateChecklist = cfg.GenerateChecklist;
            KeepIntermediateFiles = cfg.KeepIntermediateFiles;
            ShowAssemblerError = cfg.ShowAssemblerError;
            ShowNYASMDialog = cfg.ShowNYASMDialog;          
            ResourceSession = cfg.ResourceSession;
            ServiceInstance = cfg.ServiceInstance;
            ReleaseBuild = cfg.ReleaseBuild;
            this.Lang = cfg.Lang;
            ResourcePoolPath = cfg.ResourcePoolPath;


        }
        public string ApplicationName { get; set; }
        string buildingPath = String.Empty;
        public string BuildingDirectory
        {
            get
            {
                return buildingPath;
            }
            set
            {
                setBuildingPath(value);
            }
        }
        public string ClientName { get; set; }
        public bool GenerateBinFile { get; set; }
        public bool GenerateChecklist { get; set; }
        public bool KeepIntermediateFiles { get; set; }
        /// <summary>
        /// Always false for this family, and it has no setter.
        /// </summary>
        public bool PackSpiFlashData { get { return false; } }
        public string QCodeVersion { get; set; }

        public ResourceSession ResourceSession { get; set; }

        public List<Tuple<Type, object>> ServiceInstance
        {
            get;
        }

        public bool ShowAssemblerError { get; set; }

        public bool ShowNYASMDialog { get; set; }

        public bool UseBuiltinKernel { get; set; }
        /// <summary>
        /// Each call first deletes the previous folder if it lies under the temp path, so
        /// reassigning BuildingDirectory discards an earlier temp build folder but leaves folders
        /// outside temp alone. Passing the temp path itself, compared case-insensitively, yields a
        /// new random subfolder instead of the shared temp root; any other path is created if it is
        /// missing.
        /// </summary>
        private void setBuildingPath(string path)
        {
            if (!String.IsNullOrEmpty(buildingPath) && buildingPath.StartsWith(Path.GetTempPath(), StringComparison.OrdinalIgnoreCase))
            {
                IOUtils.SafeDeleteDirectory(buildingPath);
            }

            buildingPath = path;
            if (String.Compare(Path.GetTempPath(), buildingPath, true) == 0)
            {
                buildingPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(buildingPath);
            }
            else if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
        public bool ReleaseBuild { get; set; }
        public string Lang { get; set; }
        public string ResourcePoolPath { get; set; }
    }
    /// <summary>
    /// Parses NY9T QCode; ProgressHandler defaults to a no-op handler and receives values from 0 to
    /// 100 as parsing proceeds.
    /// </summary>
    class Parser
    {        
        public IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();
        /// <summary>
        /// Static, so concurrent Parse calls on different Parser instances still run one at a time.
        /// </summary>
        static object parsingLock = new object();
        internal Parser() { }
        /// <summary>
        /// Copies the stream to the working file, installs the resource providers and parses that
        /// file. Any exception becomes a FAILED result. The finally block removes the working file,
        /// its .asm sibling and this call's own "qc_parser_" folder, and swallows cleanup errors so they never
        /// hide the parse result.
        /// </summary>
        internal NY9TParsingResult Parse(Stream stream, BuildEnvironment env)
        {
            string filename = env.WorkingFileName;
            string asmFilename = Path.ChangeExtension(filename, ".asm");
            ResourceSession rs = new ResourceSession();


            String tempFileName = Path.Combine(Path.GetTempPath(), "qc_parser_" + Path.GetRandomFileName());
            try
            {
                // Collects the whole stream in 512-byte reads; an empty stream produces an empty
                // working file.
                var de = new List<byte>();
                var buffer = new byte[512];
                int len = 0;
                while ((len = stream.Read(buffer, 0, 512)) != 0)
                {
                    for (int i = 0; i < len; i++)
                    {
                        de.Add(buffer[i]);
                    }
                }

                File.WriteAllBytes(filename, de.ToArray());
                // The slot provider points at this call's random qc_parser_ folder, and the
                // converter caches resources in rs, which stays alive until the finally block
                // disposes it after parsing.
                env.ServiceProvider.Set(typeof(IResourceSlotProvider), new FolderResourceSlotProvider(tempFileName));
                env.ResourceManager = new CachedResourceConverter(rs, new NY9TResourceConverterCollection());
                // Re-reads the file just written; the string overload does the real work under the
                // parsing lock.
                return Parse(filename, env);
            }
            catch (System.Exception)
            {
                // Any exception, including one thrown inside the string overload, yields a FAILED
                // result that carries no messages.
                return new NY9TParsingResult()
                {
                    Result = CompileResultCode.FAILED
                };          
            }
            finally
            {
                try
                {
                    if (File.Exists(filename))
                    {
                        File.Delete(filename);
                    }

                    if (File.Exists(asmFilename))
                    {
                        File.Delete(asmFilename);
                    }

                    rs.Dispose();
                    if (Directory.Exists(tempFileName))
                    {
                        IOUtils.SafeDeleteDirectory(tempFileName);
                    }
                }
                catch (System.Exception)
                {
                }

            }
        }
        
        /// <summary>
        /// Parses a file already on disk. It returns FAILED with messages on syntax errors, on an
        /// IC body outside NY9TA, or when post-parsing fails. The RAM contexts are built whenever
        /// post-parsing has run, even when it reported failure.
        /// </summary>
        internal NY9TParsingResult Parse(String filename, BuildEnvironment env)
        {
            Quaneno.Logger.Logger.Debug("Compiler.Parse");
            ProgressHandler.ProgressChange(0);
            var targetDir = env.TargetDirectory;
            NY9TParsingResult result = new NY9TParsingResult();

            result.Context = env;
            result.Result = CompileResultCode.OK;

            lock (parsingLock)
            {

                List<byte> memoryPool = new List<byte>();
                using (Stream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    var buffer = new byte[512];
                    int len = 0;
                    while ((len = fs.Read(buffer, 0, 512)) != 0)
                    {
                        for (int i = 0; i < len; i++)
                        {
                            memoryPool.Add(buffer[i]);
                        }
                    }
                }
                Stream stream = null;
                // Normalizes the text to UTF-8 with a trailing newline. Without a UTF-8 byte order
                // mark (EF BB BF), the bytes are decoded with Encoding.Default and re-encoded;
                // with one, they are kept as they are. A file of 3 bytes or fewer skips the check
                // and only gets the newline.
                if (memoryPool.Count > 3)
                {
                    if (memoryPool[0] != 0xEF || memoryPool[1] != 0xBB || memoryPool[2] != 0xBF)
                    {
                        var content = Encoding.Default.GetString(memoryPool.ToArray());
                        content = content + "\n";
                        stream = new MemoryStream(Encoding.UTF8.GetBytes(content));
                    }
                    else
                    {
                        var newlineBytes = Encoding.UTF8.GetBytes("\n");
                        for(var i = 0; i < newlineBytes.Length; i++)
                        {
                            memoryPool.Add(newlineBytes[i]);
                        }
                        stream = new MemoryStream(memoryPool.ToArray());
                    }
                }
                else
                {
                    var newlineBytes = Encoding.UTF8.GetBytes("\n");
                    for(var i = 0; i < newlineBytes.Length; i++)
                    {
                        memoryPool.Add(newlineBytes[i]);
                    }
                    stream = new MemoryStream(memoryPool.ToArray());
                    
                }


                Quaneno.Logger.Logger.Debug("QCodeProgram.preParsing");
                ProgressHandler.ProgressChange(5);

                // CurrentProgram is expected to be the NY9T QCodeProgram; the messages it holds so
                // far are copied into the result before the error check.
                var program = result.Context.CurrentProgram as QCodeProgram;
                var errorCollect = new CheckErrorCollect(env.ServiceProvider.GetService<IErrorCollect>());
                // Errors go through the CheckErrorCollect wrapper, so HasError can stop the build
                // before a model is built from a broken tree.
                var tree = new QcParser(errorCollect).Parse(stream);

                result.Msgs.AddRange(program.Messages);
                if (errorCollect.HasError)
                {
                    result.Result = CompileResultCode.FAILED;
                    return result;
                }
                // Fills program from the syntax tree; the builders and the initializer share the
                // same error collector and program.
                new ModelBuilder(new BuilderFactory(errorCollect, program)).Build(errorCollect, tree, program, new Quaneno.QCode.Compiler.NY9T.Builders.ModelInitializer(errorCollect,program));
                stream.Close();

                ProgressHandler.ProgressChange(10);
                // Only the NY9TA family is accepted. Any other body adds an invalid-section error
                // at the IC section's location, or at NO_LOCATION when there is none, and the
                // method returns a fresh FAILED result without Context.
                if (program.Body != null)
                {
                    if (program.Body.Family != ChipFamily.NY9TA)
                    {
                        var loc = result.Context.CurrentProgram.GetSectionLocation(SectionId.SEC_IC);
                        if (loc == null)
                        {
                            loc = Location.NO_LOCATION;
                        }

                        program.Messages.Add(loc, QCodeErrorId.INVAILD_SECTION_OPTION, "icbody", program.Body.Id);
                        var parsingResult = new NY9TParsingResult() { Result = CompileResultCode.FAILED };
                        parsingResult.Msgs.AddRange(program.Messages);
                        return parsingResult;
                    }
                }

                Quaneno.Logger.Logger.Debug("QCodeProgram.postParsing");
                ((Quaneno.QCode.Compiler.NY9T.Model.QCodeProgram)(object)result.Context.CurrentProgram).postParsing();
                ProgressHandler.ProgressChange(15);

                QCodeProgram qp = result.Context.CurrentProgram as QCodeProgram;
                // The processor reports progress in the 15 to 90 band of the caller's handler and
                // may replace qp through ref, so messages and registers are read from qp
                // afterwards rather than from CurrentProgram.
                if (new PostParsingProcessor(env) { ProgressHandler = new RangeProgressHandler(ProgressHandler, 15, 90) }.Process(ref qp))
                {
                    result.Result = CompileResultCode.OK;
                }
                else
                {
                    result.Result = CompileResultCode.FAILED;
                }

                foreach (var m in qp.Messages)
                {
                    result.Msgs.Add(m);
                }
                if (result.Result != CompileResultCode.OK)
                {
                    result.Result = CompileResultCode.FAILED;
                }



                // Groups user registers by page; the SortedDictionary keeps pages in ascending
                // order when the contexts are added.
                var map = new SortedDictionary<int, List<UserRam>>();
                foreach (var item in qp.Registers)
                {
                    if (item.IsUserRegister)
                    {
                        var ram = item;

                        int page = ram.Page;
                        // Every lowercase r is stripped before parsing. So r5 gives indexr 5,
                        // indexrr 5/2 = 2 and XL because 5 is odd, while r4 gives indexrr 2 and
                        // XH.
                        int indexr = StringUtils.ParseInteger(ram.Name.Replace("r", ""), 1024);
                        int indexrr = indexr / 2;
                        UserRamXType xtype = indexr % 2 == 0 ? UserRamXType.XH : UserRamXType.XL;
                        UserRam urm = new UserRam(ram.Name.ToLower(), indexr, indexrr, xtype, ram.Address);
                        if (!map.ContainsKey(page))
                        {
                            map[page] = new List<UserRam>();
                        }
                        map[page].Add(urm);

                    }
                }
                foreach (var item in map)
                {
                    // Sorting by IndexR puts each page's registers in numeric order, whatever
                    // their order in qp.Registers.
                    item.Value.Sort((ram1, ram2) =>
                    {
                        return ram1.IndexR.CompareTo(ram2.IndexR);
                    });
                    var context = new UserRamContext(item.Key);
                    context.AddRange(item.Value.ToArray());
                    result.AddRamContext(item.Key, context);
                }

                ProgressHandler.ProgressChange(100);
                return result;
            }
        }
    }
}
