using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Syntax;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.CodeGen
{
    /// <summary>
    /// Provides the line recording render bridge.
    /// </summary>
    internal class LineRecordingRenderBridge : IRenderBridge
    {
        /// <summary>
        /// Matches a whole line such as "; qcode: [3,1-3,10]", giving start line 3, column 1 and
        /// end line 3, column 10; case is ignored.
        /// </summary>
        static readonly Regex locationRegex = new Regex(
            @"^; qcode: \[(?<SLINE>[0-9]+),(?<SCOL>[0-9]+)-(?<ELINE>[0-9]+),(?<ECOL>[0-9]+)\]$", RegexOptions.IgnoreCase);

        IRenderBridge target;
        /// <summary>
        /// Counts the lines written so far through this bridge. Every method must add exactly the
        /// number of lines the target writes, or all later mappings shift.
        /// </summary>
        int currentLine;
        ICodegenLineNumberMapping mapping;

        /// <summary>
        /// Initailizes a new instance of the class.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="mapping">The line number mapping.</param>
        public LineRecordingRenderBridge(IRenderBridge target, ICodegenLineNumberMapping mapping)
        {
            this.target = target;
            this.mapping = mapping;
        }

        /// <summary>
        /// Adds the location info.
        /// </summary>
        /// <param name="location">The location info.</param>
        public void AddLocation(ITextLocation location)
        {
            // Maps the current count, which is the number of lines already written, to the given
            // source location.
            mapping.Set(this.currentLine, location);
        }

        /// <summary>
        /// Gets the listof the generated resource sessions.
        /// </summary>
        public System.Collections.Generic.List<string> GeneratedResources
        {
            get { return this.target.GeneratedResources; }
        }

        /// <summary>
        /// Output a wbdata.
        /// </summary>
        /// <param name="path"></param>
        public void IncludeData(string path)
        {
            this.target.IncludeData(path);
            this.currentLine++;
        }

        /// <summary>
        /// Include the file.
        /// </summary>
        /// <param name="path"></param>
        public void IncludeFile(string path)
        {
            this.target.IncludeFile(path);
            this.currentLine++;
        }

        /// <summary>
        /// Output a command.
        /// </summary>
        /// <param name="command"></param>
        public void Output(string command)
        {
            // A bare "\n" or "\r" passed straight to the target through WriteLine would produce
            // more than one line break while only one line is counted. Routing it to a blank line
            // keeps the count right.
            if (command == "\n" || command == "\r")
            {
                // workaround in case of that target is default.
                this.OutputBlankLine();
                return;
            }

            this.target.Output(command);
            this.currentLine++;

            // The match is made on the raw command, so the comment must be exactly one line with
            // no surrounding whitespace for its location to be recorded.
            Match m = locationRegex.Match(command);
            if (m.Success)
            {
                var sl = int.Parse(m.Groups["SLINE"].Value);
                var sc = int.Parse(m.Groups["SCOL"].Value);
                var el = int.Parse(m.Groups["ELINE"].Value);
                var ec = int.Parse(m.Groups["ECOL"].Value);

                var l = new Location(sl, sc, el, ec);
                // After the increment, currentLine + 1 is recorded, which is one line past the
                // count that AddLocation would use at this point.
                this.mapping.Set(this.currentLine + 1, l);
            }
        }

        /// <summary>
        /// Output an alias code.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void OutputAlias(string name, object value)
        {
            this.target.OutputAlias(name, value);
            this.currentLine++;
        }

        /// <summary>
        /// Output an alias code.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="comment"></param>
        public void OutputAlias(string name, object value, string comment)
        {
            this.target.OutputAlias(name, value, comment);
            this.currentLine++;
        }

        /// <summary>
        /// Output a blank line.
        /// </summary>
        public void OutputBlankLine()
        {
            this.target.OutputBlankLine();
            this.currentLine++;
        }

        /// <summary>
        /// Output the block comment.
        /// </summary>
        /// <param name="comment">comment</param>
        public void OutputBlockComment(string comment)
        {
            this.target.OutputBlockComment(comment);
            // The value 4 matches what the target writes only when the comment has no line breaks.
            // Each extra comment line adds an uncounted output line.
            this.currentLine += 4;
        }

        /// <summary>
        /// Output a command.
        /// </summary>
        /// <param name="command"></param>
        public void OutputCommand(string command)
        {
            this.target.OutputCommand(command);
            this.currentLine++;
        }

        /// <summary>
        /// Output a command.
        /// </summary>
        /// <param name="command">command</param>
        /// <param name="param">params</param>
        public void OutputCommand(string command, params object[] param)
        {
            this.target.OutputCommand(command, param);
            this.currentLine++;
        }

        /// <summary>
        /// Output a command with comment.
        /// </summary>
        /// <param name="comment"></param>
        /// <param name="command"></param>
        public void OutputCommandWithComment(string comment, string command)
        {
            this.target.OutputCommandWithComment(comment, command);
            this.currentLine++;
        }

        /// <summary>
        /// Output a command with the comment.
        /// </summary>
        /// <param name="comment">comment</param>
        /// <param name="command">command</param>
        /// <param name="param">params</param>
        public void OutputCommandWithComment(string comment, string command, params object[] param)
        {
            this.target.OutputCommandWithComment(comment, command, param);
            this.currentLine++;
        }

        /// <summary>
        /// Output a comment.
        /// </summary>
        /// <param name="comment"></param>
        public void OutputComment(string comment)
        {
            this.target.OutputComment(comment);
            // One line is counted even though a comment with embedded line breaks is written as
            // several lines, so multi-line comments here shift later mappings.
            this.currentLine++;
        }

        /// <summary>
        /// Output a directive.
        /// </summary>
        /// <param name="value"></param>
        public void OutputDirective(string value)
        {
            this.target.OutputDirective(value);
            this.currentLine++;
        }

        /// <summary>
        /// Output a label.
        /// </summary>
        /// <param name="label"></param>
        public void OutputLabel(string label)
        {
            this.target.OutputLabel(label);
            this.currentLine++;
        }
    }
}
