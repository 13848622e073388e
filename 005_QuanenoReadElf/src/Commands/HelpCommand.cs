/*
 * Returns a fixed usage text that describes the command-line options, one option per line. The
 * elfFile argument is never read, so the text is the same for every input, including a null file.
 * The list is a literal string and is not built from the command classes. Adding, renaming or
 * removing an option means editing this text by hand to keep it accurate.
 */
using Quaneno.ElfFormat;

namespace Quaneno.ReadElf.Commands
{
    internal class HelpCommand : IElfFileCommand
    {
        #region IElfFileCommand Members

        public IResult Execute(ElfFile elfFile)
        {
            // Each line ends in "\r\n", like the other fixed texts the commands return.
            return new Result(
                "Usage: readelf <option(s)> elf-file(s)\r\n" +
                "Display information about the contents of ELF format files\r\n" +
                "Options are:\r\n" +
                " -a --all               Equivalent to: -h -l -S -s -r -d -V -A -I\r\n" +
                " -h --file-header       Display the ELF file header\r\n" +
                " -l --program-headers   Display the program headers\r\n" +
                "    --segments          An alias for --program-headers\r\n" +
                " -S --section-headers   Display the sections' header\r\n" +
                "    --sections          An alias for --section-headers\r\n" +
                " -g --section-groups    Display the section groups\r\n" +
                " -t --section-details   Display the section details\r\n" +
                " -e --headers           Equivalent to: -h -l -S\r\n" +
                " -s --syms              Display the symbol table\r\n" +
                "    --symbols           An alias for --syms\r\n" +
                " --dyn-syms             Display the dynamic symbol table\r\n" +
                " -n --notes             Display the core notes (if present)\r\n" +
                " -r --relocs            Display the relocations (if present)\r\n" +
                " -u --unwind            Display the unwind info (if present)\r\n" +
                " -d --dynamic           Display the dynamic section (if present)\r\n" +
                " -V --version-info      Display the version sections (if present)\r\n");
        }

        #endregion
    }
}
