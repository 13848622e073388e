using System.IO;
using System.Linq;
using Quaneno.Ar;
using Quaneno.Assembly.Files;
using Quaneno.Core.Getopt;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The archiver (ixrara) as its Main runs it: objects in, one archive out, read back by the
    /// archive reader the linker and the ELF reader use.
    /// </summary>
    [Collection("Console")]
    public class ArchiverTests
    {
        [Fact]
        public void RunArchivesObjectsThatReadBackWithNamesAndBytes()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ar-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string a = Path.Combine(dir, "a.o"), b = Path.Combine(dir, "b.o");
            File.WriteAllBytes(a, new byte[] { 0x7f, 0x45, 0x4c, 0x46, 1, 2, 3 });
            File.WriteAllBytes(b, new byte[] { 9, 8, 7, 6 });
            string lib = Path.Combine(dir, "sub", "lib.a");

            int rc = new Runner(new ConsoleMessageWriter()).Run(new[] { lib, a, b });

            Assert.Equal(0, rc);
            ArFile ar = ArFileReader.Read(lib);
            Assert.Equal(new[] { "a.o", "b.o" }, ar.SubFiles.Select(f => f.FileName));
            Assert.Equal(File.ReadAllBytes(a), ar.SubFiles[0].Data);
            Assert.Equal(File.ReadAllBytes(b), ar.SubFiles[1].Data);
        }
    }
}
