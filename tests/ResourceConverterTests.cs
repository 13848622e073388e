/*
 * Runs the resource converter's Main through ConsoleRun and checks the exit code in
 * ConsoleRun.LastResult. On success the written object is read back with ElfFile; on failure the
 * printed text is searched instead.
 */
using System.IO;
using System.Linq;
using Quaneno.ElfFormat;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The resource converter (cysara) as its Main runs it: a resource file in, an object with the
    /// resource section, its label and the build note out.
    /// </summary>
    [Collection("Console")]
    public class ResourceConverterTests
    {
        [Fact]
        public void MainConvertsAResourceToAnObjectUnderTheLabel()
        {
            // A random folder name under the temp path keeps separate runs from colliding.
            string dir = Path.Combine(Path.GetTempPath(), "res-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string input = Path.Combine(dir, "data.raw"), output = Path.Combine(dir, "v.o");
            File.WriteAllBytes(input, new byte[] { 10, 20, 30, 40, 50 });

            // Arguments are passed as on a command line, with the input path last after all
            // options.
            ConsoleRun.Main("cysara", "Quaneno.Assembly.ResourceConverter.Program",
                "-p", "NY4B105A", "--client", "qcode", "-l", "voice1", "-o", output, input);

            Assert.Equal(0, ConsoleRun.LastResult);
            var elf = new ElfFile(output);
            // There must be exactly one resource section, a symbol named by the -l label, and one
            // note section.
            Assert.Single(elf.GetSection("resource"));
            Assert.Contains(elf.Symtab, e => elf.Strtab[e.Name] == "voice1");
            Assert.Single(elf.GetSection(SectionName.Note));
        }

        [Fact]
        public void MainRejectsAnUnknownIcBody()
        {
            string input = Path.GetTempFileName();

            // An empty temp file is enough here, because the bad -p value is what must be
            // rejected.
            string printed = ConsoleRun.Main("cysara", "Quaneno.Assembly.ResourceConverter.Program", "-p", "FOO", input);

            Assert.Equal(-1, ConsoleRun.LastResult);
            Assert.Contains("unknown icbody option: 'FOO'", printed);
        }
    }
}
