/*
 * Wraps another render bridge, counting every emitted line and tying generated assembly lines to
 * source locations in an ICodegenLineNumberMapping. Each forwarding method adds one to
 * currentLine, which assumes one output line per call. Locations come from AddLocation, keyed on
 * the current count, or from "; qcode: [l,c-l,c]" marker comments seen by Output.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System.Text.RegularExpressions;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen
{
    class LineRecordingRenderBridge : IRenderBridge
    {
        private static Regex locationRegex = new Regex(@"^; qcode: \[(?<SLINE>[0-9]+),(?<SCOL>[0-9]+)-(?<ELINE>[0-9]+),(?<ECOL>[0-9]+)\]$", RegexOptions.IgnoreCase);

        private IRenderBridge target;

        private int currentLine;

        private ICodegenLineNumberMapping mapping;

        public LineRecordingRenderBridge(IRenderBridge target,ICodegenLineNumberMapping mapping)
        {
            this.target = target;
            this.mapping = mapping;
        }

        public void AddLocation(ITextLocation location)
        {
            mapping.Set(currentLine, location);
        }

        public void Output(string command)
        {
            // A lone "\n" or "\r" goes through the blank-line path, so it is counted once and not
            // forwarded as a command.
            if(command == "\n" || command == "\r")
            {
                OutputBlankLine();
                return;
            }
            target.Output(command);
            currentLine++;

            var match = locationRegex.Match(command);
            if (match.Success)
            {
                var sLine = int.Parse(match.Groups["SLINE"].Value);
                var sCol = int.Parse(match.Groups["SCOL"].Value);
                var eLine = int.Parse(match.Groups["ELINE"].Value);
                var eCol = int.Parse(match.Groups["ECOL"].Value);
                // The counter already includes the marker, so the location is keyed one line
                // further: after three lines, a marker makes currentLine 4 and the entry lands on
                // 5.
                mapping.Set(currentLine + 1, new Location(sLine, sCol, eLine, eCol));
            }
        }

        public void OutputAlias(string name, object value)
        {
            target.OutputAlias(name, value);
            currentLine++;
        }

        public void OutputBlankLine()
        {
            target.OutputBlankLine();
            currentLine++;
        }

        public void OutputDirective(string value)
        {
            target.OutputDirective(value);
            currentLine++;
        }
    }
}
