/*
 * Drives one QCode-to-NY9T assembly compile. AsmBuilder.Build parses the source, refines the
 * parsed program, renders assembly text into the output file, and then records per-pin checklist
 * definitions on the result. BuildEnvironment carries the source file name, option flags, target
 * directory, a garbage file list and a service container, and it is handed to the parser. Failures
 * do not escape: each failure path returns the partly filled NY9TBuildingResult. Progress is
 * reported in the ranges 0–70, 80–90 and 90–100 through ProgressHandler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Explorer.Models;

using Quaneno.QCode.Compiler.NY9T.CodeGen;
using Quaneno.QCode.Compiler.NY9T.Properties;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T
{
    /// <summary>
    /// NY9T 어셈블러 소스를 생성하는 Builder
    /// </summary>
    public class AsmBuilder
    {
        /// <summary>
        /// Copied to the renderer's ProgramRomOver16k just before rendering; nothing else in this
        /// class reads it.
        /// </summary>
        private bool over16k = false;
        /// <summary>
        /// Defaults to a NullProgressHandler instance. Build calls it directly at 0 and 100, and
        /// each stage gets a RangeProgressHandler that maps that stage's progress into a slice of
        /// this handler.
        /// </summary>
        internal IProgressHandler ProgressHandler = new NullProgressHandler();

        /// <summary>
        /// NY9T 어셈블러 소스를 생성하는 Builder를 초기화합니다.
        /// </summary>
        public AsmBuilder()
        {
        }

        /// <summary>
        /// Program Rom이 16K 초과일 경우 True, 16K 이하일 경우 False로 설정합니다.
        /// </summary>
        public bool ProgramRomOver16k
        {
            get { return this.over16k; }
            set { this.over16k = value; }
        }

        /// <summary>
        /// 지정된 파일 이름과 옵션을 토대로 NY9T 어셈블러 소스를 생성합니다.
        /// </summary>
        /// <param name="filename" > 생성할 NY9T에 대한 QCode 소스 파일 이름. </param>
        /// <param name="asmname"> 생성된 NY9T 어셈블리어 소스파일이 저장될 파일 이름. </param>
        /// <param name="options" > 컴파일 옵션을 지정합니다. </param>
        /// <returns> 빌드 결과. </returns>
        public IBuildingResult Build(string filename, string asmname, CompileOption options)
        {
            // build context 루트 에서 사용할 기초 환경 제공
            var env = new BuildEnvironment(filename, asmname, options);

            // The public overload only builds a fresh environment from the options. The internal
            // overload lets a caller pass in an existing BuildEnvironment.
            return this.Build(filename, asmname, env);
        }

        // context 공유//
        internal NY9TBuildingResult Build(string filename, string asmname, BuildEnvironment env)
        {
            // Returned on every path, failures included, carrying whatever messages and Result
            // have been filled in so far.
            var r = new NY9TBuildingResult();

            this.ProgressHandler.ProgressChange(0);
            try
            {
                // 기초 정보들(결과, 시그널 정보들 ..)에 대한 코드 파싱
                var pr = new Parser() { ProgressHandler = new RangeProgressHandler(this.ProgressHandler, 00, 0 + 70) }.Parse(filename, env);

                // Parser messages are copied before the result is checked, so warnings reach the
                // caller on success as well.
                r.Msgs.AddRange(pr.Msgs);
                // QCode에 문제가 있을 경우, 파싱 종료
                if (pr.Result != CompileResultCode.Success)
                {
                    r.Result = pr.Result;
                    return r;
                }
               
                // Assumes the parser's current program is a QCodeProgram. Any other type gives
                // null, the next line then throws, and the catch below turns that into an Error
                // result.
                var result = pr.Context.CurrentProgram as QCodeProgram;
                r.ClientName = result.Client;

                // 파싱 결과를 토대로 사용자 Ram 정보 구성
                var bldRamResult = new RamContextBuildingResult();



                foreach (var ent in pr.UserRamContexts)
                {
                    bldRamResult.AddContext(ent.Key, ent.Value);
                }
                // Registered under the interface type, so callers look the RAM contexts up by
                // IRamContextBuildingResult.
                r.Inject(typeof(IRamContextBuildingResult), bldRamResult);

                if (pr.Result != CompileResultCode.Success)
                {
                    r.ClientName = result.Client;
                    r.Result = pr.Result;

                    // lower level에서 생성된 임시 파일을 제거한다
                    foreach (var ent in pr.garbageFiles)
                    {
                        // Deletion errors are swallowed, so one undeletable file neither stops
                        // removal of the rest nor changes the compile result.
                        try
                        {
                            File.Delete(ent);
                        }
                        catch (Exception)
                        {
                        }

                    }
                    return r;
                }

                // Post-Process code against the context
                var refiner = new PreCodeGenProcessor(pr.Context);
                if (this.ProgressHandler != null)
                {
                    // Refinement is mapped to 80–90 (10 + 80). No stage reports progress between
                    // 70 and 80.
                    refiner.progressHandler = new RangeProgressHandler(this.ProgressHandler, 80, 10 + 80);
                }
                // Passed by ref, so the refiner may replace the program object that code
                // generation then uses.
                refiner.Process(ref result);

                // 코드 생성이 불가능할 경우 컴파일을 마무리 짓는다.
                if (result.CanCodeGen == false)
                {
                    foreach (var m in result.Messages)
                    {
                        r.Msgs.Add(m);
                    }
                    // Refiner messages are reported and parser temp files are removed, the same
                    // cleanup as in the parse-failure path.
                    r.Result = CompileResultCode.Fail;

                    // lower level에서 생성된 임시 파일을 제거한다
                    foreach (var ent in pr.garbageFiles)
                    {
                        try
                        {
                            File.Delete(ent);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    return r;
                }

                ///////////////////////////////////////////////////
                /// start codgen ..
                ///////////////////////////////////////////////////
                using (var tw = new StreamWriter(new FileStream(asmname, FileMode.Create, FileAccess.Write), Encoding.Default))
                {
                    // 에러 없이 codegen이 가능한 조건은 만족한다.
                    var ren = new Renderer(result, pr.Context, tw);
                    // 링크 타입 변경
                    ren.ProgramRomOver16k = this.over16k;

                    // The output file was opened with FileMode.Create, so an existing assembly
                    // file is truncated. Rendering writes through tw and reports progress in the
                    // 90–100 slice.
                    ren.render(
                               new RangeProgressHandler(
                                   this.ProgressHandler, 90, 100));

                    // renderer에서 생성된 임시 파일
                    r.garbageFiles.AddRange(ren.TobeDeleted);
                    // Renderer temp files are queued on the result before this check, so they are
                    // tracked even when codegen fails. Returning here still disposes the writer
                    // through the using block.
                    if (ren.CodegenFail)
                    {
                        foreach (var m in ren.Messages)
                        {
                            r.Msgs.Add(m);
                        }
                        r.Result = CompileResultCode.Fail;
                        return r;
                    }
                }

                // parser에서 생성된 임시 파일 추가
                r.garbageFiles.AddRange(pr.Context.GarbageFiles);

                // 최적화 정보를 위해 Pin 포트 정보들을 Checklist에 표시
                foreach (var pin in result.IOPinMapping.Pins)
                {
                    // Example: Port "A" with Feet 3 gives the key NY9T_A3_OUTPUT_INITIAL. Direct
                    // or PWM output pins get "0" when their initial state is LOW_LEVEL and "1"
                    // otherwise; pins with any other usage get "2".
                    var k_name = string.Format("NY9T_{0}{1}_OUTPUT_INITIAL", pin.Port, pin.Feet);
                    if (pin.Usage == NY9TSpecialUsage.DIRECT_OUTPUT || pin.Usage == NY9TSpecialUsage.PWM_OUTPUT)
                    {
                        r.CheckListDefinitions[k_name] = (pin.OutputInitState == OutputInitial.LOW_LEVEL) ? "0" : "1";
                    }
                    else
                    {
                        r.CheckListDefinitions[k_name] = "2";
                    }

                    k_name = string.Format("NY9T_{0}{1}_SINK_TYPE", pin.Port, pin.Feet);
                    var mode = pin.OutputMode;
                    // SinkAndGpio counts as sink, so both sink modes write "1" and every other
                    // mode writes "0".
                    if (mode == PinOutputMode.Sink || mode == PinOutputMode.SinkAndGpio)
                    {
                        r.CheckListDefinitions[k_name] = "1";
                    }
                    else
                    {
                        r.CheckListDefinitions[k_name] = "0";
                    }

                    // Touchkey 파일이 수동 편집되었으면 '1' 으로 Define
                    r.CheckListDefinitions["NY9T_CUSTOM_PAL"] =
                        result.TouchkeyFile != null && result.TouchkeyFile.IsManualEdited ? "1" : "0";
                }

                this.ProgressHandler.ProgressChange(100);
            }
            catch (Exception e)
            {
                // Any exception in the stages above becomes an Error result with a single
                // RESOURCE_UNKNOWN message, whose text is formatted with the exception's stack
                // trace.
                var sp = env.ServiceProvider.GetService<IMessageProvider>();

                // 컴파일 실패(오류)
                r.Result = CompileResultCode.Error;
                r.Msgs.Add(new QCodeError(Location.NO_LOCATION, string.Format(sp.GetMessage(QCodeErrorId.RESOURCE_UNKNOWN), e.StackTrace), QCodeErrorId.RESOURCE_UNKNOWN));
            }
            return r;
        }
    }

    /// <summary>
    /// Holds per-compile settings and shared state for the parser. Its service container is built
    /// around the program it creates, so one environment backs one program.
    /// </summary>
    internal class BuildEnvironment : IBuildEnvironment
    {
        public IServiceContainer ServiceProvider;
        internal readonly String WorkingFileName = "";
        internal Dictionary<string, string> MdbEntries = new Dictionary<string, string>();

        /// <summary>
        /// Stays false unless the options constructor sees the matching flag. The two-argument
        /// constructor turns all three on.
        /// </summary>
        internal readonly bool CleanFiles;
        internal readonly bool EncodeVoices;
        internal readonly bool GenerateResources;

        /// <summary>
        /// Start addresses for page 0 and page 1. SetNY7UserRamStartAddress replaces the pair as a
        /// whole.
        /// </summary>
        internal Tuple<int, int> NY7UserRamStartAddress = new Tuple<int, int>(32, 32);
        internal List<string> GarbageFiles;

        private Quaneno.Resources.IResourceConverter resources;

        public System.Threading.CancellationToken CancelToken = CancellationToken.None;

        private string targetDirectory = "";

        public BuildEnvironment(string filename, string targetDir)
        {
            this.EncodeVoices = true;
            this.CleanFiles = true;
            this.GenerateResources = true;

            // Must be set before CreateServiceProvider, which builds the user-file service from
            // this file's directory.
            this.WorkingFileName = filename;
            this.targetDirectory = targetDir;

            this.GarbageFiles = new List<string>();
            // The program must exist before the service container is built, because the container
            // wraps a QCodeServiceProvider over it.
            this.CurrentProgram = new QCodeProgram { Context = this };
            ServiceProvider = CreateServiceProvider((QCodeProgram)this.CurrentProgram);
        }

        public BuildEnvironment(string filename, string targetDir, CompileOption options)
        {
            if ((options & CompileOption.DeleteTempFile) == CompileOption.DeleteTempFile)
                this.CleanFiles = true;
            if ((options & CompileOption.ENCODE_VOICE) == CompileOption.ENCODE_VOICE)
                this.EncodeVoices = true;
            if ((options & CompileOption.GenerateResource) == CompileOption.GenerateResource)
                this.GenerateResources = true;

            this.WorkingFileName = filename;
            // With USE_QC_FILE_DIRECTORY the targetDir argument is ignored, and the directory of
            // the source file is used instead.
            if ((options & CompileOption.USE_QC_FILE_DIRECTORY) == CompileOption.USE_QC_FILE_DIRECTORY)
                this.targetDirectory = Path.GetDirectoryName(filename);   //파일네임으로부터 타켓 폴더를 정하는 옵션이 선택되었을 경우.
            else
                this.targetDirectory = targetDir;

            this.GarbageFiles = new List<string>();
            // Debug mode is carried on the program, not as a field of the environment.
            this.CurrentProgram = new QCodeProgram
            {
                Context = this,
                IsDebugMode = (options & CompileOption.DebugMode) == CompileOption.DebugMode,
            };
            ServiceProvider = CreateServiceProvider((QCodeProgram)this.CurrentProgram);
        }
        public IQCodeProgram CurrentProgram { get; }

        public string TargetDirectory { get => targetDirectory; }

        internal Quaneno.Resources.IResourceConverter ResourceManager
        {
            get { return this.resources; }
            set { this.resources = value; }
        }

        public string FindUserFile(string filename)
        {
            var fs = this.ServiceProvider.GetService<IFindUserFileService>();
            // Delegates to the IFindUserFileService that CreateServiceProvider registered, which
            // is constructed with the source file's directory.
            return fs.FindUserFile(filename);
        }

        public void SetNY7UserRamStartAddress(int Page0Start, int Page1Start)
        {
            this.NY7UserRamStartAddress = new Tuple<int, int>(Page0Start, Page1Start);
        }

        private IServiceContainer CreateServiceProvider(QCodeProgram prog)
        {
            // The base provider is wrapped in a ThreadSafeServiceContainer, and the user-file
            // service is set on that wrapper.
            ThreadSafeServiceContainer scont = new ThreadSafeServiceContainer(new ServiceContainer(new QCodeServiceProvider(prog)));

            scont.Set(typeof(IFindUserFileService), new Service.details.FindUserFileService(Path.GetDirectoryName(this.WorkingFileName)));
            return scont;
        }
    }
}
