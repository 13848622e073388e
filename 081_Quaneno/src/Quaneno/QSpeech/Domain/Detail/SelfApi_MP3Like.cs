/*
 * Carries out the Q-Speech project operations inside the separate AppDomain that SelfLoader sets
 * up, and the host calls it through a remoting proxy because it derives from MarshalByRefObject.
 * Every operation except GenerateDefaultProject first reads the input through ReadProject, then
 * works on the in-memory project and writes a project or binary file. Section sizes and chip usage
 * only reflect a change after RunAllRule followed by Wait on every voice section, so that pair
 * comes before every read of ROM figures. BuildProject, Optimize and GenerateMergeProject catch
 * every exception and report failure as a default result or false.
 */
using Quaneno.Core;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Project;
using Quaneno.QSpeech.Core.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;

namespace Quaneno.QSpeech.Domain.Detail
{
    /// <summary>
    /// 實現外掛版 API功能
    /// </summary>
    internal partial class SelfApi_MP3Like : MarshalByRefObject, IDomainApi_MP3Like
    {
        #region IDomainApiMP3Like

        /// <summary>
        /// 確認是否為有效的Q-Speech專案檔
        /// </summary>
        /// <param name="inputProjectPath"><para>Q-Speech專案檔路徑</para>
        /// <para type="">支援多版本nspr專案檔以及靜態nsfx專案檔</para></param>
        /// <returns>是否為有效的Q-Speech專案檔</returns>
        public bool SupportProject(string inputProjectPath)
        {
            // The only test is whether ReadProject can turn the file into a project; its first
            // item is that flag, and the project it built is thrown away.
            var result_1 = ReadProject(inputProjectPath);
            return result_1.Item1;
        }

        /// <summary>
        /// 匯出Q-Speech專案檔
        /// </summary>
        /// <param name="inputProjectPath">Q-Speech專案檔路徑</param>
        /// <param name="outputProjectPath">待產生專案檔路徑</param>
        /// <returns>是否執行匯出，如果執行失敗則回傳偽</returns>
        public bool ExportProject(string inputProjectPath, string outputProjectPath)
        {
            // Reading first rejects files that are not projects before any export is tried; the
            // read project is needed only on the fallback path below.
            var read = ReadProject(inputProjectPath);
            if (!read.Item1)
            {
                return false;
            }
            var project = read.Item2;
            //只有開啟靜態專案檔才可以匯出成動態檔
            var rawPath = string.Empty;
            try
            {
                var document = new XmlDocument();
                // With no resolver, loading never fetches external resources such as a DTD that
                // the file refers to.
                document.XmlResolver = null;
                // If the file parses as XML, it is passed to Export unchanged. A parse failure
                // throws and sends control to the catch block, which exports a rewritten copy
                // instead.
                document.Load(inputProjectPath);
                return QSpeechProjectManager.Export(inputProjectPath, outputProjectPath, false);
            }
            //不是靜態檔
            catch
            {
                // For input that is not plain XML, the project already read is written as a
                // temporary project file in a fresh directory, and that file is what gets
                // exported.
                rawPath = TempFileManager.CreateTempDirectory();
                var tempProjectFile = TempFileManager.RequestDirectoryTempFilePath(rawPath, "prj");
                QSpeechProjectManager.Write(tempProjectFile, project, true);
                return QSpeechProjectManager.Export(tempProjectFile, outputProjectPath, false);
            }
            finally
            {
                // Only the fallback path sets rawPath, so the temporary directory is removed after
                // its export whether Export returned or threw. On the direct path rawPath stays
                // empty and nothing is deleted.
                if (!string.IsNullOrEmpty(rawPath))
                {
                    IOUtils.SafeDeleteDirectory(rawPath);
                }
            }
        }

