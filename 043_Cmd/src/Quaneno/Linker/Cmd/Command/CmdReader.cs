/*
 * Turns the linker's command-line arguments into settings, all filled inside the constructor. It
 * builds a table of options whose handlers write the properties, sorts it, hands it to
 * CommandLineParser with a default handler that collects non-option arguments as object files, and
 * runs the parse. Validate then supplies defaults for the output format and name. Handler errors
 * surface as exceptions from the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Quaneno.CommandLine;
using Quaneno.Assembly;
using Quaneno.Core;

namespace Quaneno.Linker.Cmd.Command
{
    class CmdReader
    {
        private readonly List<ICmdOption> _cmdList = new List<ICmdOption>();

        /// <summary>
        /// The collections must exist before cParser.Start, since handlers run during parsing and
        /// add to them.
        /// </summary>
        public CmdReader(string[] cmds)
        {
            ObjList = new List<string>();
            SearchPath = new List<string>();
            DefineSymbols = new Dictionary<string, int>();
            // Stays Invalid unless --icbody names a known body.
            Icbody = MaskRomId.Invalid;
            // No format flags yet; -E, -B and -M OR flags in, and Validate falls back to RiffBin
            // if none were given.
            OutFileType = 0;

            var cParser = new CommandLineParser(cmds);
            _cmdList.AddRange(new ICmdOption[]
            {
                new CmdOption
                {
                    LongName = "version",
                    ShortName = 'v',
                    Description = "show tool version,",
                    Cmd = new NoArgCmd(PrintVersion)
                },
                new CmdOption
                {
                    LongName = "help",
                    ShortName = 'h',
                    Description = "print this help message.",
                    Cmd = new NoArgCmd(PrintHelp)
                },
                new CmdOption
                {
                    LongName = "script",
                    ShortName = 's',
                    ArgType = ArgType.File,
                    Description = "use linker script file.",
                    Cmd = new ArgCmd(fname => LinkerScript = fname)
                },
                new CmdOption
                {
                    LongName = "config",
                    ShortName = 'c',
                    ArgType = ArgType.File,
                    Description = "use config block file.",
                    Cmd = new ArgCmd(fname =>
                    {
                        // The extension is lowercased so "boot.T9X" passes as ".t9x", while
                        // "boot.bin" throws; accepted config files go into ObjList with the object
                        // files.
                        string extend = Path.GetExtension(fname);
                        if(extend != null)
                            extend = extend.ToLower();
                        if(extend != ".t9x" && extend != ".cb")
                            throw new Exception(fname + " is not config file");
                        ObjList.Add(fname);
                    })
                },
                new CmdOption
                {
                    LongName = "objpath",
                    ArgType = ArgType.Path,
                    Description = "add file search path.",
                    Cmd = new ArgCmd(AddSearchPath)
                },
                new CmdOption
                {
                    LongName = "define",
                    ShortName = 'D',
                    ArgType = ArgType.Definition,
                    Description = "add symbol to global symbol table.\nexample:\n--define stack=512\n--define stack=$200",
                    Cmd = new ArgCmd(DefineSymbol)
                },
                new CmdOption
                {
                    ShortName = 'o',
                    ArgType = ArgType.File,
                    Description = "set final output filename FILE \ndefault 'a.bin', 'a.fpga', 'a.map', ...",
                    Cmd = new ArgCmd(fname => OutputFile = fname)
                },
                new CmdOption
                {
                    ShortName = 'g',
                    Description = "include debug information. (only elf format)",
                    Cmd = new NoArgCmd(() => DebugInfo = true)
                },
                new CmdOption
                {
                    LongName = "elf",
                    ShortName = 'E',
                    Description = "output elf format bin file.",
                    Cmd = new NoArgCmd(() => OutFileType |= OutputFileType.Elf)
                },
                new CmdOption
                {
                    LongName = "riffbin",
                    ShortName = 'B',
                    Description = "output riff format bin file.",
                    Cmd = new NoArgCmd(() => OutFileType |= OutputFileType.RiffBin)
                },
                new CmdOption
                {
                    LongName = "mapfile",
                    ShortName = 'M',
                    Description = "output map file.",
                    Cmd = new NoArgCmd(() => OutFileType |= OutputFileType.Map)
                },
                new CmdOption{
                    LongName = "client",
                    ArgType = ArgType.Client,
                    Description = "set client name (for bin file).",
                    Cmd = new ArgCmd(name => Client = name)
                },
                new CmdOption
                {
                    LongName = "icbody",
                    ShortName = 'p',
                    ArgType = ArgType.Icbody,
                    Description = "set icbody.",
                    Cmd = new ArgCmd(SetIcBody)
                },
                new CmdOption
                {
                    LongName = "host",
                    ArgType = ArgType.HostTool,
                    Description = "set host tool name.",
                    Cmd = new ArgCmd(name => HostTool = name)
                }
            });
            // The same sorted list is later given to HelpMsg, so this order is also the help
            // listing order.
            _cmdList.Sort(new CmdOptionCompare());
            cParser.AddOptions(_cmdList);
            // Any argument that is not an option is taken as an object file name.
            cParser.DefaultCommand = new ArgCmd(fname => ObjList.Add(fname));
            cParser.Start();
            // Runs after parsing so it only fills in values the arguments left unset.
            Validate();
        }

        /// <summary>
        /// Looks the name up through MaskRomManager and keeps only the body's Id; an unknown name
        /// throws.
        /// </summary>
        private void SetIcBody(string ic)
        {
            var body = MaskRomManager.GetBody(ic);
            if(body == null)
                throw new ArgumentException("unknown icbody option: '" + ic + "'");
            Icbody = body.Id;
        }

        private void Validate()
        {
            if (OutFileType == 0)
            {
                // With no -E, -B or -M given, the output is a riff bin file; an explicit flag
                // disables this default.
                OutFileType = OutputFileType.RiffBin;
            }
            if(string.IsNullOrEmpty(OutputFile))
            {
                // The bare name "a" with no extension.
                OutputFile = "a";
            }
        }

        public string LinkerScript
        {
            get; private set;
        }
        public List<string> ObjList
        {
            get; private set;
        }
        public List<string> SearchPath
        {
            get; private set;
        }
        public Dictionary<string, int> DefineSymbols
        {
            get; private set;
        }
        public string OutputFile
        {
            get; private set;
        }
        public bool DebugInfo
        {
            get; private set;
        }
        /// <summary>
        /// Only PrintVersion and PrintHelp set this; parsing of the remaining arguments still
        /// continues.
        /// </summary>
        public bool NoExecute
        {
            get; private set;
        }
        public string Client
        {
            get; private set;
        }

        public MaskRomId Icbody
        {
            get; private set;
        }

        public OutputFileType OutFileType
        {
            get; private set;
        }

        public string HostTool
        {
            get; private set;
        }

        private void PrintVersion()
        {
            // Writes e.g. "SelsaNo 1.94 [Build: 112715.00]" with no trailing newline.
            NoExecute = true;
            Console.Write(QuanenoAssemblyInfo.QuanenoProductName);
            Console.Write(" [Build: {0}.{1}]", QuanenoAssemblyInfo.QuanenoBuild, QuanenoAssemblyInfo.QuanenoRevision);
        }

        private void AddSearchPath(string path)
        {
            // A null path is rejected rather than stored.
            if(path == null)
                throw new ArgumentException("--obj-path need parameter.");
            SearchPath.Add(path);
        }

        private void PrintHelp()
        {
            NoExecute = true;
            // Receives the sorted option table, so options list in CmdOptionCompare order.
            var helpMsg = new HelpMsg(_cmdList, QuanenoAssemblyInfo.QuanenoShortProductName,
                "Usage: selsano [options] objfile [objfile2]\nOptions are:");
            helpMsg.Print(Console.Out);
        }

        private void DefineSymbol(string arg)
        {
            if(arg == null)
                throw new ArgumentException("error: --define need parameter.");
            // Exactly one '=' is required: "stack" and "a=b=c" both throw.
            var kv = arg.Split('=');
            if(kv.Length != 2)
                throw new ArgumentException("error: define symbol must assign a value");
            // Null characters and spaces are trimmed from both sides; an empty key such as in "=5"
            // is still accepted.
            var key = kv[0].Trim('\0', ' ');
            var valueStr = kv[1].Trim('\0', ' ');
            // A '$' prefix means hex, so "$200" gives 512, the same as "512" in decimal; "$" alone
            // leaves an empty string and int.Parse throws, as it does for bad digits or values
            // beyond int range.
            var value = valueStr.StartsWith("$")
                            ? int.Parse(valueStr.Substring(1, valueStr.Length-1), System.Globalization.NumberStyles.HexNumber)
                            : int.Parse(valueStr, System.Globalization.NumberStyles.Integer);
            // Dictionary.Add throws on a duplicate key, so defining the same symbol twice fails.
            DefineSymbols.Add(key, value);
        }
    }
}
