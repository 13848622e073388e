/*
 * Wraps another IRenderBridge, forwarding every call unchanged while counting output lines. It
 * records in an ICodegenLineNumberMapping which generated line corresponds to which source
 * location. Locations arrive in two ways: a caller passes them to AddLocation, or Output
 * recognises a '; qcode: [line,col-line,col]' marker in raw text. Each forwarded call adds a fixed
 * amount to the count: one for most methods and four for a block comment.
 */
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.Core;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen
{
    internal class LineRecordingRenderBridge : IRenderBridge
    {
        /// <summary>
        /// Matches a whole line such as '; qcode: [12,3-12,20]', ignoring case, and captures the
        /// start and end line and column as decimal digits.
        /// </summary>
        private static Regex locationRegex = new Regex("^; qcode: \\[(?<SLINE>[0-9]+),(?<SCOL>[0-9]+)-(?<ELINE>[0-9]+),(?<ECOL>[0-9]+)\\]$", RegexOptions.IgnoreCase);
        private IRenderBridge target;
        /// <summary>
        /// Number of lines forwarded so far. It starts at 0 and is never reset.
        /// </summary>
        private int currentLine;
        private ICodegenLineNumberMapping mapping;

        public LineRecordingRenderBridge(IRenderBridge target, ICodegenLineNumberMapping mapping)
        {
            this.target = target;
            this.mapping = mapping;
        }

        /// <summary>
        /// Keys the location to the current count, taken before the next line is written, so after
        /// three lines it is stored under 3.
        /// </summary>
        public void AddLocation(ITextLocation location)
        {
            mapping.Set(currentLine, location);
        }

        public List<string> GeneratedResources { get { return target.GeneratedResources; } }

        public void IncludeData(string path)
        {
            target.IncludeData(path);
            currentLine++;
        }

        public void IncludeFile(string path)
        {
            target.IncludeFile(path);
            currentLine++;
        }

        public void Output(string command)
        {
            // A bare '\n' or '\r' is routed to OutputBlankLine so it counts as one line instead of
            // being written verbatim.
            if (command == "\n" || command == "\r")
            {
                OutputBlankLine();
                return;
            }

            target.Output(command);
            currentLine++;

            // The match is checked after counting, so the marker line is already included in
            // currentLine and the location is keyed one beyond it. If the marker is the fifth
            // line, the entry goes under 6.
            var matches = locationRegex.Match(command);

            if (matches.Success)
            {
                int sline = int.Parse(matches.Groups["SLINE"].Value);
                int scol = int.Parse(matches.Groups["SCOL"].Value);
                int eline = int.Parse(matches.Groups["ELINE"].Value);
                int ecol = int.Parse(matches.Groups["ECOL"].Value);

                mapping.Set(currentLine + 1, new QCode.Syntax.Location(sline, scol, eline, ecol));
            }
        }

        public void OutputAlias(string name, object value)
        {
            target.OutputAlias(name, value);
            currentLine++;
        }

        public void OutputAlias(string name, object value, string comment)
        {
            target.OutputAlias(name, value, comment);
            currentLine++;
        }

        public void OutputBlankLine()
        {
            target.OutputBlankLine();
            currentLine++;
        }

        public void OutputBlockComment(string comment)
        {
            target.OutputBlockComment(comment);
            // Four lines match what DefaultRenderBridge writes for a single-line block comment: a
            // blank line, a rule, the text and another rule.
            currentLine += 4;
        }

        public void OutputCommand(string command)
        {
            target.OutputCommand(command);
            currentLine++;
        }

        public void OutputCommand(string command, params object[] param)
        {
            target.OutputCommand(command, param);
            currentLine++;
        }

        public void OutputCommandWithComment(string comment, string command)
        {
            target.OutputCommandWithComment(comment, command);
            currentLine++;
        }

        public void OutputCommandWithComment(string comment, string command, params object[] param)
        {
            target.OutputCommandWithComment(comment, command, param);
            currentLine++;
        }

        public void OutputComment(string comment)
        {
            target.OutputComment(comment);
            currentLine++;
        }

        public void OutputDirective(string value)
        {
            target.OutputDirective(value);
            currentLine++;
        }

        public void OutputLabel(string label)
        {
            target.OutputLabel(label);
            currentLine++;
        }

        public void IncludeResource(string id, string filename)
        {
            target.IncludeResource(id, filename);
            currentLine++;
        }
    }
}