        /// <summary>
        /// 產生Q-Speech本體檔案
        /// </summary>
        /// <param name="inputProjectPath">Q-Speech專案檔路徑</param>
        /// <param name="outputBinPath">Q-Speech本體檔案路徑</param>
        /// <returns>是否完成產生Q-Speech本體檔案</returns>
        public BuildProjectResult BuildProject(string inputProjectPath, string outputBinPath)
        {
            try
            {
                // Only a project that reads successfully and whose chip reports IsOTP can be
                // built. Anything else returns a fresh BuildProjectResult without Success set.
                var read_1 = this.ReadProject(inputProjectPath);
                //檢查專案檔是否為MP3專案檔
                if (!read_1.Item1 || !read_1.Item2.Chip.IsOTP)
                {
                    return new BuildProjectResult();
                }
                var project = read_1.Item2;
                //載入常規設定
                project.RunAllRule();
                // Sections finish their work after RunAllRule, and waiting on each one makes
                // RomSize_OTP and the chip's RomUsed_OTP reflect the rules before they are read
                // below.
                foreach (var section in project.VoiceSection.Items)
                {
                    section.Wait();
                }
                // Usage figures are captured before the capacity check, so a caller sees them even
                // when the build is refused.
                var result = new BuildProjectResult
                {
                    UsedRomSize = project.Chip.RomUsed_OTP,
                    MaxRomSize = project.Chip.RomSize_OTP,
                };
                //檢查有效記錄長度
                foreach (var section in project.VoiceSection.Items)
                {
                    // Sections without a recording are left out of the report and take no part in
                    // the size check; a file used twice is reported once.
                    if (string.IsNullOrEmpty(section.FileName) || result.VoiceSectionInformation.ContainsKey(section.FileName))
                    {
                        continue;
                    }
                    result.VoiceSectionInformation.Add(section.FileName, new VoiceSectionInformation
                    {
                        RomSize = (int)section.RomSize_OTP,
                        Factor = section.Factor.Value,
                    });
                }
                //如果空間不足則返回
                if (project.Chip.RomUsed_OTP > project.Chip.RomSize_OTP)
                {
                    // Exceeding capacity returns the filled result with OverRomSize set and no
                    // binary written. For example, RomUsed_OTP 1050 against RomSize_OTP 1024 stops
                    // here.
                    result.OverRomSize = true;
                    return result;
                }
                //產生MP3專案檔
                project.Build(outputBinPath, new QSpeechProjectBuildConfig(), default(CancellationToken));
                // The build is judged only by whether the output file now exists. A missing file
                // discards the gathered sizes and returns a default result.
                if (!File.Exists(outputBinPath))
                {
                    return new BuildProjectResult();
                }
                result.Success = true;
                return result;
            }
            catch
            {
                // Any exception from reading, rules or building yields a default result instead of
                // reaching the caller.
                return new BuildProjectResult();
            }
        }

