/*
 * Turns the argument array into an output file name, a list of input files, and a NoExecute flag
 * that tells the caller to do nothing further. The constructor registers the help and version
 * options and sorts them. It then passes them to CommandLineParser with AddFile as the default
 * command, and starts parsing.
 */
using System;
using System.Collections.Generic;
using Quaneno.CommandLine;

namespace Quaneno.Ar.Command {
    class CmdReader
    {
        #region private class : no arg command process

        /// <summary>
        /// Adapts a parameterless delegate to SimpleCommand, so a method like Help can be
        /// registered as an option.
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

        #endregion
        #region private class : arg command process

        private class ArgCmd : ArgCommand
        {
            private readonly Action<String> _action;

            public ArgCmd(Action<String> action)
            {
                _action = action;
            }

            public override void Excute(String arg)
            {
                _action(arg);
            }
        }

        #endregion

        private readonly List<ICmdOption> _cmdList = new List<ICmdOption>();

        public CmdReader(string[] args)
        {
            // With no arguments, InputList and OutputFileName stay null and NoExecute stays false.
            if (args.Length == 0) return;

            InputList       = new List<string>();

            _cmdList.AddRange(new[] {
                new CmdOption {
                     ShortName  = 'h',
                     LongName   = "help", 
                     Description = "print help message",
                     Cmd = new NoArgCmd(Help)
                },
                new CmdOption {
                     ShortName  = 'v',
                     LongName   = "version", 
                     Description = "print tool version",
                     Cmd = new NoArgCmd(ShowVersion)
                }
            });

            var p = new CommandLineParser(args);
            // HelpMsg later uses this same sorted list, so help prints -h before -v.
            _cmdList.Sort(new CmdOptionCompare());
            p.AddOptions(_cmdList);

            p.DefaultCommand = new ArgCmd(AddFile);
            p.Start();
        }

        void AddFile(String name)
        {
            // The first name becomes the output file. Given out.a, x.o and y.o in turn,
            // OutputFileName is out.a and InputList holds x.o and y.o.
            if (String.IsNullOrEmpty(OutputFileName))
            { OutputFileName = name; return; }

            InputList.Add(name);
        }

        void ShowVersion()
        {
            // Set so that the caller does no further work after only printing the version.
            NoExecute = true;

            Console.Write(QuanenoAssemblyInfo.QuanenoShortProductName);
            Console.Write(@" [Build: {0}.{1}]"
                , QuanenoAssemblyInfo.QuanenoBuild
                , QuanenoAssemblyInfo.QuanenoRevision);
        }

        void Help()
        {
            NoExecute = true;

            new HelpMsg(_cmdList, @"ZENNONIX 1.94",
                "Usage: ixrara OUT_FILE INPUT_FILE [INPUT_FILE2 ...]\nOptions are:"
            ).Print(Console.Out);
        }

        public bool         NoExecute       { get; private set; }
        public String       OutputFileName  { get; private set; }
        public List<string> InputList       { get; private set; }
    }
}
