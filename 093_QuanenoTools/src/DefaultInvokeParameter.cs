/*
 * Passes the given arguments to any tool, each wrapped in double quotes with inner quotes escaped,
 * and echoes the tool's stdout and stderr lines to this process's console streams.
 */
using System;
using Quaneno.Core;
using System.Diagnostics;
using System.Text;

namespace Quaneno.Tools
{
    public sealed class DefaultInvokeParameter : AbstractInvokeParameter
    {
        readonly string[] _args;

        public DefaultInvokeParameter(params string[] args)
        {
            _args = args;
        }

        internal override string GetCmdParam(ToolId id, ProductVersion version)
        {
            // With no arguments the result is an empty string; without this check ToString(1, -1)
            // would throw.
            if (_args.Length == 0)
            {
                return String.Empty;
            }
            StringBuilder builder = new StringBuilder();
            foreach (var e in _args)
            {
                builder.AppendFormat(" \"{0}\"", EscapeQuotes(e));
            }
            // Each argument adds a leading space, and ToString(1, Length - 1) drops the first one,
            // so the arguments a and b"c give "a" "b\"c".
            return builder.ToString(1, builder.Length - 1);
        }

        internal override void StdOut(Process proc, string lineText)
        {
            Console.Out.WriteLine(lineText);
        }

        internal override void StdErr(Process proc, string lineText)
        {
            Console.Error.WriteLine(lineText);
        }

        internal override bool IsSupport(ToolId id)
        {
            return true;
        }

        internal override void PreExecute(IToolInfo toolInfo)
        {
        }

        internal override void PostExecute(IToolInfo toolInfo)
        {
        }
    }

}
