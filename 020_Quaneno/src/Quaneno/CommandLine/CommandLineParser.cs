using System.Collections.Generic;
using System.Text;
using Quaneno.CommandLine.Parser;

namespace Quaneno.CommandLine
{
    /// <summary>
    /// Runs the commands of the options found on a command line, in command-line order. An
    /// argument that follows an option goes to that option's command; any other argument goes to
    /// DefaultCommand.
    /// </summary>
    public class CommandLineParser
    {
        private readonly CommandParser _parser;

        public CommandLineParser(string[] args)
        {
            _parser = new CommandParser(Join(args));
        }

        /// <summary>
        /// The command run for each argument that belongs to no option.
        /// </summary>
        public IClCommand DefaultCommand
        {
            get { return _parser.DefaultCommand; }
            set { _parser.DefaultCommand = value; }
        }

        /// <summary>
        /// Registers each option under "-" + short name (when it has one) and "--" + long name
        /// (when it has one).
        /// </summary>
        public void AddOptions(IEnumerable<ICmdOption> options)
        {
            foreach (var option in options)
            {
                if (option.HasShortName)
                {
                    _parser.AddCmd("-" + option.ShortName, option.Cmd);
                }
                if (!string.IsNullOrEmpty(option.LongName))
                {
                    _parser.AddCmd("--" + option.LongName, option.Cmd);
                }
            }
        }

        /// <summary>
        /// Parses the command line and runs the commands.
        /// </summary>
        public void Start()
        {
            _parser.Parse();
        }

        /// <summary>
        /// Puts every argument in double quotes, with '\' and '"' escaped by '\', so the lexer
        /// gets each argument back whole, spaces included.
        /// </summary>
        private static string Join(string[] args)
        {
            var sb = new StringBuilder();
            foreach (var arg in args)
            {
                if (sb.Length > 0)
                {
                    sb.Append(' ');
                }
                sb.Append('"');
                sb.Append((arg ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\""));
                sb.Append('"');
            }
            return sb.ToString();
        }
    }
}
