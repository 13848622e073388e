/*
 * Describes how to launch the CALVAVO tool on one binary file. The command line is just that
 * file's path wrapped in double quotes, and the parameter accepts only ToolId.CALVAVO. Standard
 * output and error lines are not examined, and the pre- and post-execute hooks do nothing.
 */
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace Quaneno.Tools.CALVAVO
{
    public sealed class CALVAVOInvokeParameter : AbstractInvokeParameter
    {
        private readonly string _binFilePath;

        /// <summary>
        /// Invoke 引数を作る。
        /// </summary>
        public CALVAVOInvokeParameter(string binFilePath, CultureInfo uiCulture = null)
        {
            _binFilePath = binFilePath;
            // A null culture falls back to en-US, so UiCulture is set to a culture right after
            // construction.
            UiCulture = uiCulture ?? new CultureInfo(@"en-US");
        }

        #region public

        public CultureInfo UiCulture { get; set; }

        #endregion

        #region AbstractInvokeParameter オーバーライド

        internal override string GetCmdParam(ToolId id, global::Quaneno.Core.ProductVersion version)
        {
            var cmdParam = new StringBuilder();
            // A path of C:\bin\a b.bin becomes "C:\bin\a b.bin", so the space stays inside one
            // argument; a null path yields just two quote marks.
            cmdParam.Append(@"""" + _binFilePath + @"""");

            return cmdParam.ToString();
        }

        internal override void StdOut(Process proc, string lineText)
        {
        }

        internal override void StdErr(Process proc, string lineText)
        {
        }

        internal override bool IsSupport(ToolId id)
        {
            return id == ToolId.CALVAVO;
        }

        internal override void PreExecute(
            IToolInfo toolInfo)
        {
        }

        internal override void PostExecute(
            IToolInfo toolInfo)
        {
        }

        #endregion
    }
}
