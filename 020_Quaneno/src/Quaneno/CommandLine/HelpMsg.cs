using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.CommandLine
{
    /// <summary>
    /// Help text: the title, the usage text, then one entry per option in the given order, such
    /// as "  -o, --output FILE  set output file.".
    /// </summary>
    public class HelpMsg
    {
        private readonly List<ICmdOption> _options;
        private readonly string _title;
        private readonly string _usage;

        public HelpMsg(IEnumerable<ICmdOption> options, string title, string usage)
        {
            _options = options.ToList();
            _title = title;
            _usage = usage;
        }

        public void Print(TextWriter writer)
        {
            writer.WriteLine(_title);
            writer.WriteLine(_usage);

            var heads = _options.Select(OptionText).ToList();
            int width = heads.Count == 0 ? 0 : heads.Max(head => head.Length) + 2;
            for (int i = 0; i < _options.Count; i++)
            {
                // A description of several lines keeps its later lines under the first one.
                var lines = (_options[i].Description ?? string.Empty).Split('\n');
                writer.WriteLine(heads[i].PadRight(width) + lines[0]);
                foreach (var line in lines.Skip(1))
                {
                    writer.WriteLine(new string(' ', width) + line);
                }
            }
        }

        /// <summary>
        /// "-s, --long ARG"; a long-only option keeps its long name under the others' long names.
        /// </summary>
        private static string OptionText(ICmdOption option)
        {
            bool hasLong = !string.IsNullOrEmpty(option.LongName);
            string text = "  " + (option.HasShortName ? "-" + option.ShortName : "  ");
            if (hasLong)
            {
                text += (option.HasShortName ? ", " : "  ") + "--" + option.LongName;
            }
            if (!string.IsNullOrEmpty(option.ArgTypeDescription))
            {
                text += " " + option.ArgTypeDescription;
            }
            return text;
        }
    }
}
