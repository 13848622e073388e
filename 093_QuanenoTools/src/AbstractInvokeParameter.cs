/*
 * Base for the settings that drive one tool run: derived classes build the command-line arguments,
 * receive each stdout and stderr line, say which tool ids they accept and hook in before and after
 * execution; the virtual members do nothing or return the tool's own executable name.
 */
using System.Diagnostics;

namespace Quaneno.Tools
{
    public abstract class AbstractInvokeParameter
    {
        internal abstract string GetCmdParam(ToolId id, Quaneno.Core.ProductVersion version);
        internal abstract void StdOut(Process proc, string lineText);
        internal abstract void StdErr(Process proc, string lineText);
        internal abstract bool IsSupport(ToolId id);
        internal abstract void PreExecute(IToolInfo toolInfo);
        internal abstract void PostExecute(IToolInfo toolInfo);

        internal AbstractInvokeParameter()
        {
        }

        // 以下に派生クラスで利用しない場合があるメソッドを定義する
        internal virtual void SetProcess(Process proc)
        {
        }

        internal virtual string GetExecutableName(IToolInfo toolInfo)
        {
            return toolInfo.ExecutableName;
        }

        public virtual void SetupStartInfo(ProcessStartInfo startInfo)
        {
        }

        /// <summary>
        /// Backslash-escapes double quotes so a value can sit inside a quoted argument; null comes
        /// back as null.
        /// </summary>
        internal static string EscapeQuotes(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("\"", "\\\"");
        }
    }
}
