/*
 * Converts, sizes and generates encoder projects for NX1 MP3-family chips, and reports failure as
 * false or a default BuildProjectResult instead of an exception. Most methods create a
 * SpiEncoderProject and initialize it. They then load it from a project file or fill it from voice
 * files before building or writing it. BuildProject, Optimize and GenerateDefaultProject share one
 * CancellationTokenSource: each replaces it first if it was cancelled, then passes its token on,
 * and Cancel signals the current one. ExportProject and IsSupportProject pass a project only
 * through VerifyProject; the two generate methods accept only flash sizes listed in
 * SPI_FLASH_SIZES.
 */
namespace Quaneno.SpiEncoder.Domain.Detail
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.IO;
    using Quaneno.SpiEncoder.Core;
    using Quaneno.SpiEncoder.Core.Factory;
    using Quaneno.SpiEncoder.Core.Rules;
    using Quaneno.Util;
    using Quaneno.Core;
    using Quaneno.SpiEncoder.Domain;
    using BuildProjectResult = Quaneno.SpiEncoder.Domain.BuildProjectResult;
    using VoiceSectionInformation = Quaneno.SpiEncoder.Domain.VoiceSectionInformation;

    /// <summary>
    /// Spi_Encoder的API實作類別
    /// </summary>
    internal class SelfApi_MP3Like : MarshalByRefObject, IDomainApi_MP3Like
    {
        /// <summary>
        /// Flash大小的對應表
        /// </summary>
        private readonly Dictionary<long, SPIFlashSize> SPI_FLASH_SIZES = new Dictionary<long, SPIFlashSize>()
        {
            { long.MaxValue, SPIFlashSize.Unlimited},
            { 512, SPIFlashSize.M512},
            { 256, SPIFlashSize.M256},
            { 128, SPIFlashSize.M128},
            { 64, SPIFlashSize.M64},
            { 32, SPIFlashSize.M32},
            { 16, SPIFlashSize.M16},
            { 8, SPIFlashSize.M8},
            { 4, SPIFlashSize.M4},
            { 2, SPIFlashSize.M2}
        };
        /// <summary>
        /// 接取關閉消失的token資料
        /// </summary>
        private CancellationTokenSource CancellationTokenSource { get; set; } = new CancellationTokenSource();

        /// <summary>
        /// 導出專案成txt
        /// </summary>
        /// <param name="inputProjectPath">來源專案路徑</param>
        /// <param name="outputProjectDirectory">輸出目錄</param>
        /// <returns>執行成功是否有值</returns>
        public bool ExportProject(string inputProjectPath, string outputProjectDirectory)
        {
            // The project is created for NX1; loading sets the chip of the file, which
            // VerifyProject then checks.
            var project = new SpiEncoderProject(ChipSeries.NX1, true);
            // Initialize and the XML load sit in a try, so an unreadable or malformed file is
            // reported as false rather than thrown.
            try
            {
                project.Initialize();
                ProjectFactory.XmlDocumentToProject(project, ProjectFactory.ReaderXml(inputProjectPath),
                   ProjectFactory.GetChipSeries(inputProjectPath), false);
            }
            catch
            {
                return false;
            }
            // The loaded project is used only for the support check; the export itself reads the
            // original file again by its path.
            if (!VerifyProject(project, false)) return false;
            return ProjectFactory.ExportProject(inputProjectPath, outputProjectDirectory);
        }

        /// <summary>
        /// 進行專案轉換成bin檔
        /// </summary>
        /// <param name="inputProjectPath">來源路徑</param>
        /// <param name="outputBinPath">目標路徑</param>
        /// <returns>執行結果訊息</returns>
        public BuildProjectResult BuildProject(string inputProjectPath, string outputBinPath)
        {
            // A CancellationTokenSource cannot be reset after Cancel, so without this replacement
            // every build after one Cancel would start out already cancelled.
            if (CancellationTokenSource.IsCancellationRequested)
            {
                //由於cancel後token會失效，因此需要新建一個
                CancellationTokenSource = new CancellationTokenSource();
            }
            // The token is taken once here, so a Cancel during the build reaches this build, while
            // the next call gets a fresh source.
            var cancellationToken = CancellationTokenSource.Token;            

            var project = new SpiEncoderProject(ChipSeries.NX1, true);
            try
            {
                try
                {
                    project.Initialize();
                    ProjectFactory.XmlDocumentToProject(project, ProjectFactory.ReaderXml(inputProjectPath),
                       ProjectFactory.GetChipSeries(inputProjectPath), false);
                }
                catch
                {
                    // A load failure returns a default BuildProjectResult with Success not set and
                    // no sizes.
                    return new BuildProjectResult();
                }
                // OutputFile is true so the bin is written to outputBinPath; htm output,
                // multi-file output, the over-size message and the action, MIDI pitch-bend and
                // LED-strip checks are all off.
                var result = project.Build(outputBinPath, new BuildProjectConfigure(cancellationToken) { Generatehtm = false, MultiFile = false, OutputFile = true, ShowOverRomSizeMessage = false, CheckAction = false,CheckMIDIPithBend=false,CheckLEDStrip=false });
                if (!File.Exists(outputBinPath))
                    return new BuildProjectResult(); //若轉換失敗直接回傳錯誤訊息
                // Sizes are copied before any check so that an over-size result can still report
                // them.
                var Result = new BuildProjectResult { UsedRomSize = result.UsedRomSize, MaxRomSize = result.MaxRomSize };
                //需要紀錄VoiceSection資訊
                foreach (var voiceSection in project.VoiceSection.Items)
                {
                    // Sections with no file name or a file already reported are skipped, and so are
                    // sections whose NX1 option is missing or not an NX1Option.
                    if (string.IsNullOrEmpty(voiceSection.FileName) || Result.VoiceSectionInformation.ContainsKey(voiceSection.FileName)) continue;
                    if (voiceSection.Options.ContainsKey(ChipSeries.NX1))
                    {
                        // Factor and bandwidth come from the NX1 option and the ROM size from the
                        // section itself; entries are keyed by file name, not full path.
                        var option = voiceSection.Options[ChipSeries.NX1] as NX1Option;
                        if (option != null)
                            Result.VoiceSectionInformation.Add(voiceSection.FileName, new VoiceSectionInformation { Factor = option.Factor.Value, Bandwidth = option.SubbandBandwidth.Value, RomSize = voiceSection.RomSize });
                    }
                }
                //進行Rom Size大小檢測
                if (Result.UsedRomSize > Result.MaxRomSize)
                {
                    // Example: UsedRomSize 5000 with MaxRomSize 4096 sets OverRomSize, deletes the
                    // bin and returns sizes and section data with Success unset; equal sizes pass.
                    Result.OverRomSize = true;
                    //超過Rom Size則需要將檔案刪除
                    try
                    {
                        // A failed delete is ignored; the over-size result is returned either way.
                        File.Delete(outputBinPath);
                    }
                    catch
                    {
                        //無作為
                    }
                    return Result;
                }
                //進行最終檢查，檔案是否存在
                if (!File.Exists(outputBinPath))
                    return new BuildProjectResult(); //若轉換失敗直接回傳錯誤訊息
                // Success is set only here, once the file exists and the used size is within the
                // maximum.
                Result.Success = true;
                //最後結果
                return Result;
            }
            catch
            {
                // The outer catch turns any failure in the build or in collecting section data
                // into a default result.
                return new BuildProjectResult();
            }
        }

        /// <summary>
        /// 對專案進行最佳化檢查，不存檔案只做專案的檢查計算
        /// </summary>
        /// <param name="inputProjectPath">來源專案檔案</param>
        /// <returns>執行結果訊息</returns>
        public BuildProjectResult Optimize(string inputProjectPath)
        {
            // Same token renewal as in BuildProject; ProjectFactory.Optimize receives the current
            // token.
            if (CancellationTokenSource.IsCancellationRequested)
            {
                //由於cancel後token會失效，因此需要新建一個
                CancellationTokenSource = new CancellationTokenSource();
            }
            var cancellationToken = CancellationTokenSource.Token;
            try
            {
                // Optimize loads the project from its path itself, so no project is created here;
                // progress goes to a NullProgressHandler.
                var result = ProjectFactory.Optimize(inputProjectPath, new NullProgressHandler(), cancellationToken);
                // Keys are cut to bare file names, so two sections whose paths share a file name
                // make ToDictionary throw and the catch returns a default result. RomSize is
                // looked up under the chosen factor: with Factor 3 and sizes {2: 900, 3: 1200} it
                // is 1200, and 0 if factor 3 has no entry.
                return new BuildProjectResult
                {
                    Success = result.Success,
                    MaxRomSize = result.MaxRomSize,
                    OverRomSize = result.OverRomSize,
                    UsedRomSize = result.UsedRomSize,
                    VoiceSectionInformation = result.VoiceSectionInformation.ToDictionary(section => Path.GetFileName(section.Key), section => new VoiceSectionInformation
                    {
                        Factor = section.Value.Factor,
                        Bandwidth = section.Value.Bandwidth,
                        RomSize = section.Value.VoiceRomSize.ContainsKey(section.Value.Factor) ? section.Value.VoiceRomSize[section.Value.Factor] : 0
                    })
                };
            }
            catch
            {
                // Any exception from Optimize or from the mapping is reported as a default result.
                return new BuildProjectResult();
            }
        }

        /// <summary>
        /// 依據任務包和Voice wav檔以及修訂版號生成新的專案檔
        /// </summary>
        /// <param name="outputProjectPath">輸出專案檔案路徑</param>
        /// <param name="family">晶片家族</param>
        /// <param name="spiFlashSize">輸入晶片大小,當指定為long.MaxValue時Flash大小為Unlimited</param>
        /// <param name="systemClcok">系統時鐘設定，專案環境的SystemClock</param>
        /// <param name="sections">語音區段資訊</param>
        /// <param name="isCalculateVoiceRomSize">是否進行語音Rom 大小計算</param>
        /// <returns></returns>
        public BuildProjectResult GenerateDefaultProject(string outputProjectPath, ChipFamily family, long spiFlashSize, byte systemClcok, List<VoiceSectionInformation> sections, bool isCalculateVoiceRomSize)
        {
            // Same token renewal as in BuildProject; the token goes to the sizing build further
            // down.
            if (CancellationTokenSource.IsCancellationRequested)
            {
                //由於cancel後token會失效，因此需要新建一個
                CancellationTokenSource = new CancellationTokenSource();
            }
            var taskToken = CancellationTokenSource.Token;
            // Only the table's keys are accepted: 2, 4, 8, 16, 32, 64, 128, 256, 512, or
            // long.MaxValue for Unlimited. Any other value, such as 100, returns a default result
            // before any work.
            if (!SPI_FLASH_SIZES.ContainsKey(spiFlashSize))
                return new BuildProjectResult();
            try
            {
                //依據系列生成專案
                //MP3並不存在任務包，因此在此就開始專案化
                var project = new SpiEncoderProject(ChipSeries.NX1, isCalculateVoiceRomSize);
                // Both MP3 families are looked up as CHIP_FAMILY_NX1_MP3_00 when choosing the
                // series, other families as given; the 330 family still differs later in the clock
                // setting.
                var virtualFamily = new ChipFamily[] { ChipFamily.CHIP_FAMILY_NX1_MP3_00,ChipFamily.CHIP_FAMILY_NX1_MP3_330 }.Any((body => body == family)) ? ChipFamily.CHIP_FAMILY_NX1_MP3_00 : family;
                // Only the first series of the family in enum order is used; the project is
                // rebuilt only if that series differs from NX1.
                foreach (ChipSeries series in from series in ((ChipSeries[])Enum.GetValues(typeof(ChipSeries))) where OptionFactory.GetChipFamily(series) == virtualFamily select series)
                {
                    if (project.Info.Chip.Value == series) break;
                    project = new SpiEncoderProject(series, isCalculateVoiceRomSize);
                    break;
                }
                //初始化專案
                project.Initialize();
                //設置flash大小
                project.Info.SPIFlashSize.Value = SPI_FLASH_SIZES[spiFlashSize];

                //設置晶片時鐘               
                if (project.Info.Options[ChipSeries.NX1] is NX1InformationOption option)
                    OptionFactory.SetHighClockFrequency(option, project.Info.MaskRomBody, systemClcok, family == ChipFamily.CHIP_FAMILY_NX1_MP3_330);

                // Each file is added with DPCM_24KHz and its own bandwidth and factor, then given
                // an action step at the index of the section just appended, so the third file, for
                // example, gets a step for index 2.
                foreach (var voiceSection in sections)
                {
                    project.AddVoiceSection(voiceSection.FilePath, VoiceEncodingAlgorithm.DPCM_24KHz, voiceSection.Bandwidth, voiceSection.Factor);
                    var tempSection = project.VoiceSection.Items;
                    //模仿專案腳本的步驟，在Action加入新增的專案區塊
                    var section = tempSection[tempSection.Count - 1];
                    project.AddStep(tempSection.Count - 1, section);
                }
                // Without ROM size calculation the project is written at once and only Success is
                // filled, from whether the file exists; no sizes are computed and no over-size
                // check is made.
                if (!isCalculateVoiceRomSize)
                {
                    project.Writer(outputProjectPath, "2", "14", "250717", "00");
                    return new BuildProjectResult
                    {
                        Success = File.Exists(outputProjectPath)                        
                    };
                }                
                //進行專案轉換，由於需要將檔案容量大小都讀取返回，因此必須進行轉換BIN檔的動作
                //但是絕對不能留下BIN檔案，因此會先創建一個亂數的副檔名作為輸出檔名，在轉換生成後若存在則刪除
                //檔名不可與既有檔案重複，因此一直重新產生檔名直到沒有同名檔案為止
                var temporaryOutputBinPath = Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), EnumEx.GetFileTypeExtension(FileType.BIN));
                // Random names are drawn until none exists in the temp folder, so no existing file
                // is overwritten here or deleted later.
                while (File.Exists(temporaryOutputBinPath))
                {
                    temporaryOutputBinPath = Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), EnumEx.GetFileTypeExtension(FileType.BIN));
                }
                // This build runs only to obtain sizes; OutputFile is false, and the temporary
                // path is still deleted afterwards in case a file was produced.
                var result = project.Build(temporaryOutputBinPath, new BuildProjectConfigure(taskToken) { Generatehtm = false, MultiFile = false, OutputFile = false, ShowOverRomSizeMessage = false });
                var Result = new BuildProjectResult { UsedRomSize = result.UsedRomSize, MaxRomSize = result.MaxRomSize };
                //需要紀錄VoiceSection資訊
                foreach (var voiceSection in project.VoiceSection.Items)
                {
                    // Same collection as in BuildProject: empty names, repeated names and sections
                    // without an NX1Option are left out.
                    if (string.IsNullOrEmpty(voiceSection.FileName) || Result.VoiceSectionInformation.ContainsKey(voiceSection.FileName)) continue;
                    if (voiceSection.Options.ContainsKey(ChipSeries.NX1))
                    {
                        var voiceSectionOption = voiceSection.Options[ChipSeries.NX1] as NX1Option;
                        if (voiceSectionOption != null)
                            Result.VoiceSectionInformation.Add(voiceSection.FileName, new VoiceSectionInformation { Factor = voiceSectionOption.Factor.Value, Bandwidth = voiceSectionOption.SubbandBandwidth.Value, RomSize = voiceSection.RomSize });
                    }
                }
                //最後需要將暫存檔釋放掉，不然會留下大量暫存檔案
                try
                {
                    // Deleting before the size check removes the temporary file on both the
                    // over-size path and the success path; a failed delete is ignored.
                    File.Delete(temporaryOutputBinPath);
                }
                catch
                {
                    //無作為
                }
                //進行Rom Size大小檢測
                if (Result.UsedRomSize > Result.MaxRomSize)
                {
                    // When the voices exceed the flash size, no project file is written; the
                    // result carries the sizes and section data with OverRomSize set.
                    Result.OverRomSize = true;                    
                    return Result;
                }
                // The project is written only when its used size fits, and success is then judged
                // by whether the file exists.
                project.Writer(outputProjectPath, "2", "14", "250717", "00");
                //進行最終檢查，檔案是否存在
                if (!File.Exists(outputProjectPath))
                    return new BuildProjectResult(); //若轉換失敗直接回傳錯誤訊息
                Result.Success = true;
                //最後結果
                return Result;
            }
            catch
            {
                // Any exception, including one from the build, yields a default result.
                return new BuildProjectResult();
            }
        }
      
        /// <summary>
        /// 進行專案合併成新專案
        /// 專案必須是一致情況下進行
        /// </summary>
        /// <param name="inputProjectPath">來源專案開啟合併對象</param>
        /// <param name="outputProjectPath">輸出專案檔案位置</param>
        /// <param name="family">晶片家族</param>
        /// <param name="spiFlashSize">輸入晶片大小,當指定為long.MaxValue時Flash大小為Unlimited</param>
        /// <param name="systemClcok">系統時鐘設定，專案環境的SystemClock</param>
        /// <param name="sections">語音區段資訊</param>
        /// <returns>專案合併結果</returns>
        public bool GenerateMergeProject(string inputProjectPath, string outputProjectPath, ChipFamily family, long spiFlashSize, byte systemClcok, List<VoiceSectionInformation> sections)
        {
            //因為其他設置在初步確認步驟已經做過設定
            //所以有幾件事情是需要我們做的
            //1. 將vioce路徑修改，修改好後將語音發聲的部分逐一依照voice section修改
            //2. 最後紀錄output專案
            if (!SPI_FLASH_SIZES.ContainsKey(spiFlashSize))
                return false;
            // The project is rebuilt only when the file's series equals the NX1 default, so
            // this rebuild leaves the chip the same.
            var project = new SpiEncoderProject(ChipSeries.NX1, false);            
            // An unreadable file or any later failure in the try makes the method return false.
            try
            {
                var checkSeries = ProjectFactory.GetChipSeries(inputProjectPath);
                if (checkSeries != ChipSeries.NX_INVALID && checkSeries == project.Info.Chip.Value)
                {
                    project = new SpiEncoderProject(checkSeries, false);
                }
                project.Initialize();
                // The flash size and clock set next come from the arguments and are applied after
                // the file has been loaded.
                ProjectFactory.XmlDocumentToProject(project, ProjectFactory.ReaderXml(inputProjectPath),
                   ProjectFactory.GetChipSeries(inputProjectPath), false);
                //設置flash大小
                project.Info.SPIFlashSize.Value = SPI_FLASH_SIZES[spiFlashSize];

                //設置晶片時鐘                
                if (project.Info.Options[ChipSeries.NX1] is NX1InformationOption option)
                    OptionFactory.SetHighClockFrequency(option, project.Info.MaskRomBody, systemClcok, family == ChipFamily.CHIP_FAMILY_NX1_MP3_330);
                //語音區段合併只允許NX1語音區段
                var sectionList = (from step in project.Sentences.Items where step.Section.Value != null && step.Section.Value.SectionType == SectionTypes.Voice select step).ToDictionary(step => step.StepIndex, step => step.Section.Value.Label);
                //語音區段的路徑只是對映檔名，所以需要手動覆蓋
                foreach (var voiceSection in project.VoiceSection.Items)
                {
                    // Sections that receive no voice from the list below keep this empty path.
                    voiceSection.Path = string.Empty; //先清除路徑，若需要使用又沒指定路徑的狀況則會視為有異動                    
                }
                //處理新增的語音區段新增動作
                int index = 0;
                // Voices are matched to existing sections by position: the i-th voice overwrites
                // the path, algorithm, bandwidth and factor of the i-th section, and any beyond
                // the existing count are appended. With 2 existing sections and 3 voices, two are
                // overwritten and one is added.
                foreach (var voice in sections)
                {
                    //若於voice section無法獲取項目則直接新增
                    if (project.VoiceSection.Items.Count <= index)
                    {
                        // Appended sections get no action step here, unlike in
                        // GenerateDefaultProject.
                        project.AddVoiceSection(voice.FilePath, VoiceEncodingAlgorithm.DPCM_24KHz, voice.Bandwidth, voice.Factor);
                    }
                    else
                    {
                        project.VoiceSection.Items[index].Path = voice.FilePath;
                        //直接修改項目屬性
                        var voiceSectionOption = project.VoiceSection.Items[index].Options.GetOption<NX1Option>();
                        if (voiceSectionOption == null) continue;
                        voiceSectionOption.Algorithm.Value = VoiceEncodingAlgorithm.DPCM_24KHz;
                        voiceSectionOption.SubbandBandwidth.Value = voice.Bandwidth;
                        voiceSectionOption.Factor.Value = voice.Factor;
                    }
                    index++;
                }
                //處理語音區段與步驟的對應動作
                foreach (var step in sectionList)
                {
                    // Each step recorded before the edits is pointed at the first voice section
                    // whose label equals its old one; a step with no matching label keeps its
                    // section. The lookup indexes Sentences.Items by StepIndex, so it relies on
                    // StepIndex equalling the step's position.
                    foreach (var section in project.VoiceSection.Items.Where(section => section.Label == step.Value))
                    {
                        project.Sentences.Items[step.Key].Section.Value = section;
                        break;
                    }
                }
                project.Writer(outputProjectPath, "2", "14", "250717", "00");
                // Success is judged only by whether the output file exists after writing.
                return File.Exists(outputProjectPath);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 驗證是否為支援的項目
        /// </summary>
        /// <param name="inputProjectPath">輸入的專案路徑</param>
        /// <param name="isCommonOTPCode">是否進行OTP驗證</param>
        /// <returns></returns>
        public bool IsSupportProject(string inputProjectPath, bool isCommonOTPCode = false)
        {
            //因為任務包本來就不存在轉換2MP3不用經過任務包的判斷，但是編碼器判斷屬性必須是MP3開啟
            var project = new SpiEncoderProject(ChipSeries.NX1, false);
            // Any failure while reading or loading the file counts as unsupported.
            try
            {
                var checkSeries = ProjectFactory.GetChipSeries(inputProjectPath);
                // The file's series is used only when it matches the default, so any other chip
                // keeps the NX1 project, and loading then sets the chip that VerifyProject
                // checks.
                if (checkSeries != ChipSeries.NX_INVALID && checkSeries == project.Info.Chip.Value)
                {
                    project = new SpiEncoderProject(checkSeries, false);
                }
                project.Initialize();
                ProjectFactory.XmlDocumentToProject(project, ProjectFactory.ReaderXml(inputProjectPath),
                   ProjectFactory.GetChipSeries(inputProjectPath), false);
                // isCommonOTPCode only adds the algorithm check at the end of VerifyProject.
                return VerifyProject(project, isCommonOTPCode);
            }
            catch
            {
                return false;
            }
        }

        #region 專案驗證相關
        /// <summary>
        /// 驗證轉檔器與專案檔是否需要進行轉檔。
        /// </summary>
        /// <param name="project">專案檔案指示</param>
        /// <param name="isCommonOTPCode">是否進行OTP驗證</param>
        /// <returns>是否為可轉換的專案</returns>
        private static bool VerifyProject(SpiEncoderProject project, bool isCommonOTPCode)
        {
            // Only NX1 projects count as convertible.
            if (project.Info.Chip.Value != ChipSeries.NX1)
                return false; //因為只針對MP3做轉換器，所以若目前範圍非MP3就退出

            //需要驗證Cyberon項目是否為錯誤的項目
            if (project.CyberonVoiceRecognitionSection.Enabled)
            {
                //若區塊不存在那也沒事，若存在需要注意資料
                var isFind = project.CyberonVoiceRecognitionSection.Items.Any(section => File.Exists(section.Path.Value));
                // Cyberon sections whose files are missing on disk do not block conversion; one
                // file that exists is enough to reject the project.
                if (isFind)
                    return false;
            }

            // A pairing code counts only when it is both enabled and non-empty; it, anti-copy and
            // N25Q-only each reject the project on their own.
            bool cr8066Feature = project.Info.PairingCode.Enabled && !string.IsNullOrEmpty(project.Info.PairingCode.Value);
            cr8066Feature = cr8066Feature || project.Info.AntiCopy.Value || project.Info.N25QSeriesOnly.Value;
            //若編譯時需要將CR8066功能關閉
            if (cr8066Feature)
            {
                // With isCommonOTPCode set, every NX1 voice option must also use DPCM_24KHz;
                // sections without an NX1Option are not checked, so a project with none passes.
                return false;
            }
            
            //OTP驗證
            if (isCommonOTPCode)
            {
                //確認是否從開啟其專案為MP3專案且是一致代碼
                return project.VoiceSection.Items.Where(section => section.Options.ContainsKey(ChipSeries.NX1)).Select(section => section.Options[ChipSeries.NX1]).OfType<NX1Option>().All(option => option.Algorithm.Value == VoiceEncodingAlgorithm.DPCM_24KHz);
            }

            //既然都跑到這邊而且沒改壞專案那應該全部是可使用的
            //可轉換專案原則上要是一致專案，因此才檢查完後就退出
            return true;
        }
        #endregion

        /// <summary>
        /// 中斷目前正在執行的專案
        /// </summary>
        public void Cancel()
        {
            // Only the source held now is cancelled, which reaches a running BuildProject,
            // Optimize or GenerateDefaultProject; the other public methods take no token. The next
            // of those three calls creates a new source.
            CancellationTokenSource.Cancel();
        }
    }
}
