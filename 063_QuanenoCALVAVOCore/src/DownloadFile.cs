/*
 * Holds the chosen download file path as a rule-driven string option. Alongside it are companion
 * options for size, checksum, body and recommended version, the chip family, and the loaded bin
 * file that the builders read. Export writes an update image for embedded flash or SPI flash
 * through a temporary file. It copies that file to the requested path only when the build
 * succeeded.
 */
using System;
using System.IO;
using Quaneno.Core;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Util;
using Quaneno.CALVAVO.Core.Rules;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// FLASH檔案列表.
    /// </summary>
    public class DownloadFile : RuleOption<string>
    {
        #region PROPERTY

        /// <summary>
        /// 檔案大小.
        /// </summary>
        public RuleOption<string> FileSize { get; }

        /// <summary>
        /// 程式編碼.
        /// </summary>
        public RuleOption<string> CodeChecksum { get; }

        /// <summary>
        /// 本體.
        /// </summary>
        public RuleOption<string> Body { get; }

        /// <summary>
        /// 推薦版本.
        /// </summary>
        public RuleOption<string> Recommended { get; }

        /// <summary>
        /// 家族.
        /// </summary>
        public OptionBase<ChipFamily> Family { get; }

        /// <summary>
        /// 專案.
        /// </summary>
        protected CALVAVOProject Project { get; }

        /// <summary>
        /// 連結.
        /// </summary>
        public IBinFile BinFile { get; set; }

        /// <summary>
        /// 是否是Pack檔案.
        /// </summary>
        internal bool IsPackBinFile => BinFile != null && BinFile.Chip.ChipFamily != ChipFamily.AbNocode && BinFile.GetRawData(RawDataType.IspApData).Ok;

        /// <summary>
        /// 最後修改時間.(SPI)
        /// </summary>
        public DateTime LastWriteTime { get; internal set; } = DateTime.MinValue;

        /// <summary>
        /// 最後修改時間.(E-Flash)
        /// </summary>
        public DateTime PassWriteTime { get; set; } = DateTime.MinValue;


        #endregion

        #region 建構子

        /// <summary>
        /// 建構子.
        /// </summary>
        internal DownloadFile(CALVAVOProject project, RulesTable ruleTable) : base(string.Empty, true, ItemType.DownloadFilePath, ruleTable, true)
        {
            // The path and its companions start empty and enabled. The path allows re-assigning
            // the same value, so its rules run again when an equal path is set.
            Project = project;
            FileSize = new RuleOption<string>(string.Empty, true, ItemType.DownloadFileSize, ruleTable);
            CodeChecksum = new RuleOption<string>(string.Empty, true, ItemType.DownloadFileCodeChecksum, ruleTable);
            Body = new RuleOption<string>(string.Empty, true, ItemType.DownloadFileBody, ruleTable);
            Recommended = new RuleOption<string>(string.Empty, true, ItemType.DownloadFileRecommended, ruleTable);
            // Family is a plain OptionBase starting at ChipFamily.Unknow. Its text comes from its
            // value, not from a rules table.
            Family = new OptionBase<ChipFamily>(ChipFamily.Unknow, true);
        }

        /// <summary>
        /// 變更語言時.
        /// </summary>
        public override void ChangeLanguage()
        {
            // Family has no ChangeLanguage, so only the rule options are refreshed.
            base.ChangeLanguage();
            FileSize.ChangeLanguage();
            CodeChecksum.ChangeLanguage();
            Body.ChangeLanguage();
            Recommended.ChangeLanguage();
        }
        #endregion

        #region Methods
        internal string Export(string filePath, bool isSpiFlash)
        {
            IEVBuilder editor = null;
            // The target picks the builder. Embedded flash needs project memory enabled and
            // isSpiFlash false; SPI flash needs the SPI flash option enabled and isSpiFlash true.
            // With neither, the E0006 message is returned and nothing is written.
            if (Project.Memory.Enabled && !isSpiFlash)
            {
                editor = new EmbeddedFlashEVBuilder();
            }
            if (Project.SPIFlash.Enabled && isSpiFlash)
            {
                editor = new SPIFlashEVBuilder();
            }
            if (editor == null)
            {
                return Util.MessageUtil.GetMaessage(ErrorCode.E0006);
            }
            // The image is built in a new temporary directory, which the finally block removes
            // whether the build succeeds, fails or throws.
            var path = TempFileManager.CreateTempDirectory();
            try
            {
                var otaPath = TempFileManager.RequestDirectoryTempFilePath(path, FileType.Manifest.GetDescription());
                string errorMessage;
                // ReadWrite access is needed because the builder reads back part of what it wrote.
                // The stream is closed before the copy.
                using (var fs = new FileStream(otaPath, FileMode.Create, FileAccess.ReadWrite))
                {
                    errorMessage = editor.Build(fs, Project);
                }
                if (string.IsNullOrEmpty(errorMessage))
                {
                    // The destination is overwritten only after a successful build, so a failed
                    // build leaves any file already at filePath as it was.
                    File.Copy(otaPath, filePath, true);
                }
                return errorMessage;
            }
            finally
            {
                IOUtils.SafeDeleteDirectory(path);
            }
        }
        #endregion
    }
}
