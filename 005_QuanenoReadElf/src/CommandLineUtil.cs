using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Quaneno.Core.Getopt;
using Quaneno.ReadElf.Commands;

namespace Quaneno.ReadElf
{
    class CommandLineUtil
    {
        /// <summary>
        /// Order of the Add calls sets output order, not the order options were typed; each command
        /// appears at most once.
        /// </summary>
        public static CommandCollection PrepareCommand(CommandLineModel cmdModel)
        {
            CommandCollection result = new CommandCollection();
            List<IElfFileCommand> commands = result.ElfCommand;

            if(cmdModel.SectionHeader || cmdModel.Headers)
                commands.Add(new SectionsCommand());
            if (cmdModel.Symbol)
                commands.Add(new SymbolCommand());
            if (cmdModel.Reloc)
                commands.Add(new RelocCommand());
            if(cmdModel.Expression)
                commands.Add(new ExprCommand());
            if(cmdModel.Note)
                commands.Add(new NoteCommand());
            if(cmdModel.FileHeader || cmdModel.Headers)
                commands.Add(new FileHeaderCommand());
            if (cmdModel.SegmentHeader || cmdModel.Headers)
                commands.Add(new SegmentCommand());

            // DwarfAllCommand already runs info, line and macro, so the single DWARF commands are
            // skipped to avoid printing them twice.
            if (cmdModel.DwarfAll)
                commands.Add(new DwarfAllCommand());

            if (!cmdModel.DwarfAll)
            {
                if (cmdModel.DwarfInfo)
                    commands.Add(new DwarfInfoCommand());

                if (cmdModel.DwarfLineDecoded)
                    commands.Add(new DwarfLineCommand());

                if (cmdModel.DwarfMacro)
                    commands.Add(new DwarfMacroCommand());

                // Raw line output is not part of DwarfAllCommand, so -w together with -wl drops
                // the raw dump.
                if (cmdModel.DwarfLineRaw)
                    commands.Add(new DwarfRawLineCommand());
            }

#if DBG_FILE_READER
            //
            // DBG
            //
            if (cmdModel.DbgFileHeader)
                result.DbgCommand.Add(new DbgHeaderCommand());

            if (cmdModel.DbgFileLine)
                result.DbgCommand.Add(new DbgLineCommand());

            if (cmdModel.DbgFileMacro)
                result.DbgCommand.Add(new DbgMacroCommand());

            if (cmdModel.DbgFileLineRaw)
                result.DbgCommand.Add(new DbgLineRawCommand());

            if (cmdModel.DbgFileSymbol)
                result.DbgCommand.Add(new DbgSymbolCommand());

#endif
            return result;
        }

        /// <summary>
        /// Shows the running executable's file name so usage matches however the tool was renamed.
        /// </summary>
        public static void PrintHelp(IMessageWriter writer, CommandLineReader reader)
        {
            string file = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            file = Path.GetFileName(file);

            writer.WriteLine(GlobalAssemblyInfo.QuanenoProductName + " " + GlobalAssemblyInfo.QuanenoProductVersion);
            writer.WriteLine("");
            writer.WriteLine("Usage:");
            writer.WriteLine(string.Format("    {0} [Option] FILE", file));
            writer.WriteLine("");
            writer.WriteLine("Parameter:");
            writer.WriteLine("    FILE is a binary file in ELF format or DBG format.");
            writer.WriteLine("    the command with -d prefix supported DBG format only.");
            writer.WriteLine("");
            writer.WriteLine("Option:");

            reader.PrintHelp(writer);
            
        }
    }
}