        /// <summary>
        /// 優化Q-Speech專案檔
        /// </summary>
        /// <param name="inputProjectPath">Q-Speech專案檔路徑</param>
        /// <param name="outputProjectPath">待產生專案檔路徑，可以與inputProjectPath相同表示覆蓋原始檔案</param>
        /// <returns>是否完成優化Q-Speech專案檔</returns>
        public BuildProjectResult Optimize(string inputProjectPath, string outputProjectPath)
        {
            try
            {
                var read_1 = this.ReadProject(inputProjectPath);
                if (!read_1.Item1)
                {
                    return new BuildProjectResult();
                }
                var project = read_1.Item2;
                //取得所有可用語速
                var combination = new VoiceEncodingFactor[] { };
                // The speeds to try come from the Factor list of the first voice section only,
                // because the loop breaks after one pass. A project with no sections therefore
                // leaves the array empty.
                foreach (var section in project.VoiceSection.Items)
                {
                    combination = section.Factor.List.Keys.ToArray();
                    break;
                }
                //省略Q-Speech免費版無法組合語速
                if (combination.Length == 0)
                {
                    // With no speeds to try, nothing is optimized and a default result is
                    // returned; this includes a project without voice sections.
                    return new BuildProjectResult();
                }
                //載入常規設定
                project.RunAllRule();
                // Rules run and every section is awaited so the starting sizes are settled before
                // the base size and per-file table are taken.
                foreach (var section in project.VoiceSection.Items)
                {
                    section.Wait();
                }
                //取得基礎空間(不含錄音檔在的值)
                var baseRomSize = project.VoiceSection.Items.Where(section => !string.IsNullOrEmpty(section.FileName)).Aggregate(project.Chip.RomUsed_OTP, (current, section) => current - section.RomSize_OTP);
                //預建所有可能的組合
                var romSize = project.VoiceSection.Items.Where(section => !string.IsNullOrEmpty(section.FileName)).ToDictionary(section => section.FileName, section => new Dictionary<VoiceEncodingFactor, int>() { { section.Factor.Value, section.RomSize_OTP } });
                // baseRomSize above is the usage with every recorded section's size removed. For
                // example, RomUsed_OTP 1000 with recorded sections of 300 and 200 leaves 500.
                // romSize maps each file name to its size per speed, seeded with the current
                // speed. Two sections sharing a file name make ToDictionary throw, which the catch
                // turns into a default result. Each pass below sets every recorded section to one
                // speed, reruns the rules and records the new sizes.
                foreach (var voiceEncodingFactor in combination)
                {
                    //設定所有有效錄音檔為可調語速錄音
                    foreach (var section in project.VoiceSection.Items)
                    {
                        if (string.IsNullOrEmpty(section.FileName))
                        {
                            continue;
                        }
                        section.Factor.Value = voiceEncodingFactor;
                    }
                    // Rules are rerun and sections awaited so RomSize_OTP reflects the speed just
                    // assigned.
                    project.RunAllRule();
                    foreach (var section in project.VoiceSection.Items)
                    {
                        section.Wait();
                    }
                    //紀錄各種語速所需要的記錄大量
                    foreach (var section in project.VoiceSection.Items)
                    {
                        if (string.IsNullOrEmpty(section.FileName))
                        {
                            continue;
                        }
                        if (!romSize.ContainsKey(section.FileName))
                        {
                            // A recorded file that the seeding step did not include ends the whole
                            // optimization with a default result.
                            return new BuildProjectResult();
                        }
                        // Only the first size seen for a file and speed is kept, so the
                        // measurement at the starting speed is not overwritten by a later pass.
                        if (!romSize[section.FileName].ContainsKey(section.Factor.Value))
                        {
                            romSize[section.FileName].Add(section.Factor.Value, section.RomSize_OTP);
                        }
                    }
                }
                //取得優化過最佳解空間
                var composite = NY3RomSizeUtility.Combination(project.Chip.RomSize_OTP, baseRomSize, romSize, combination, default(CancellationToken), default(IProgressHandler));
                // Combination searches for per-file speeds that fit RomSize_OTP, given the base
                // size and the size table. If its first item reports failure, every file falls
                // back to VoiceEncodingFactor.Normal.
                var combinations = composite.Item1 ? composite.Item2 : romSize.ToDictionary(pair => pair.Key, pair => VoiceEncodingFactor.Normal);
                //檢查值是否存在，原始最佳解會由NY3RomSizeUtility.Combination補強
                //重設原始語速
                foreach (var section in project.VoiceSection.Items)
                {
                    if (string.IsNullOrEmpty(section.FileName))
                    {
                        continue;
                    }
                    if (!combinations.ContainsKey(section.FileName))
                    {
                        // A section whose file has no chosen speed keeps the speed from the last
                        // trial pass, which is the last entry of the speed array.
                        continue;
                    }
                    section.Factor.Value = combinations[section.FileName];
                }
                //使用最佳解產生正確最佳語速MP3專案檔
                project.RunAllRule();
                // A final rules pass with the chosen speeds makes the reported sizes and the
                // written project agree.
                foreach (var section in project.VoiceSection.Items)
                {
                    section.Wait();
                }
                var result = new BuildProjectResult
                {
                    UsedRomSize = project.Chip.RomUsed_OTP,
                    MaxRomSize = project.Chip.RomSize_OTP,
                };
                //檢查有效記錄長度
                foreach (var section in project.VoiceSection.Items)
                {
                    if (string.IsNullOrEmpty(section.FileName) || result.VoiceSectionInformation.ContainsKey(section.FileName))
                    {
                        continue;
                    }
                    result.VoiceSectionInformation.Add(section.FileName, new VoiceSectionInformation
                    {
                        RomSize = (int)section.RomSize_OTP,
                        Factor = section.Factor.Value,
                    });
                }
                // The project is written before the capacity check, so the output file exists even
                // when the result reports OverRomSize. Writing over the input path is allowed.
                QSpeechProjectManager.Write(outputProjectPath, project, true);
                if (!File.Exists(outputProjectPath))
                {
                    return new BuildProjectResult();
                }
                //如果空間不足則返回
                if (project.Chip.RomUsed_OTP > project.Chip.RomSize_OTP)
                {
                    // An over-capacity result keeps its figures and sets OverRomSize, but Success
                    // stays unset.
                    result.OverRomSize = true;
                    return result;
                }
                result.Success = true;
                return result;
            }
            catch
            {
                // Any exception during reading, trial passes or writing gives a default result.
                return new BuildProjectResult();
            }
        }

