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
    /// The Q-Code compiler for VALRATRA (NY7) bodies, reached as the Q-Code editor's build command
    /// reaches it: 065's QCodeBuilder with the editor's build settings and its chip service as the
    /// body filter.
    /// </summary>
    public class QCodeValratraTests
    {
        private readonly ITestOutputHelper output;

        public QCodeValratraTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        private IBuildingResult Build(string text, List<string> log)
        {
            var dir = Path.Combine(Path.GetTempPath(), "qc-ny7-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, "Project.qc");
            File.WriteAllText(file, text);
            var builder = new QCodeBuilder();
            builder.BuildMessageAdded += (location, severity, message) => log.Add(severity + ": " + message);
            builder.LogMessage += message => log.Add("log: " + message);
            var config = new QCodeBuildConfig
            {
                GenerateChecklist = false,
                UseBuiltinKernel = true,
                KeepIntermediateFiles = false,
                ShowAssemblerError = false,
                PackSpiFlashData = true,
                Lang = "en-US",
            };
            config.ServiceInstance.Add(new Tuple<Type, object>(typeof(IBodyFilter), new ChipService()));
            return builder.Build(file, config);
        }

        [Fact]
        public void MinimalProjectBuilds()
        {
            var log = new List<string>();
            var result = Build("[Option]\nICBody = NY7C520A\nClient = Quaneno\nVoltage = 3.0V\n\n[Path]\nPowerOn: PowerOn\n", log);
            foreach (var line in log) output.WriteLine(line);
            foreach (var m in result.Messages) output.WriteLine("msg: " + m.Message);
            Assert.Equal(CompileResultCode.Success, result.Result);
        }
    }
}
