/*
 * When the compile config enables a checklist, writes an HTML checklist next to the bin file with
 * the extension changed to .htm (for example out/app.bin becomes out/app.htm). The client name
 * shown is forced from the MDba check-sheet option.
 */
using System;
using System.IO;
using System.Threading;
using Quaneno.Bin.Html;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    class GenerateHtml : IProcessor
    {
        #region IProcessor メンバ

        public int ProgressFactor
        {
            get { return 5; }
        }

        public void Execute(IxbeZoBuildingResult result, System.IServiceProvider provider, CancellationToken cancel, Quaneno.Core.IProgressHandler progress = null)
        {
            // With the flag off, no HTML is written and progress is never touched.
            if (!provider.GetService<ICompileConfig>().GenerateChecklist)
                return;

            var fileServcie = provider.GetService<IFileIoService>();
            var optionService = provider.GetService<IOptionService>();

            var chkSheet = new CheckListConfig(null, Quaneno.Tools.ToolId.None);

            // The option value must be a string or null; any other type makes this cast throw
            // InvalidCastException.
            chkSheet.ForceClientName = (string)optionService.GetValue(OptionId.MDba_ClientNameForCheckSheetReserve);

            HtmlManager.GenerateHtml(fileServcie.BinFileName, Path.ChangeExtension(fileServcie.BinFileName, ".htm"),
                chkSheet);
        }

        #endregion
    }
}
