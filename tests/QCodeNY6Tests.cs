using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Core.Service;
using Xunit;
using Xunit.Abstractions;

namespace Quaneno.Tests
{
    /// <summary>
    /// The Q-Code compiler for NY6 bodies, reached as the Q-Code editor's build command reaches it:
    /// 065's QCodeBuilder with the editor's debug-mode build settings and its chip service as the
    /// body filter. The NYASM assembler is an outside program: a portable NYASM folder beside the
    /// library (a version.txt, no program) lets the compiler run up to it.
    /// </summary>
    [Collection("NYASM portable install")]
    public class QCodeNY6Tests
    {
        private const string Options = "[Option]\nICBody = NY6C345A\nClient = Quaneno\nVoltage = 3.0V\n";

        private readonly ITestOutputHelper output;

        public QCodeNY6Tests(ITestOutputHelper output)
        {
            this.output = output;
        }

        private string lastAsm;

        private IBuildingResult Build(string text, List<string> log, string nyasmVersion = "2.23")
        {
            var dir = Path.Combine(Path.GetTempPath(), "qc-ny6-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, "Project.qc");
            File.WriteAllText(file, text);
            try
            {
                using (nyasmVersion == null ? null : PortableNyasm.Install("Version = " + nyasmVersion + "\nExecutableName = nyasm.exe\n"))
                {
                    var builder = new QCodeBuilder();
                    builder.BuildMessageAdded += (location, severity, message) => log.Add(severity + ": " + message);
                    builder.LogMessage += message => log.Add("log: " + message);
                    var config = PortableNyasm.DebugConfig(dir);
                    var result = builder.Build(file, config);
                    foreach (var line in log) output.WriteLine(line);
                    var asm = Path.Combine(dir, "build", "Project.asm");
                    lastAsm = File.Exists(asm) ? File.ReadAllText(asm) : null;
                    return result;
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The NY6 compiler parses and checks the project and writes its assembler source; the
        /// build stops where the outside assembler would write its listing.
        /// </summary>
        [Fact]
        public void MinimalProjectIsCompiledToAssemblerSource()
        {
            var log = new List<string>();
            Build(Options + "\n[Path]\nPowerOn: PowerOn\n", log);

            Assert.Contains("log: Script check.", log);
            Assert.DoesNotContain(log, line => line.StartsWith("ERROR: Not supported body type"));
            Assert.NotNull(lastAsm);
            Assert.StartsWith("list p=NY6C345A", lastAsm.TrimStart());
            Assert.Contains("#include \"Header\\NY6.h\"", lastAsm);
        }

        /// <summary>
        /// The compiler needs NYASM 2.23 or later: a missing or older assembler stops the build
        /// before the script is read; a later major version (3.5) is accepted.
        /// </summary>
        [Theory]
        [InlineData(null, false)]
        [InlineData("2.22", false)]
        [InlineData("3.5", true)]
        public void AssemblerVersionIsChecked(string version, bool accepted)
        {
            // An assembler installed beside the library (a real one, or another test's) is left
            // as it is.
            if (Directory.Exists(PortableNyasm.Dir))
            {
                return;
            }
            var log = new List<string>();
            var result = Build(Options + "\n[Path]\nPowerOn: PowerOn\n", log, version);

            Assert.Equal(accepted, log.Contains("log: Script check."));
            if (!accepted)
            {
                Assert.Equal(CompileResultCode.TaskFail, result.Result);
                Assert.Contains("ERROR: Tool nyasm not found.", log);
            }
        }

        /// <summary>
        /// Faults in the script are reported with the body check, each as an error of the build.
        /// </summary>
        [Theory]
        [InlineData("[Path]\nPowerOn: Nowhere\n", "Nowhere")]
        [InlineData("[Path]\nPowerOn: PowerOn\nPowerOn: PowerOn\n", "PowerOn")]
        public void ScriptFaultsAreReported(string rest, string word)
        {
            var log = new List<string>();
            var result = Build(Options + "\n" + rest, log);

            Assert.Contains(log, l => l.StartsWith("ERROR: ") && l.Contains(word));
            Assert.NotEqual(CompileResultCode.Success, result.Result);
        }

        /// <summary>
        /// A port may be written with fewer values than it has pins; the path's code is still
        /// generated whole, with the port output before the jump that ends the path.
        /// </summary>
        [Fact]
        public void PortWrittenWithFewerValuesThanPinsIsCompiled()
        {
            var log = new List<string>();
            Build(Options + "\n[Path]\nPowerOn: PA = [1, 0], PowerOn\n", log);

            Assert.NotNull(lastAsm);
            Assert.Matches(@"@@PATH_POWERON:\s+M_QCI_SETPXOUT\s+PA,[^\n]*\n\s+M_QCI_FGJUMP\s+@@PATH_POWERON", lastAsm);
        }

        /// <summary>
        /// A for, while or do-while loop in a path is expanded before the post-parse walk reaches
        /// its steps, so the build goes on to the script check instead of failing inside the loop.
        /// </summary>
        [Theory]
        [InlineData("FOR(R0 IN [0..3]) { }")]
        [InlineData("WHILE(R0 < 3) { }")]
        [InlineData("DO { } WHILE(R0 < 3)")]
        public void LoopInPathReachesScriptCheck(string loop)
        {
            var log = new List<string>();
            var result = Build(Options + "\n[Path]\nPowerOn: " + loop + ", PowerOn\n", log);

            Assert.Contains("log: Script check.", log);
            Assert.NotEqual(CompileResultCode.INTERNAL_ERROR, result.Result);
        }
    }
}
