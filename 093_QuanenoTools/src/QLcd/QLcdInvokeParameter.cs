/*
 * Launch parameters for the QLcd tool on one project file. The command line is the quoted project
 * path, optionally followed by /n= and the pipe GUID. Only ToolId.QLcd is accepted, and output
 * lines are not examined here.
 */
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Quaneno.Core;

namespace Quaneno.Tools.QLcd
{
    public class QLcdInvokeParameter : AbstractInvokeParameter
    {
        /// <summary>
        /// Invoke 引数を作る。
        /// </summary>
        /// <param name="projectPath">プロジェクトフォーマットのファイルパス</param>
        /// <param name="uiCulture">プロジェクトファイルを扱うためのCulture名</param>
        public QLcdInvokeParameter(
            string projectPath, CultureInfo uiCulture = null)
        {
            ProjectPath = projectPath;
            // A null culture becomes en-US. The GUID constructor chains here, so both constructors
            // start with a culture set.
            UiCulture = uiCulture ?? new CultureInfo("en-US");
        }
        
        /// <summary>
        /// 標準出力を名前付きパイプ経由で取得できるように
        /// 名前付きパイプ名を渡せるコンストラクタ。
        /// </summary>
        /// <param name="projectPath">フォーマットプロジェクトのファイルパス</param>
        /// <param name="namePipeGuid">名前付きパイプ名を生成するためのGUID</param>
        /// <param name="uiCulture">プロジェクトファイルを扱うためのCulture名</param>
        public QLcdInvokeParameter(
            string projectPath,
            System.Guid namePipeGuid,
            CultureInfo uiCulture = null)
            : this(projectPath, uiCulture)
        {
            // Setting the GUID is what adds the /n= switch to the command line; the other
            // constructor leaves it null.
            NamePipeGuid = namePipeGuid;
        }

        #region public

        /// <summary>
        /// プロジェクトファイルのパス
        /// </summary>
        public string ProjectPath { get; set; }

        /// <summary>
        /// 標準出力を名前付きパイプ経由で取得する際の名前付きパイプ名を生成するためのGUID
        /// </summary>
        public System.Guid? NamePipeGuid { get; set; }

        /// <summary>
        /// プロジェクトファイル読込みに使うカルチャ名
        /// </summary>
        public CultureInfo UiCulture { get; set; }

        #endregion

        #region AbstractInvokeParameter オーバーライド

        internal override string GetCmdParam(ToolId id, ProductVersion version)
        {
            var cmdParam = new StringBuilder();
            // A null ProjectPath yields two empty quote marks.
            cmdParam.AppendFormat(@"""{0}""", ProjectPath);

            if (NamePipeGuid != null)
            {
                // The GUID prints in its default hyphenated form, for example "C:\p\a.prj"
                // /n=xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx.
                cmdParam.Append(string.Format(@" /n={0}", NamePipeGuid));
            }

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
            return id == ToolId.QLcd
                      ? true
                      : false;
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
