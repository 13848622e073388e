/*
 * Turns a build request into a binary image by picking one of three external console tools from
 * the chip family in the config and running it on the project file. Build is the entry point, and
 * BuildBinFile looks up the tool path and dispatches to the matching method. The QCode path
 * converts the config's IC body into a mask ROM id and lets a family-specific builder produce the
 * result. The QTone and QSpeech paths fill a tool-specific result themselves from the tool's
 * success flag, over-ROM-size flag and ROM figures. Each tool wrapper is loaded before its build
 * call and disposed right after it.
 */
using Mp3Like.Domain.Qcode;
using Mp3Like.Utils;
using Quaneno.Core;
using Quaneno.Mp3Like.Core.Build.BuildResult;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.Tools;

namespace Mp3Like.Service
{
    internal class BuildService
    {
        #region 公開方法
        /// <summary>
        /// Returns null for a null config, and also when the family has no case in the dispatch, so
        /// callers must check for null as well as for an error result.
        /// </summary>
        public AbstractBuildResult Build(BuildConfig buildConfig)
        {
            if (buildConfig == null) return null;

            AbstractBuildResult buildResult = null;

            buildResult = this.BuildBinFile(buildConfig);

            return buildResult;
        }
        #endregion 公開方法

        #region 私有方法

        #region Build

        /// <summary>
        /// Seven families go to QCode, Ny2A goes to QTone and Ny3B goes to QSpeech; any other
        /// family leaves the result null. The tool path is looked up on each call, just before the
        /// matching build runs.
        /// </summary>
        private AbstractBuildResult BuildBinFile(BuildConfig buildConfig)
        {
            AbstractBuildResult buildResult = null;
            string qcodePath;
            string qtonePath;
            string qspeechPath;

            switch (buildConfig.NyChipFamily)
            {
                case NyChipFamily.Ny4A:
                case NyChipFamily.Ny5A:
                case NyChipFamily.IxbeZo:
                case NyChipFamily.Ny6A:
                case NyChipFamily.Ny7A:
                case NyChipFamily.Nx1A:
                case NyChipFamily.Nx1EF:
                    qcodePath = PathInfoUtils.GetToolPath(ToolId.QCODE_CONSOLE);
                    buildResult = this.BuildQCode(buildConfig, qcodePath);
                    break;
                case NyChipFamily.Ny2A:
                    qtonePath = PathInfoUtils.GetToolPath(ToolId.QTONE_CONSOLE);
                    buildResult = this.BuildQTone(buildConfig, qtonePath);
                    break;

                case NyChipFamily.Ny3B:
                    qspeechPath = PathInfoUtils.GetToolPath(ToolId.QSPEECH_CONSOLE);
                    buildResult = this.BuildQSpeech(buildConfig, qspeechPath);
                    break;
            }

            return buildResult;
        }

        private AbstractBuildResult BuildQCode(BuildConfig buildConfig, string toolPath)
        {
            NyChipFamily family = buildConfig.NyChipFamily;
            string projectPath = buildConfig.ProjectFilePath;
            string binPath = buildConfig.BinFilePath;
            AbstractBuildResult result;
            NyOtpId nyOtpId = buildConfig.IcBody;
            ChipUtils chipUtils = new ChipUtils();
            // The IC body is converted twice, from NyOtpId to OtpId and then from OtpId to
            // MaskRomId, because the builder is given only the mask ROM id.
            OtpId otpId = chipUtils.ConvertOtpId(nyOtpId);
            MaskRomId maskId = chipUtils.ConvertMaskRomId(otpId);

            using (QCodeDomain qcode = new QCodeDomain(toolPath))
            {
                // Load runs before GetBuilder and Build, and the domain is disposed when the block
                // ends, after the result has been taken.
                qcode.Load();
                result = qcode.GetBuilder(family).Build(maskId, projectPath, binPath);
            }

            return result;
        }
        private AbstractBuildResult BuildQSpeech(BuildConfig buildConfig, string toolPath)
        {
            NyChipFamily family = buildConfig.NyChipFamily;
            string projectPath = buildConfig.ProjectFilePath;
            string binPath = buildConfig.BinFilePath;
            NyOtpId nyOtpId = buildConfig.IcBody;
            // The paths are set up front, so the caller gets them back whether the build succeeds
            // or fails.
            QSpeechBuildResult buildResult = new QSpeechBuildResult()
            {
                ProjectFilePath = projectPath,
                BinFilePath = binPath
            };
            using (Quaneno.QSpeech.Domain.DomainApi_MP3Like qSpeech = new Quaneno.QSpeech.Domain.DomainApi_MP3Like(toolPath))
            {
                qSpeech.Load();
                Quaneno.QSpeech.Domain.BuildProjectResult qSpeechBuildResult = qSpeech.BuildProject(projectPath, binPath);
                if (qSpeechBuildResult.Success)
                {
                    // 成功
                    buildResult.Result = ResultType.Success;
                }
                else
                {
                    // An over-size failure is reported only through IsOverRomSize and adds no
                    // error entry. Any other failure adds a generic message from dictionary entry
                    // 18. Both cases end with Result set to Error.
                    if (qSpeechBuildResult.OverRomSize)
                    {
                        // 錯誤:錄音段落時間過長
                        buildResult.IsOverRomSize = true;
                    }
                    else
                    {
                        string errmsg = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(18);
                        buildResult.Errors.Add(new Quaneno.Mp3Like.Core.Build.BuildError.DefaultBuildError(errmsg));
                    }

                    // 失敗
                    buildResult.Result = ResultType.Error;
                }
                // ROM size and usage are copied on both branches, so a failed build still carries
                // the tool's maximum and used ROM figures.
                buildResult.OtpRomSize = qSpeechBuildResult.MaxRomSize;
                buildResult.OtpRomUse = qSpeechBuildResult.UsedRomSize;
            }

            return buildResult;
        }
        private AbstractBuildResult BuildQTone(BuildConfig buildConfig, string toolPath)
        {
            NyChipFamily family = buildConfig.NyChipFamily;
            string projectPath = buildConfig.ProjectFilePath;
            string binPath = buildConfig.BinFilePath;
            QToneBuildResult buildResult = new QToneBuildResult()
            {
                ProjectFilePath = projectPath,
                BinFilePath = binPath
            };
            // Load must come before BuildProject, and the wrapper is disposed once the result
            // fields have been copied.
            using (Quaneno.QTone.Domain.DomainApi_MP3Like qTone = new Quaneno.QTone.Domain.DomainApi_MP3Like(toolPath))
            {
                qTone.Load();
                Quaneno.QTone.Domain.BuildProjectResult qToneBuildResult = qTone.BuildProject(projectPath, binPath);
                if (qToneBuildResult.Success)
                {
                    // 成功
                    buildResult.Result = ResultType.Success;
                }
                else
                {
                    // This uses the same mapping as the QSpeech path, except that the generic
                    // failure text comes from dictionary entry 19.
                    if (qToneBuildResult.OverRomSize)
                    {
                        // 錯誤:錄音段落時間過長
                        buildResult.IsOverRomSize = true;
                    }
                    else
                    {
                        string errmsg = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(19);
                        buildResult.Errors.Add(new Quaneno.Mp3Like.Core.Build.BuildError.DefaultBuildError(errmsg));
                    }

                    // 失敗
                    buildResult.Result = ResultType.Error;
                }
                buildResult.OtpRomSize = qToneBuildResult.MaxRomSize;
                buildResult.OtpRomUse = qToneBuildResult.UsedRomSize;
            }

            return buildResult;
        }

        #endregion Build
        
        #endregion 私有方法
    }
}