        /// <summary>
        /// 產生Q-Speech專案檔
        /// </summary>
        /// <param name="outputProjectPath">待產生專案檔路徑</param>
        /// <param name="body">COB型號，例如NY102A016N_VA，NY288A032N，分別支援QS2R4、QS288L啟動語系，以及32M-Bits大小啟動條件</param>
        /// <param name="sections"><para>定義記錄內容，每個元素會產生一個專案檔記錄內容，依照序列索引產生記錄內容流水號，即索引值1產生流水號1</para></param>
        /// <returns>是否完成產生Q-Speech專案檔</returns>
        public BuildProjectResult GenerateDefaultProject(string outputProjectPath, string body, List<VoiceSectionInformation> sections)
        {
            // OtpManager resolves the body name to a chip description, and its Generation selects
            // the strategy. A generation with no entry in GENERATE_DEFAULT_PROJECT_COLLECTION uses
            // the MP3 strategy. Nothing here catches exceptions, so failures from the lookup or
            // strategy reach the caller.
            var otp = OtpManager.GetBody(body);
            var strategy = GENERATE_DEFAULT_PROJECT_COLLECTION[GENERATE_DEFAULT_PROJECT_COLLECTION.ContainsKey(otp.Generation) ? otp.Generation : ChipGeneration.MP3];
            return strategy.Execute(new GenerateDefaultProjectConfigure()
            {
                OutputProjectPath = outputProjectPath,
                Body = body,
                Sections = sections,
            });
        }

