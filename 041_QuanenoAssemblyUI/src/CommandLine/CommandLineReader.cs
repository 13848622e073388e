/*
 * Turns command-line arguments into settings on a ProjectModel. Option descriptors, each carrying
 * a callback that writes one field of the model, are registered with a CommandLineParser along
 * with a default callback that appends to the model's source list, and Start is called only after
 * both are in place.
 */
namespace Quaneno.Assembly.UI.CommandLine
{
    using Quaneno.Assembly.Cmd.Command;
    using Quaneno.Assembly.UI.Model;
    using Quaneno.CommandLine;
    using System;
    using System.Collections.Generic;
    using Quaneno.Core;

    internal class CommandLineReader
    {
        /// <summary>
        /// The lambdas capture data, so each callback the parser runs changes the caller's
        /// ProjectModel directly; nothing is returned.
        /// </summary>
        public static void Process(string[] args, ProjectModel data)
        {
            var clp = new CommandLineParser(args);

            _cmdOptions.AddRange(new[] {
				new CmdOption { ShortName = 'o', ArgType = ArgType.File, 
						Description = "set output file name", Cmd= new ArgCmd(
							name => { data.OutputFilename = name; })},
				new CmdOption { ShortName = 'g', LongName = "debug", 
						Description = "enable debug info", Cmd= new NoArgCmd(
							() => { data.DebugInfo = true; })},
				new CmdOption { ShortName = 'l', LongName = "list",
						Description = "output assembler list", Cmd= new NoArgCmd(
							() => { data.ListFile = true; })},
				new CmdOption { ShortName = 'p', LongName = "icbody", ArgType = ArgType.Icbody, 
						Description = "set icbody", Cmd= new ArgCmd(
							icname =>
                            {
                                // An unknown name does not stop parsing; the model simply receives
                                // whatever GetIcBody returns.
                                data.IcBody = GetIcBody(icname);
							})},
				new CmdOption { LongName = "client", ArgType = ArgType.Client, 
						Description = "set client name", Cmd= new ArgCmd(
							name => { data.Client = name; })},
				new CmdOption { ShortName = 'E', LongName = "elf",
						Description = "enable elf file output", Cmd= new NoArgCmd(
							() => { data.ElfFile = true; })},
				new CmdOption { ShortName = 'F', LongName = "fpga",
						Description = "enable fpga file output", Cmd= new NoArgCmd(
							() => { data.FpgaFile = true; })},
				new CmdOption { ShortName = 'B', LongName = "riffbin",
						Description = "enable riff bin file output", Cmd= new NoArgCmd(
							() => { data.BinFile = true; })},
				new CmdOption { ShortName = 'M', LongName = "map",
						Description = "enable map file output", Cmd= new NoArgCmd(
							() => { data.MapFile = true; })},
				new CmdOption { LongName = "tool",
						Description = "set host tool name", Cmd= new ArgCmd(
							name => { data.ToolName = name; })}
			});

            clp.AddOptions(_cmdOptions);

            // Strings routed to the default command are treated as source file names and appended
            // in the order they arrive.
            clp.DefaultCommand = new ArgCmd(
                fname => { data.SourceList.Add(fname); });

            clp.Start();
        }

        /// <summary>
        /// Matches the name against MaskRomId member names ignoring case, so "abc" and "ABC"
        /// resolve alike. On failure it prints a message and returns -1 cast to MaskRomId instead
        /// of throwing.
        /// </summary>
        private static MaskRomId GetIcBody(string icname)
        {
            MaskRomId masksetEnum;
            if (!Enum.TryParse<MaskRomId>(icname, true, out masksetEnum))
            {
                Console.WriteLine("unknown icbody {0}", icname);
                return (MaskRomId)(-1);
            }
            return masksetEnum;
        }

        static readonly List<CmdOption> _cmdOptions = new List<CmdOption>();
    }
}
