/*
 * Puts a configured project name into the SPI Flash section. If the section exists, its file
 * option statements are deleted and SpiPrjName is inserted after the header. If the section is
 * missing, ExitFile appends a new "[SPI Flash]" section just before end of file. The hasChanged
 * flag, set in EnterSpi_flash_section, tells ExitFile which of these cases applies.
 */
using System;
using System.Linq;
using System.Text;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class SpiFlashTransformSetting
    {
        /// <summary>
        /// When null, only the header is kept or written, with no name line.
        /// </summary>
        public string SpiPrjName { get; set; }
    }

    class SpiFlashTransform : SyntaxTransformRule
    {
        private SpiFlashTransformSetting setting;
        /// <summary>
        /// Set once an SPI Flash section has been handled, so ExitFile does not add a second one.
        /// </summary>
        private bool hasChanged = false;

        public SpiFlashTransform(SpiFlashTransformSetting setting)
        {
            
            this.setting = setting;
        }

        public override void EnterSpi_flash_section([NotNull] QCodeParser.Spi_flash_sectionContext context)
        {
            var sectionToken = context.SPI_FLASH_SECTION().Symbol;
            var fileOptionContexts = context.file_option_stmt();

            if (fileOptionContexts != null && fileOptionContexts.Length > 0)
            {
                // Deletes everything from the first file option to the last, including text
                // between them.
                this.Rewriter.Delete(fileOptionContexts[0].Start, fileOptionContexts.Last().Stop);
            }

            if (setting.SpiPrjName != null)
            {
                this.Rewriter.InsertAfter(sectionToken, Environment.NewLine + setting.SpiPrjName);
            }

            this.hasChanged = true;
        }


        public override void ExitFile([NotNull] QCodeParser.FileContext context)
        {
            if (this.hasChanged)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            // The leading blank line keeps the new header from joining the last line of the file.
            sb.AppendLine();
            sb.AppendLine("[SPI Flash]");

            if (setting.SpiPrjName != null)
            {
                sb.AppendLine(setting.SpiPrjName);
            }

            this.Rewriter.InsertBefore(context.Eof().Symbol, sb.ToString());
        }
    }
}
