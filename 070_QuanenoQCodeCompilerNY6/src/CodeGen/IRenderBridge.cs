using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.CodeGen
{
    // This bridge presents rendering features to rendering process.
    internal interface IRenderBridge
    {
        /// <summary>
        /// Output primitives that the render processor uses to write the assembly text.
        /// </summary>
        void OutputDirective(string value);
        /// <summary>
        /// Writes a named value definition, with an optional trailing comment.
        /// </summary>
        void OutputAlias(string name, object value);
        void OutputAlias(string name, object value, string comment);
        void OutputCommand(string command);
        /// <summary>
        /// The parameters are passed on as values for the command text.
        /// </summary>
        void OutputCommand(string command, params object[] param);
        void OutputCommandWithComment(string comment, string command);
        void OutputCommandWithComment(string comment, string command, params object[] param);
        void OutputLabel(string label);
        void OutputComment(string comment);
        void OutputBlockComment(string comment);
        /// <summary>
        /// IncludeFile and IncludeData both take a path to reference external content from the
        /// output.
        /// </summary>
        void IncludeFile(string path);
        void IncludeData(string path);
        void OutputBlankLine();
        void Output(string text);

        /// <summary>
        /// Collects the resources named while rendering, so they can be gathered after output is
        /// complete.
        /// </summary>
        List<string> GeneratedResources { get; }
    }
}
