/*
 * Wraps another render bridge and forwards each call to it, while keeping a count of the output
 * lines written so far. It uses that count to record in a line-number mapping which source
 * location each generated line came from. Most output calls add one to the count after forwarding.
 * A block comment adds four. AddLocation maps the current count directly. Output also reads ";
 * qcode: [l,c-l,c]" marker lines and records their location one line further on.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.CodeGen
{
    class LineRecordingRenderBridge : IRenderBridge
    {
        /// <summary>
        /// The bridge that does the actual writing; every output, include and property access is
        /// delegated to it.
        /// </summary>
        IRenderBridge target;
        /// <summary>
        /// Lines emitted so far through this wrapper, starting at zero. A mapping key is only
        /// correct if every line written to the target passes through one of these counting
        /// methods.
        /// </summary>
        int currentLine = 0;
        ICodegenLineNumberMapping mapping;
        public LineRecordingRenderBridge(IRenderBridge target, ICodegenLineNumberMapping mapping)
        {
            this.target = target;
            this.mapping = mapping;
        }

        /// <summary>
        /// Keys the location at the current count without advancing it, so the line it refers to
        /// depends only on the calls made before it.
        /// </summary>
        public void AddLocation(ITextLocation location)
        {
            mapping.Set(currentLine, location);
        }

        public List<string> GeneratedResources
        {
            get { return target.GeneratedResources; }
        }

        public StepCollection StepCollection
        {
            get { return target.StepCollection; }
            set { target.StepCollection = value; }
        }

        /// <summary>
        /// An included data or file reference is counted as exactly one output line.
        /// </summary>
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

        static Regex locationRegex = new Regex(@"^; qcode: \[(?<SLINE>[0-9]+),(?<SCOL>[0-9]+)-(?<ELINE>[0-9]+),(?<ECOL>[0-9]+)\]$",RegexOptions.IgnoreCase);
        public void Output(string command)
        {
            // A bare newline or carriage return goes through OutputBlankLine, so it is written and
            // counted as one blank line.
            if (command == "\n" || command == "\r")
            {
                OutputBlankLine();
            }
            else
            {
                target.Output(command);
                // The count is advanced before matching, so it already includes the marker line
                // itself.
                currentLine++;
                Match m = locationRegex.Match(command);
                if (m.Success)
                {
                    int sline = int.Parse(m.Groups["SLINE"].Value);
                    int scol = int.Parse(m.Groups["SCOL"].Value);
                    int eline = int.Parse(m.Groups["ELINE"].Value);
                    int ecol = int.Parse(m.Groups["ECOL"].Value);
                    // The key is one past the updated count. If the marker is the 5th line
                    // written, currentLine becomes 5 and the location is stored under 6.
                    // AddLocation, by contrast, uses the count without adding one.
                    mapping.Set(currentLine+1,new Location(sline,scol,eline,ecol));
                }
            }
        }

        public void OutputAlias(string name, string value)
        {
            target.OutputAlias(name, value);
            currentLine++;
        }

        public void OutputAlias(string name, string value, string comment)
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
            // A block comment is counted as four lines. If the target writes a different number,
            // every later mapping key shifts.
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
    }
}
