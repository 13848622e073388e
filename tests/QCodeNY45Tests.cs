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
    /// A Q-Code project for an NY5 body, built through QCodeBuilder as the editor's build service does.
    /// </summary>
    public class QCodeNY45Tests
    {
        private readonly ITestOutputHelper output;

        public QCodeNY45Tests(ITestOutputHelper output)
        {
            this.output = output;
        }

        private IBuildingResult Build(string source, string dir)
        {
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "Song.qc");
            File.WriteAllText(file, source);
            var builder = new QCodeBuilder();
            var config = new QCodeBuildConfig
            {
                GenerateChecklist = false,
                ShowNYASMDialog = false,
                PackSpiFlashData = true,
                BuildingDirectory = dir,
                KeepIntermediateFiles = true,
            };
            config.ServiceInstance.Add(new Tuple<Type, object>(typeof(IBodyFilter), new ChipService()));
            builder.BuildMessageAdded += (loc, sev, msg) => output.WriteLine("{0} {1}: {2}", sev, loc, msg);
            builder.LogMessage += msg => output.WriteLine("log: " + msg);
            return builder.Build(file, config);
        }

        [Fact]
        public void MinimalNY5ProjectBuilds()
        {
            string dir = Path.Combine(Path.GetTempPath(), "qcny5-" + Guid.NewGuid().ToString("N"));
            var result = Build("[Option]\nICBody = NY5C185B\nClient = Quaneno\nVoltage = 3.0V\n\n[Path]\nPowerOn: PowerOn\n", dir);
            foreach (var m in result.Messages)
                output.WriteLine("msg {0} {1}", m.Location, m.Message);
            foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                output.WriteLine("file " + f);
            Assert.Equal(CompileResultCode.Success, result.Result);
        }
    }
}