        /// <summary>
        /// 混合Q-Speech專案檔
        /// </summary>
        /// <param name="inputProjectPath">Q-Speech專案檔路徑</param>
        /// <param name="outputProjectPath">待產生專案檔路徑，可以與inputProjectPath相同表示覆蓋原始檔案</param>
        /// <param name="body">COB型號，例如NY102A016N_VA，NY288A032N，分別支援QS2R4、QS288L啟動語系，以及32M-Bits大小啟動條件</param>
        /// <param name="sections"><para>專案檔記錄內容，包含有效的流程表，需要符合IC型號</para></param>
        /// <returns>是否完成混合Q-Speech專案檔</returns>
        public bool GenerateMergeProject(string inputProjectPath, string outputProjectPath, string body, List<VoiceSectionInformation> sections)
        {
            try
            {
                var read_1 = this.ReadProject(inputProjectPath);
                if (!read_1.Item1)
                {
                    return false;
                }
                var project = read_1.Item2;
                //檢查ICBody是否有效
                ICBody icBody;
                // body must parse as an ICBody member; otherwise the method returns false before
                // the project is changed.
                if (!Enum.TryParse(body, out icBody))
                {
                    return false;
                }
                //取得OTP型號規格
                var otp = OtpManager.GetBody(body);
                // An Id of -1 or a family other than MP3 rejects the body. The project's chip list
                // must also offer it before Chip.Value is switched.
                if ((int)otp.Id == -1 || otp.Family != ChipFamily.MP3)
                {
                    return false;
                }
                if (!project.Chip.List.ContainsKey(icBody))
                {
                    return false;
                }
                project.Chip.Value = icBody;
                //更換指定IC系列記錄週期表
                var voiceSections = project.VoiceSection.Items.ToArray();
                // Input entries are matched to existing voice sections by position, and sections
                // beyond the input count are left as they were. For example, a project with 2
                // sections and 3 entries reuses both and adds a third on the last pass.
                var index = 0;
                foreach (var section in sections)
                {
                    // When the index runs past the snapshot, a section is added with the entry's
                    // speed and the array is taken again so voiceSections[index] exists.
                    if (voiceSections.Length <= index)
                    {
                        //若丟進檢查過的List指令卻沒有撈到資料，故改成function的寫法
                        project.AddVoiceSection(section.Factor);
                        voiceSections = project.VoiceSection.Items.ToArray();
                    }
                    var item = voiceSections[index];
                    item.Path.Value = section.FilePath;
                    item.Factor.Value = section.Factor;
                    // Play speed is converted through ChipFactory for the series of the chip just
                    // selected, so the chip must be set before this loop.
                    item.PlaySpeed.Value = ChipFactory.GetPlaySpeed(project.Chip.ICSeries, section.PlaySpeed);
                    //強制修改流程表語速
                    foreach (var pair in project.Sentences.Items)
                    {
                        foreach (var step in pair.Value)
                        {
                            // Every sentence step that plays this section gets the same play
                            // speed. Each of its output signals found in ChipFactory.QIO_SIGNAL
                            // for the project is reset to None, and other signals are kept.
                            if (step.Section.Value != null && step.Section.Value.Equals(item))
                            {
                                step.PlaySpeed.Value = item.PlaySpeed.Value;
                                foreach (var outputSignal in step.OutputSignal)
                                {
                                    if (!ChipFactory.QIO_SIGNAL(project)
                                                 .Contains(outputSignal.Value.Value))
                                    {
                                        continue;
                                    }
                                    outputSignal.Value.Value = StepOutputSignalType.None;
                                }
                            }
                        }
                    }
                    index++;
                }
                // Success is judged by whether the written file exists; overwriting the input path
                // also counts.
                QSpeechProjectManager.Write(outputProjectPath, project, true);
                return File.Exists(outputProjectPath);
            }
            catch
            {
                // Any exception while reading, changing or writing the project yields false.
                return false;
            }
        }

        /// <summary>
        /// 計算語速組合所需的記錄長度
        /// </summary>
        /// <param name="baseRomSize">可用基礎記錄長度</param>
        /// <param name="combinations">產生的語速列表</param>
        /// <param name="romSize">產生的所有可能記錄長度組合</param>
        private static int SumRomSize(int baseRomSize, Dictionary<string, VoiceEncodingFactor> combinations, Dictionary<string, Dictionary<VoiceEncodingFactor, int>> romSize)
        {
            // Adds to baseRomSize the size recorded for each file at its chosen speed; a pair with
            // no recorded file or speed adds nothing. For example, base 500, file a at 300 and
            // file b at 150 gives 950.
            return baseRomSize + combinations.Where(combination => romSize.ContainsKey(combination.Key) && romSize[combination.Key].ContainsKey(combination.Value)).Sum(combination => romSize[combination.Key][combination.Value]);
        }

        #endregion

        /// <summary>
        /// Default-project strategies keyed by chip generation. Only MP3 and APR have entries, and
        /// GenerateDefaultProject maps any other generation to the MP3 one.
        /// </summary>
        private readonly Dictionary<ChipGeneration, IGenerateDefaultProject> GENERATE_DEFAULT_PROJECT_COLLECTION = new Dictionary<ChipGeneration, IGenerateDefaultProject>()
        {
            { ChipGeneration.MP3, new NY3DBGenerateDefaultProject() },
            { ChipGeneration.APR, new NY3PEGenerateDefaultProject() },
        };
    }
}
