/*
 * Output channel that renderers write text through, one kind of line at a time: directives,
 * aliases, commands with or without comments, labels, comments, include lines, blank lines and raw
 * Output. It also carries the StepCollection being rendered and a list of generated resource
 * names.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.CodeGen
{
    interface IRenderBridge
    {
        StepCollection StepCollection { get; set; }

        void OutputDirective(string value);
        void OutputAlias(string name, string value);
        void OutputAlias(string name, string value, string comment);
        void OutputCommand(string command);
        void OutputCommand(string command, params object[] param);
        
        void OutputCommandWithComment(string comment, string command);
        void OutputCommandWithComment(string comment, string command, params object[] param);
        void OutputLabel(string label);
        void OutputComment(string comment);
        void OutputBlockComment(string comment);

        void IncludeFile(string path);
        void IncludeData(string path);

        void OutputBlankLine();
        void Output(string command);

        List<string> GeneratedResources{ get; }	
    }
}
