/*
 * Turns the assembler's command line into settings that are read-only from outside. The
 * constructor builds a table of CmdOption entries whose commands are lambdas that write this
 * object's properties. It sorts the table and passes it to CommandLineParser, with a default
 * command that takes the source file name. Help and ShowVersion print text and set NoExecute. The
 * nested ArgCmd and NoArgCmd wrap the lambdas as parser commands, and ArgType gives the argument
 * labels used in help.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Quaneno.CommandLine;
using Quaneno.Core;

namespace Quaneno.Assembly.Cmd.Command
{
    internal class CmdReader
    {
        public bool NoExecute { get; private set; }
        public string SourceFileName { get; private set; }
        public string OutputFileName { get; private set; }
        public bool GenerateListing { get; private set; }
        public string ListFileName { get; private set; }
        public bool GenerateDebugInfo { get; private set; }
        public MaskRomId SelectedBody { get; private set; }
        public string HostTool { get; private set; }
        public string Client { get; private set; }
        public bool MacroError { get; private set; }
        public int MaxErr { get; set; }

        private readonly List<ICmdOption> _cmdList = new List<ICmdOption>();

        public CmdReader(string[] args)
        {
            // -1 is the value that stays when no IC body is chosen; SetIcBody also falls back to
            // it when a name does not parse.
            SelectedBody = (MaskRomId)(-1);
            HostTool = "";
            Client = "";
            MaxErr = -1;

            // With no arguments the option table is never built and the parser never runs, so
            // every property keeps the defaults set above.
            if (args.Length == 0)
            {
                return;
            }

            // Entries with no ShortName keep the '-' set by the CmdOption constructor, because
            // object initializers run after it, and entries with no ArgType get NoArg. Entries
            // that spell out Quaneno.CommandLine.ArgCmd use that type, while a plain ArgCmd in
            // this class means the nested ArgCmd below.
            _cmdList.AddRange(new[]
            {
                new CmdOption
                {
                    LongName = "macroerr",
                    Description = "show error message with macro stack.",
                    Cmd = new NoArgCmd(()=> MacroError = true),
                },
                new CmdOption
                {
                    ShortName = 'e',
                    LongName = "maxerr",
                    ArgType = ArgType.Num,
                    Cmd = new Quaneno.CommandLine.ArgCmd((n) => MaxErr = Convert.ToInt32(n)),
                },
                new CmdOption
                {
                    ShortName = 'o',
                    ArgType = ArgType.File,
                    Description = "set output file.",
                    Cmd = new ArgCmd((name) => OutputFileName = name),
                },
                new CmdOption
                {
                    LongName = "debug-info",
                    ShortName = 'g',
                    Description = "generate debug information.",
                    Cmd = new NoArgCmd(()=>GenerateDebugInfo = true),
                },
                new CmdOption
                {
                    ShortName = 'l',
                    Description = "generate list file",
                    Cmd = new NoArgCmd(()=>GenerateListing = true),
                },
                new CmdOption
                {
                    LongName = "list",
                    ArgType = ArgType.File,
                    Description = "generate list file at specific file name",
                    Cmd = new ArgCmd((fname)=>
                    {
                        // --list turns listing on as well as naming the file, whereas -l only sets
                        // the flag and leaves ListFileName null.
                        GenerateListing = true;
                        ListFileName = fname;
                    }),
                },
                new CmdOption
                {
                    ShortName = 'p',
                    LongName = "icbody",
                    ArgType = ArgType.Icbody,
                    Description = "select icbody",
                    Cmd = new ArgCmd(SetIcBody)
                },
                new CmdOption
                {
                    LongName = "host",
                    ArgType = ArgType.HostTool,
                    Description = "set host tool name",
                    Cmd = new ArgCmd((name) => HostTool = name),
                },
                new CmdOption
                {
                    LongName = "client",
                    ArgType = ArgType.Client,
                    Cmd = new Quaneno.CommandLine.ArgCmd((name) => Client = name),
                    Description = "set client name",
                },
                new CmdOption
                {
                    ShortName = 'h',
                    LongName = "help",
                    Cmd = new NoArgCmd(Help),
                    Description = "print help message",
                },
                new CmdOption
                {
                    ShortName = 'v',
                    LongName = "version",
                    Cmd = new NoArgCmd(ShowVersion),
                    Description = "print tool version",
                },
            });

            var parser = new CommandLineParser(args);
            // Sorting here also fixes the order Help prints: short-named options first, by letter
            // (e, g, h, l, o, p, v), then the long-only ones by ordinal name (client, host, list,
            // macroerr).
            _cmdList.Sort(new CmdOptionCompare());
            parser.AddOptions(_cmdList);
            // Arguments that match no option go to SourceFileName; each call overwrites it, so if
            // several are given the last one is kept.
            parser.DefaultCommand = new ArgCmd((name) => SourceFileName = name);
            parser.Start();
        }

        /// <summary>
        /// Prints e.g. "Nyasm 1.94 [Build: 112715.00]" with no trailing newline, and sets NoExecute
        /// to show that only information was asked for.
        /// </summary>
        private void ShowVersion()
        {
            NoExecute = true;
            Console.Write(QuanenoAssemblyInfo.QuanenoProductName);
            Console.Write(" [Build: {0}.{1}]", QuanenoAssemblyInfo.QuanenoBuild, QuanenoAssemblyInfo.QuanenoRevision);
        }

        /// <summary>
        /// Reads _cmdList, which is already built and sorted, because both happen before the parser
        /// can call this.
        /// </summary>
        private void Help()
        {
            NoExecute = true;
            var help = new HelpMsg(_cmdList, "NYASM 1.94", "Usage: nyasm [options] INPUT_FILE\nOptions are:");
            help.Print(Console.Out);
        }

        private void SetIcBody(string arg)
        {
            MaskRomId e;
            // The name is matched ignoring case; on failure a message is printed and -1 is
            // restored, which undoes any earlier -p on the same command line.
            if (Enum.TryParse(arg, true, out e))
            {
                SelectedBody = e;
            }
            else
            {
                Console.WriteLine("not found icbody {0}", arg);
                SelectedBody = (MaskRomId)(-1);
            }
        }

        /// <summary>
        /// Adapts a lambda to ArgCommand so each option's setter can be written inline; the
        /// argument text is handed on to the lambda unchanged.
        /// </summary>
        private class ArgCmd : ArgCommand
        {
            private readonly Action<string> _action;

            public ArgCmd(Action<string> action)
            {
                _action = action;
            }

            public override void Excute(string arg)
            {
                _action(arg);
            }
        }

        /// <summary>
        /// The same adapter for SimpleCommand, used by flags that take no argument.
        /// </summary>
        private class NoArgCmd : SimpleCommand
        {
            private readonly System.Action _action;

            public NoArgCmd(System.Action action)
            {
                _action = action;
            }

            protected override void Excute()
            {
                _action();
            }
        }
    }

    /// <summary>
    /// Each member's Description is the label for an option's argument in help. NoArg, value 0, is
    /// what an option gets when ArgType is not set, and its label is empty.
    /// </summary>
    internal enum ArgType
    {
        [Description("")]
        NoArg,
        [Description("FILE")]
        File,
        [Description("PATH")]
        Path,
        [Description("SYM=VALUE")]
        Definition,
        [Description("CLIENT")]
        Client,
        [Description("HOST")]
        HostTool,
        [Description("ICBODY")]
        Icbody,
        [Description("NUMBER")]
        Num,
    }
}
