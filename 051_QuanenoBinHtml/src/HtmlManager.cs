/*
 * Public entry point for writing HTML reports from bin files. The path overload reads the file
 * through BinFileManager and hands the result to the IBinFile overload, which supplies a default
 * CheckListConfig when none is given, takes an OtpId only from an ICoderConfig, refuses listed
 * parts for other configs, then runs HtmlGenerator. Failures come back as false rather than as
 * exceptions. Rolling-code reports go through RcsHtml instead.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Tools;
using System.Linq;

namespace Quaneno.Bin.Html
{
    public static class HtmlManager
    {
        /// <summary>
        /// Parts listed here yield HTML only with an ICoderConfig; with any other config
        /// GenerateHtml returns false for them.
        /// </summary>
        private static readonly MaskRomId[] DisableMaskList = { MaskRomId.N85F40768 };
        private static readonly OtpId[] DisableOptList = { OtpId.OT85F40768 };

        /// <summary>
        /// A failed read returns false without generating; a null config is passed through and
        /// replaced by the other overload.
        /// </summary>
        public static bool GenerateHtml(string binFilePath, string htmlFilePath, IConfig? config = null)
        {
            BinFileResult binread = BinFileManager.Read(binFilePath);

            if (!binread.IsReadOk) return false;

            return GenerateHtml(binread.BinFile, htmlFilePath, config);
        }

        /// <summary>
        /// 藉由binfile寫到指定路徑上
        /// </summary>
        public static bool GenerateHtml(IBinFile binfile, string htmlFilePath, IConfig config)
        {
            // The catch takes every exception from setup or generation, so callers only ever see
            // false.
            try
            {
                OtpId? otpConfig = null;
                if (config is null)
                {
                    config = new CheckListConfig(null, ToolId.Unknown);
                }
                if (config is ICoderConfig serverConfig)
                {
                    otpConfig = serverConfig.OtpId;
                }

                if (DisableMaskList.Contains(binfile.Chip.MaskPN) && config is not ICoderConfig)
                {
                    return false;
                }
                if (DisableOptList.Contains(binfile.Chip.OtpPN) && config is not ICoderConfig)
                {
                    return false;
                }

                var generator = new HtmlGenerator(binfile, new ConfigData(config), otpConfig);
                generator.GenerateHtml(htmlFilePath);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static bool GenerateRollingCodeHtml(string input_rcs_filename, string output_html_filename, bool hide_tablea)
        {
            RcsHtml rcs = new RcsHtml(hide_tablea);
            return rcs.Generate(input_rcs_filename, output_html_filename);
        }

        /// <summary>
        /// 判斷此 bin 內是否包含指定格式的資料。(通常為 Update tool 專用資訊)
        /// </summary>
        public static ToolId HasSpecifyToolFormat(IBinFile binfile)
        {
            // Update is checked before Edit, so a bin holding both chunks reports Update; Unknown
            // means neither was found.
            var extendChunkTools = new ToolId[]
            {
                ToolId.Update,
                ToolId.Edit,
            };
            foreach (var tool in extendChunkTools)
            {
                if (BinFileManager.IsContainApplicationChunk(binfile, tool))
                {
                    return tool;
                }
            }
            return ToolId.Unknown;
        }
    }
}
