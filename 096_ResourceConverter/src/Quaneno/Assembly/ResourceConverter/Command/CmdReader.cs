/*
 * Turns the converter's command line into settings. The constructor registers a fixed option table
 * with a CommandLineParser, and the parser's callbacks fill the properties. Validate then checks
 * the values and fills in defaults. Any argument that is not an option becomes FileName. Help and
 * version output set NoExecute, and so does a run with no input file. A missing or unknown icbody
 * throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.CommandLine;
using Quaneno.Core;

namespace Quaneno.Assembly.ResourceConverter.Command
{
    class CmdReader
    {
        /// <summary>
        /// Sentinel for "no icbody given". It is assigned before parsing so that Validate can tell
        /// whether SetIcbody ran.
        /// </summary>
        private const MaskRomId UnsetIcbody = (MaskRomId)(-1);

        private readonly List<ICmdOption> _cmdList = new List<ICmdOption>();


        public CmdReader(string[] cmds)
        {
            Icbody = UnsetIcbody;
            var parser = new CommandLineParser(cmds);
            _cmdList.AddRange(new[]
            {
                new CmdOption
                {
                    ShortName = 'h',
                    LongName = "help",
                    Description = "print help message.",
                    Cmd = new NoArgCmd(PrintHelp)
                },
               new CmdOption
               {
                   ShortName = 'v',
                   LongName = "version",
                   Description = "print tool version.",
                   Cmd = new NoArgCmd(PrintVersion)
               },
                new CmdOption
                {
                    ShortName = 'o',
                    ArgType = ArgType.File,
                    Description = "output file path.",
                    Cmd = new ArgCmd(s=>OutputFile=s)
                },
                new CmdOption
                {
                    LongName = "client",
                    ArgType = ArgType.Client,
                    Description = "set client name.",
                    Cmd = new ArgCmd(name=>Client=name)
                },
                new CmdOption
                {
                    LongName = "host",
                    ArgType = ArgType.HostTool,
                    Description = "set host tool name.",
                    Cmd = new ArgCmd(name=>HostTool=name)
                },
                new CmdOption
                {
                    ShortName = 'p',
                    LongName = "icbody",
                    ArgType = ArgType.Icbody,
                    Description = "select icbody,",
                    Cmd = new ArgCmd(SetIcbody)
                },
                new CmdOption
                {
                    ShortName = 'l',
                    LongName = "label",
                    ArgType = ArgType.Label,
                    Description = "assign a label for resource",
                    Cmd = new ArgCmd(name=>Label=name)
                },
            });
            // Sorting puts short-named options first. PrintHelp later hands this same sorted list
            // to HelpMsg.
            _cmdList.Sort(new CmdOptionCompare());
            parser.AddOptions(_cmdList);
            // Arguments that match no option go to this default command, which sets FileName.
            parser.DefaultCommand=new ArgCmd(fname=>FileName=fname);
            parser.Start();
            // Runs after Start returns, so it sees the values the callbacks left.
            Validate();
        }

        private void Validate()
        {
            // Help or version output has already been printed, so a missing input file is not an
            // error here.
            if (NoExecute) return;
            if(string.IsNullOrEmpty(FileName))
            {
                NoExecute = true;
                PrintHelp();
                return;
            }
            // For example, input "res/icon.bin" yields "res/icon.o".
            if (string.IsNullOrEmpty(OutputFile))
                OutputFile = Path.ChangeExtension(FileName, "o");
            // This check comes after the file-name test, so a call with neither prints help
            // instead of throwing.
            if(Icbody==UnsetIcbody)
               throw new Exception("not set icbody");
        }

        /// <summary>
        /// Set by PrintHelp, PrintVersion or Validate, and never cleared.
        /// </summary>
        public bool NoExecute { get; private set; }
        public string FileName { get; private set;}
        public string OutputFile { get;private set; }
        public string Client { get; private set; }
        public string HostTool { get; private set; }
        public string Label { get; private set; }
        public MaskRomId Icbody
        {
            get; 
            private set; 
        }

        private void SetIcbody(string ic)
        {
            MaskRomId id;
            // Parses the text as a MaskRomId, ignoring case; if parsing fails, it throws.
            if (!Enum.TryParse(ic, true, out id))
                throw new Exception("unknown ic body option");
            Icbody = id;
        }

        private void PrintVersion()
        {
            // Setting NoExecute makes Validate skip its checks.
            NoExecute = true;
            Console.Write(QuanenoAssemblyInfo.QuanenoShortProductName);
            // Prints "CysaRa 1.94 [Build: 112715.00]" without a trailing newline.
            Console.Write(" [Build: {0}.{1}]", QuanenoAssemblyInfo.QuanenoBuild, QuanenoAssemblyInfo.QuanenoRevision);
        }

        private void PrintHelp()
        {
            // Also reached from Validate when no input file was given.
            NoExecute = true;
            var hlp =
                new HelpMsg(_cmdList, QuanenoAssemblyInfo.QuanenoShortProductName,
                    "Usage: cysara -p ICBODY [options] INPUT_FILE\nOptions are:");
            hlp.Print(Console.Out);
        }
    }
}
