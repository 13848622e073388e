/*
 * Output sink that renderers write text through. It covers directives, aliases (with or without a
 * comment), commands with optional format parameters and comments, labels, line and block
 * comments, blank lines and raw output. It also handles includes of resources, files and data.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen
{
    interface IRenderBridge
    {
        void OutputDirective(string value);
        void OutputAlias(string name, object value);
        void OutputAlias(string name, object value, string comment);
        void OutputCommand(string command);
        /// <summary>
        /// Because of params, a command can take any number of arguments, including none.
        /// </summary>
        void OutputCommand(string command, params object[] param);
        void OutputCommandWithComment(string comment, string command);
        void OutputCommandWithComment(string comment, string command, params object[] param);
        void OutputLabel(string label);
        void OutputComment(string comment);
        void OutputBlockComment(string comment);
        void IncludeResource(string id, string filename);
        void IncludeFile(string path);
        void IncludeData(string path);
        void OutputBlankLine();
        void Output(string command);
        /// <summary>
        /// Exposed as a mutable List, so callers can add to it or change it directly.
        /// </summary>
        List<string> GeneratedResources { get; }
    }
}
