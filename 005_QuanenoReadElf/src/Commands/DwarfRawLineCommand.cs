/*
 * Finds the first DebugLine section among those listed under the .debug_line name and has it
 * decode its line number table. While decoding, it reports each step to the nested VerboseOutput,
 * and the collected text is returned. VerboseOutput appends every message to one builder, and the
 * category decides how each message ends. Consecutive "addr" and "cmd-type" messages therefore
 * stay on one line with the next message of any other category.
 */
using System.Linq;
using System.Text;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.DwarfFormat;
using Quaneno.ElfFormat.Sections;

namespace Quaneno.ReadElf.Commands
{
    internal class DwarfRawLineCommand : IElfFileCommand
    {
        #region IElfFileCommand Members

        public IResult Execute(ElfFile elfFile)
        {
            DebugLine dl = elfFile.GetSection(SectionName.DotDebugLine)
                .OfType<DebugLine>()
                .FirstOrDefault();
            // With no DebugLine section, a Result built with no arguments is returned and nothing
            // is decoded.
            if (dl == null)
            {
                return new Result();
            }

            var output = new VerboseOutput();
            dl.GetLineNumberTable(output);

            return new Result("DWARF line number table decode verbose output:\r\n\r\n" + output.content);
        }

        #endregion
        private class VerboseOutput : IDwarfDebugVerboseOutput
        {
            public StringBuilder content = new StringBuilder();

            public void Verbose(string category, string message)
            {
                // "addr" text gets no separator, "cmd-type" text gets a trailing comma and space,
                // and any other category ends the line.
                if (category == "addr")
                {
                    content.Append(message);
                }
                else if (category == "cmd-type")
                {
                    content.Append(message + ", ");
                }
                else
                {
                    content.AppendLine(message);
                }
            }

            public void Verbose(string category, string messageFormat, params object[] args)
            {
                // The arguments are formatted before the category check, so a malformed format
                // string throws here instead of reaching the builder.
                Verbose(category, string.Format(messageFormat, args));
            }
        }
    }
}
