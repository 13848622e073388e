/*
 * Runs the assembler and linker Runners with argument arrays, as their Main would, and checks
 * return codes, written files and reported lines. xUnit builds a new instance for each test, so
 * the constructor and Dispose give every test its own empty temp directory, and Write puts sources
 * there. Link tests assemble an object first and then pass it to the linker. The last two tests
 * build through AssemblyManager.Build with a config from BuildConfig instead of command arguments.
 * Expected codes are 0 for success, -2 for assembly errors and -1 for a bad option.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core.Getopt;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The assembler (008, nyasm) and the linker (043, selsano) run through the Runner their Main
    /// calls, on a small NY4 source (body NY4B105A, the chip with stand-in data).
    /// </summary>
    public class AssemblerTests : IDisposable
    {
        /// <summary>
        /// The program defines the label start and jumps back to it, so it assembles and links with
        /// no undefined symbol.
        /// </summary>
        private const string Source = "start:\n\tMVLA\t5\n\tMVAM\t0x10\n\tNOP\n\tJMP\tstart\n";

        /// <summary>
        /// Formatting the Guid with "N" drops the hyphens; a fresh name per instance means no two
        /// tests share files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "asmtest-" + Guid.NewGuid().ToString("N"));

        public AssemblerTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The recursive delete also removes the listing, map and binary the runners wrote next
            // to the inputs.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Returns the full path so the result can go straight into an argument array.
        /// </summary>
        private string Write(string name, string text)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void AssemblesSourceToObjectWithListing()
        {
            var src = Write("t.asm", Source);
            var obj = Path.Combine(dir, "t.o");
            var mw = new LineWriter();

            // The listing is then looked up at the source path with a .lst extension, not beside
            // the -o object.
            int rc = new Quaneno.Assembly.Cmd.Runner(mw).Run(new[] { "-p", "NY4B105A", "-g", "-l", "-o", obj, src });

            // The runner's collected lines become the failure message, so a nonzero code shows its
            // cause.
            Assert.True(rc == 0, string.Join("\n", mw.Lines));
            // The object must begin with the ELF magic bytes.
            Assert.Equal(new byte[] { 0x7F, (byte)'E', (byte)'L', (byte)'F' }, File.ReadAllBytes(obj).Take(4).ToArray());
            // MVLA 5 is 0x010 | 5 in the stand-in table.
            Assert.Contains(File.ReadAllLines(Path.ChangeExtension(src, ".lst")), l => l.Contains("0015") && l.Contains("MVLA"));
        }

        [Fact]
        public void ReportsErrorsWithTheirLines()
        {
            var src = Write("bad.asm", "start:\n\tMVLA\t5\n\tFOO\t3\n\tJMP\tnowhere\n");
            var mw = new LineWriter();

            // With --human-read-error each reported line starts with the code and then shows
            // file:line:, which the asserts below match.
            int rc = new Quaneno.Assembly.Cmd.Runner(mw).Run(new[] { "-p", "NY4B105A", "--human-read-error", src });

            // -2 marks assembly errors, as distinct from the -1 of an option error checked next.
            Assert.Equal(-2, rc);
            Assert.Contains(mw.Lines, l => l.StartsWith("E11009 ") && l.Contains("bad.asm:3:"));
            Assert.Contains(mw.Lines, l => l.StartsWith("E11007 ") && l.Contains("bad.asm:4:") && l.Contains("nowhere"));

            // A define whose value is no number is reported as an option error, not thrown.
            mw = new LineWriter();
            // "$" alone is not a number, so the define fails while the options are read, before
            // any assembly.
            rc = new Quaneno.Assembly.Cmd.Runner(mw).Run(new[] { "-p", "NY4B105A", "-D", "N=$", src });
            Assert.Equal(-1, rc);
            Assert.Contains(mw.Lines, l => l.StartsWith("error: define symbol value"));
        }

        [Fact]
        public void LinksObjectToBinaryAndMap()
        {
            var src = Write("t.asm", Source);
            var obj = Path.Combine(dir, "t.o");
            // The object comes from the same assembler run, this time without a listing.
            Assert.Equal(0, new Quaneno.Assembly.Cmd.Runner(new LineWriter()).Run(new[] { "-p", "NY4B105A", "-o", obj, src }));
            var output = Path.Combine(dir, "out");
            var mw = new LineWriter();

            // The asserts read output with .bin and .map appended, the files the linker writes for
            // -B and -M.
            int rc = new Quaneno.Linker.Lib.Runner(mw).Run(new[] { "-p", "NY4B105A", "-B", "-M", "-o", output, obj });

            Assert.True(rc == 0, string.Join("\n", mw.Lines));
            // The binary begins with a RIFF tag.
            Assert.Equal("RIFF", new string(File.ReadAllBytes(output + ".bin").Take(4).Select(b => (char)b).ToArray()));
            // The map names each input object, followed by a colon.
            Assert.Contains("t.o:", File.ReadAllText(output + ".map"));
        }

        [Fact]
        public void BssLabelFollowsAllEarlierReservations()
        {
            // v1 takes offset 0 and v2 offset 4 in bss; the code segment after them keeps the file
            // linkable.
            var src = Write("b.asm", "\tsegment\t\"bss\"\nv1:\n\tres\t2\nv2:\n\tres\t3\nv3:\n\tres\t1\n\tsegment\t\"code\"\nstart:\n\tNOP\n\tJMP\tstart\n");
            var obj = Path.Combine(dir, "b.o");
            Assert.Equal(0, new Quaneno.Assembly.Cmd.Runner(new LineWriter()).Run(new[] { "-p", "NY4B105A", "-o", obj, src }));

            // res 2 and res 3 reserve 4 and 6 bytes on this word ROM, so v3 sits at 10.
            Assert.Equal(10, new Quaneno.ElfFormat.ElfFile(obj).Symtab.Find("v3").Value);
        }

        [Fact]
        public void SharedSegmentAlignsTheSecondObjectsSection()
        {
            // The linker script places the code segment in PROG, which starts at $800.
            var script = Write("s.spc", "MEMORY\n{\n    PROG: start=$800, size=$1000;\n}\nSEGMENTS\n{\n    code: load=PROG, define=yes;\n}\n");
            // Both sources put their code in the same "code" segment; only the second one aligns
            // with ORGALIGN before its label. Each is assembled to i.o.
            var objs = new[] { "\tsegment\t\"code\"\na1:\n\tNOP\n", "\tsegment\t\"code\"\n\tORGALIGN\t64\nb1:\n\tNOP\n" }.Select((text, i) =>
            {
                var obj = Path.Combine(dir, i + ".o");
                Assert.Equal(0, new Quaneno.Assembly.Cmd.Runner(new LineWriter()).Run(new[] { "-p", "NY4B105A", "-o", obj, Write(i + ".asm", text) }));
                return obj;
            }).ToArray();
            var output = Path.Combine(dir, "out");

            // The script comes in with -s, and the objects follow the options in the order they
            // were made.
            Assert.Equal(0, new Quaneno.Linker.Lib.Runner(new LineWriter()).Run(new[] { "-p", "NY4B105A", "-s", script, "-M", "-o", output }.Concat(objs).ToArray()));

            // The second object's section starts on its 64-word boundary, after the first one's word.
            Assert.Contains(File.ReadAllLines(output + ".map"), l => l.Contains("code") && l.Contains("offset:0x440"));
        }

        /// <summary>
        /// Each call returns a new config, so a test can change it without affecting other tests.
        /// </summary>
        private Quaneno.Assembly.BuildConfig BuildConfig() =>
            new Quaneno.Assembly.BuildConfig { IcBody = Quaneno.Core.MaskRomId.NY4B105A, OutputDir = dir, FinalOutputName = "out" };

        [Fact]
        public void BuildManagerPassesMacroPreScanToTheAssembler()
        {
            var config = BuildConfig();
            config.PreScanMacro = true;
            var src = Write("f.asm", "start:\n\tld\t5\n\tJMP\tstart\nld\tMACRO\tv\n\tMVLA\tv\n\tENDM\n");

            var result = Quaneno.Assembly.AssemblyManager.Build(new List<string> { src }, "", config);

            // On failure the build's messages become the assert text.
            Assert.True(result.Success, string.Join("\n", result.Messages));
        }

        [Fact]
        public void BuildManagerWithNoSourceReturnsAResult()
        {
            // With an empty source list, Build still returns a result, and that result carries no
            // messages.
            Assert.Empty(Quaneno.Assembly.AssemblyManager.Build(new List<string>(), "", BuildConfig()).Messages);
        }
    }
}
