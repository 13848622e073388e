/*
 * Arguments for running the updater tool: the caller name goes in quotes after -t, -c is added
 * when CheckForUpdates is set, and the UI culture name follows -l. Output lines are ignored, and
 * the process starts in the temp directory.
 */
using System.Linq;
using System.Text;
using System.Diagnostics;
using Quaneno.Core;
using System.Globalization;
using System.IO;

namespace Quaneno.Tools
{
    public class AutoUpdateInvokeParameter : AbstractInvokeParameter
    {
        public string CallerFullName
        {
            get;
            set;
        }

        public bool CheckForUpdates
        {
            get;
            set;
        }

        public CultureInfo UiCulture
        {
            get;
            set;
        }

        public AutoUpdateInvokeParameter(string fullName, CultureInfo uiCulture = null)
        {
            this.CallerFullName = fullName;
            this.CheckForUpdates = false;
            // A null culture falls back to en-US, so GetCmdParam always has a culture name to
            // write.
            this.UiCulture = uiCulture ?? new CultureInfo("en-US");
        }

        internal override string GetCmdParam(ToolId id, ProductVersion version)
        {
            var builder = new StringBuilder();
            // Example: caller name a"b with CheckForUpdates set and culture ja-JP gives -t "a\"b"
            // -c -l ja-JP.
            builder.AppendFormat("-t \"{0}\"", EscapeQuotes(this.CallerFullName));
            if(this.CheckForUpdates)
            {
                builder.Append(" -c");
            }
            builder.AppendFormat(" -l {0}", this.UiCulture.Name);
            return builder.ToString();
        }

        internal override void  StdOut(Process proc, string lineText)
        {
        }

        internal override void StdErr(Process proc, string lineText)
        {
        }

        internal override bool IsSupport(ToolId id)
        {
            // Accepts only the updater id; every other tool is refused.
            return id == ToolId.QuanenoUpdater;
        }

        internal override void PreExecute(IToolInfo toolInfo)
        {
        }

        internal override void PostExecute(IToolInfo toolInfo)
        {
        }

        public override void SetupStartInfo(ProcessStartInfo startInfo)
        {
            base.SetupStartInfo(startInfo);
            // カレントディレクトリを一次ディレクトリにしないと一部の機能が動作しないため変更
            startInfo.WorkingDirectory = Path.GetTempPath(); 
        }
    }
}
