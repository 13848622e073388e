/*
 * Launch parameters for opening a path with any of the five QCode tool IDs. The command line is
 * the path in double quotes, or empty when no path is given. Output lines are not examined.
 */
using System.Diagnostics;
using Quaneno.Core;

namespace Quaneno.Tools.QCode
{
    public class QCodeInvokeParameter : AbstractInvokeParameter
    {
        private readonly string _path;

        public QCodeInvokeParameter(string path)
        {
            _path = path;
        }

        internal override string GetCmdParam(ToolId id, ProductVersion version)
        {
            // Example: C:\q\main.qc becomes "C:\q\main.qc"; a null or empty path leaves the tool
            // with no argument.
            if (!string.IsNullOrEmpty(_path))
            {
                return @"""" + _path + @"""";
            }
            else
            {
                return string.Empty;
            }
        }

        internal override void StdOut(Process proc, string lineText)
        {
        }

        internal override void StdErr(Process proc, string lineText)
        {
        }

        internal override bool IsSupport(ToolId id)
        {
            if (id == ToolId.QCode ||
                id == ToolId.QCode_13k ||
                id == ToolId.QCode_Plus ||
                id == ToolId.QCode_18k ||
                id == ToolId.QCode_Plus_18k)
            {
                return true;
            }

            return false;
        }

        internal override void PreExecute(
            IToolInfo toolInfo)
        {
        }

        internal override void PostExecute(
            IToolInfo toolInfo)
        {
        }
    }
}
