/*
 * Entry point of the tool: it parses the arguments into a CommandLineModel and shows help when
 * asked or when parsing or validation fails. Otherwise it runs the commands PrepareCommand
 * selects. ELF commands get ElfFile objects from GetFiles, which accepts a single ELF file or an
 * ar archive of them. DBG commands get the input path and open it themselves. Each non-null result
 * is written to the console.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Quaneno.ElfFormat;
using Quaneno.ReadElf.Commands;
using Quaneno.Core.Getopt;
using Miviria.Asm.Common;
using Quaneno.Assembly.Files;

namespace Quaneno.ReadElf
{
    internal class Program
    {

        public static void Main(string[] args)
        {
            CultureUtil.SetDefaultCulture();

            var reader = new CommandLineReader(typeof (CommandLineModel));
            IMessageWriter writer = new ConsoleMessageWriter();

            var cmdModel = new CommandLineModel();
            bool rc = reader.Getopt(writer, cmdModel, args);

            // Help is checked before the parse result, so --help prints usage even when other
            // arguments failed to parse.
            if (cmdModel.ShowHelp)
            {
                CommandLineUtil.PrintHelp(writer, reader);
                return;
            }
            if (!rc || !Validate(cmdModel))
            {
                CommandLineUtil.PrintHelp(writer, reader);
                return;
            }

            var commands = CommandLineUtil.PrepareCommand(cmdModel);

            // ELF file format command
            // file is elf format
            if (commands.ElfCommand.Count > 0)
            {
                var files = GetFiles(cmdModel.InputFileName);

                // Commands form the outer loop, so for an archive one command's output for every
                // member appears before the next command starts.
                foreach (var command in commands.ElfCommand)
                {
                    foreach (var file in files)
                    {
                        IResult result = command.Execute(file);
                        if(result != null) Console.WriteLine(result);
                    }
                }
            }

            // DBG file format command
            // file is dbg format
            if (commands.DbgCommand.Count > 0)
            {
                foreach (var command in commands.DbgCommand)
                {
                    var result = command.Execute(cmdModel.InputFileName);
                    if (result != null) Console.WriteLine(result);
                }
            }
        }

        /// <summary>
        /// Each member's bytes are parsed into an ElfFile from a memory stream. A member that fails
        /// to parse throws out of this method, so GetFiles then returns no files at all.
        /// </summary>
        static ElfFile[] GetArSubFile(List<ArSubFile> subFiles)
        {
            var files = new List<ElfFile>();
            foreach (var subFile in subFiles)
            {
                using (var stream = new MemoryStream(subFile.Data))
                {
                    var file = new ElfFile(stream);
                    files.Add(file);
                }
            }
            return files.ToArray();
        }

        /// <summary>
        /// Tries the path as an ELF file first, then as an ar archive. If both attempts throw, it
        /// returns an empty array and the ELF commands print nothing.
        /// </summary>
        static ElfFile[] GetFiles(string filename)
        {
            try
            {
                var file = new ElfFile(filename);
                return new[] {file};
            }
            catch
            {
                try
                {
                    var arFile = ArFileReader.Read(filename);
                    return GetArSubFile(arFile.SubFiles);

                }
                catch
                {
                    return new ElfFile[0];
                }
            }
        }

        /// <summary>
        /// Rejects a missing input name or a path that does not exist; it does not check the file's
        /// format.
        /// </summary>
        static bool Validate(CommandLineModel cmdModel)
        {
            if (cmdModel.InputFileName == null)
            {
                Console.WriteLine("need and ELF file as input.");
                return false;
            }
            if (!File.Exists(cmdModel.InputFileName))
            {
                Console.WriteLine("not found file");
                return false;
            }
            return true;
        }

    }
}
