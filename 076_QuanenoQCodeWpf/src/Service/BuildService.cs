/*
 * Runs a project build on a background thread and then post-processes its output files. Build
 * marks the project as unbuilt, raises BeforeBuild on the caller's thread and starts BuildWork
 * with the culture from CultureService. IsBuilding blocks a second start until BuildWork's finally
 * block clears it. BuildWork compiles with a configuration from CreateConfig, stamps tool info and
 * writes an HTML report next to each output bin, records a hash, and raises BuildCompleted on the
 * UI dispatcher. A shared ResourceSession goes into every build config; Rebuild clears it, and
 * Dispose disposes it outside debug mode.
 */
namespace Quaneno.QCode.Wpf.Service
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Windows;
    using Quaneno.Bin;
    using Quaneno.QCode.Compiler;
    using Quaneno.QCode.Compiler.Service;
    using Quaneno.QCode.Core;
    using Quaneno.QCode.Core.Project;
    using Quaneno.QCode.Core.Service;
    using Quaneno.QCode.Utils;
    using Quaneno.Resources;
    using Quaneno.Tools;
    using QuanenoAssemblyInfo = Quaneno.QCode.Wpf.QuanenoAssemblyInfo;

    /// <summary>
    /// 編譯相關服務
    /// </summary>
    public class BuildService
    {
        #region Public Properties

        /// <summary>
        /// 獲取編譯器
        /// </summary>
        public QCodeBuilder Builder { get; } = new QCodeBuilder();
        /// <summary>
        /// 獲取一個值用以檢視編譯是否在進行。
        /// </summary>
        public bool IsBuilding { get; private set; }
        /// <summary>
        /// 當建置之前
        /// </summary>
        public event Action<IProject> BeforeBuild;
        /// <summary>
        /// 當建置完成之後
        /// </summary>
        public event Action<IBuildingResult> BuildCompleted;
        /// <summary>
        /// 當建置中的訊息
        /// </summary>
        public event Action<string> BuildingMeaasge;
        /// <summary>
        /// 獲取當前編置專案
        /// </summary>
        public IProject CurrentProject { get; private set; }
        /// <summary>
        /// 獲取編譯結果
        /// </summary>
        public IBuildingResult BuildResult { get; private set; }

        #endregion
        #region Public Methods

        /// <summary>
        /// 開始編譯
        /// </summary>
        /// <param name="project">專案</param>
        public void Build(IProject project, ChipService service)
        {
            // A call made while a build is running is ignored, not queued.
            if (!IsBuilding)
            {
                // HasBuild stays false until BuildWork finishes with a successful result.
                project.HasBuild = false;
                IsBuilding = true;
                CurrentProject = project;
                this.BeforeBuild?.Invoke(project);
                Thread thread = new Thread(() => {
                    BuildWork(service);
                })
                {
                    CurrentCulture=CultureService.CultureInfo,
                    CurrentUICulture=CultureService.CultureInfo
                };
                thread.Start();
            }
        }

        public ResourceSession Resources { get; set; } = new ResourceSession();

        /// <summary>
        /// 全部編譯
        /// </summary>
        /// <param name="project"></param>
        /// <param name="service"></param>
        public void Rebuild(IProject project, ChipService service)
        {
            // Empties the resource session that CreateConfig hands to the builder, then builds as
            // usual.
            Resources.Cleanup();
            this.Build(project, service);
        }

        /// <summary>
        /// 取消編譯
        /// </summary>
        public void CancelBuild()
        {
            // Only forwards to the builder; IsBuilding is cleared by the worker once Builder.Build
            // returns.
            Builder.Cancel();
        }

        [STAThread]
        void BuildWork(ChipService service)
        {
            // Cleared first, so an exception inside Builder.Build leaves it null. In that case no
            // BuildCompleted is raised, although IsBuilding is still reset.
            BuildResult=null;
            bool failed = false;
            try
            {
                BuildResult = Builder.Build(CurrentProject.FileName, CreateConfig(service));

                if (BuildResult.Result != CompileResultCode.Success)
                {
                    // Returning here still runs finally, where HasBuild becomes false and
                    // BuildCompleted reports the failed result.
                    return;
                }

                // Output names come from the project file: for P.ext these are P.bin, P_Pack.bin,
                // P_SPI_NY.bin and P_SPI1_NY.bin in the same folder.
                String goldBin = Path.ChangeExtension(CurrentProject.FileName, ".bin");
                String packBin = Path.ChangeExtension(CurrentProject.FileName, null) + "_Pack.bin";
                String goldNbin = Path.ChangeExtension(CurrentProject.FileName, null) + "_SPI_NY.bin";
                String goldN1bin = Path.ChangeExtension(CurrentProject.FileName, null) + "_SPI1_NY.bin";
                //產生 HTML

                if (File.Exists(goldBin))
                {
                    this.BuildingMeaasge?.Invoke(MessageService.GetMessage((int)ToolsMessageCode.BinHasBeCreatd, Path.GetFileName(goldBin)));
                    AppendInfoToBinFile(goldBin);
                    GenerateHtml(goldBin);
                    // The project hash comes from the main bin. The pack bin supplies the hash and
                    // its HTML report only when the main bin is missing.
                    this.CurrentProject.HashCode = GetHashCode(goldBin);
                }
                
                if(File.Exists(packBin))
                {
                    this.BuildingMeaasge?.Invoke(MessageService.GetMessage((int)ToolsMessageCode.BinHasBeCreatd, Path.GetFileName(packBin)));
                    AppendInfoToBinFile(packBin);
                    if (!File.Exists(goldBin))
                    {
                        GenerateHtml(packBin);
                        this.CurrentProject.HashCode = GetHashCode(packBin);
                    }
                }

                if (File.Exists(goldNbin))
                {
                    this.BuildingMeaasge?.Invoke(MessageService.GetMessage((int)ToolsMessageCode.BinHasBeCreatd, Path.GetFileName(goldNbin)));
                    AppendInfoToBinFile(goldNbin);
                    GenerateHtml(goldNbin);
                }

                if(File.Exists(goldN1bin))
                {
                    this.BuildingMeaasge?.Invoke(MessageService.GetMessage((int)ToolsMessageCode.BinHasBeCreatd, Path.GetFileName(goldN1bin)));
                    AppendInfoToBinFile(goldN1bin);
                    GenerateHtml(goldN1bin);
                }

                // GenerateTXBin swallows its own exceptions, so it never marks the build failed.
                GenerateTXBin();
            }
            catch (Exception ex)
            {
                // Any exception from compiling or post-processing is reported as a build message
                // instead of escaping the thread.
                failed = true;
                this.BuildingMeaasge?.Invoke(ex.Message);
            }
            finally
            {
                IsBuilding = false;
                if (BuildResult != null)
                {
                    // A failed post-processing step turns the result into a failure, so the
                    // handlers neither report success nor download the bin.
                    if (failed && BuildResult.Result == CompileResultCode.Success)
                    {
                        var failedResult = new BuildingResultImpl { Result = CompileResultCode.BUILD_ERROR };
                        failedResult.Msgs.AddRange(BuildResult.Messages);
                        BuildResult = failedResult;
                    }
                    this.CurrentProject.HasBuild = BuildResult.Result == CompileResultCode.Success;
                    // Handlers run on the UI thread; Invoke blocks the worker until they return.
                    Application.Current.Dispatcher.Invoke(new Action(() => {
                        this.BuildCompleted?.Invoke(BuildResult);
                    }));
                }
            }
        }

        /// <summary>
        /// UseBuiltinKernel is true outside debug mode, and in debug mode only when
        /// GenerateResource is set. Debug mode also keeps intermediate files, shows assembler
        /// errors and builds in the project's folder.
        /// </summary>
        public QCodeBuildConfig CreateConfig(ChipService service)
        {
            QCodeBuildConfig config = new QCodeBuildConfig()
            {
                GenerateChecklist = false,
                UseBuiltinKernel = !ApplicationSetting.AsDebugMode || ApplicationSetting.GenerateResource,
                KeepIntermediateFiles = ApplicationSetting.AsDebugMode,
                ShowAssemblerError = ApplicationSetting.AsDebugMode,
                ResourceSession = Resources,
                PackSpiFlashData = true,
                Lang=CultureService.CurrentCulture
            };
            if (ApplicationSetting.AsDebugMode)
            {
                config.BuildingDirectory = Path.GetDirectoryName(CurrentProject.FileName);
            }

            // The SPI encoder adapter is registered only when the encoder tool is known and the
            // domain API reports level 3 or higher. A null DomainAPI makes the lifted comparison
            // false.
            if (ToolInfoManager.GetInfo(ToolId.SpiEncoder) != null)
            {
                if (FileService.DomainAPI?.GetApiLevel() >= 3)
                {
                   config.ServiceInstance.Add(new Tuple<Type, object>(typeof(ISpiEncoder), new Quaneno.SpiEncoderInterface.SpiEncoderAdapter( FileService.DomainAPI)));
                }
                
            }
            // The chip service passed to Build is registered with the builder as its IBodyFilter.
            config.ServiceInstance.Add(new Tuple<Type, object>(typeof(IBodyFilter), service));
            config.QCodeVersion = QuanenoAssemblyInfo.GetProductFullName();
            return config;
        }

        private void AppendInfoToBinFile(string bin)
        {
            String appendingString = string.Format("{0} {1}", "Q-Code", QuanenoAssemblyInfo.ToProductVersion());

            // Source and destination are the same path, so the "Q-Code <version>" entry is written
            // back into the bin itself.
            BinFileManager.AnnexationToolInformation(bin, bin, new string[] { appendingString });
        }

        private void GenerateHtml(string bin)
        {
            // The report is an .htm file beside the bin with the same base name.
            String binName = System.IO.Path.ChangeExtension(bin, ".htm");
            
            Quaneno.Bin.Html.HtmlManager.GenerateHtml(bin, binName, null);
        }

        public static int GetHashCode(string bin)
        {
            var raw = File.ReadAllBytes(bin);
            // Hashes the Base64 text of the whole file, which is read fully into memory first.
            var hashcode = System.Convert.ToBase64String(raw).GetHashCode();
            return hashcode;
        }

        private void GenerateTXBin()
        {
            try
            {
                // Runs only for QFID-enabled projects whose carrier frequency is 530, with the
                // project folder as its target.
                if (CurrentProject.QFID.Enabled && CurrentProject.QFID.CarrierFreq== 530)
                {
                    Quaneno.TagGenerator.TXBinGeneratorService.GenerateBin(Path.GetDirectoryName(CurrentProject.FileName));
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            // In debug mode the session is kept rather than disposed.
            if (!ApplicationSetting.AsDebugMode)
            {
                Resources?.Dispose();
                Resources = null;
            }
        }
        #endregion


    }
}
