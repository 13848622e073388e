using System;
using System.IO;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Core.Service;

namespace Quaneno.Tests
{
    /// <summary>
    /// What the Q-Code build tests share: the portable NYASM folder beside the library that the
    /// compiler's tool registry reads, and the editor's debug-mode build settings.
    /// </summary>
    internal static class PortableNyasm
    {
        internal static readonly string Dir =
            Path.Combine(Path.GetDirectoryName(new Uri(typeof(QCodeBuilder).Assembly.CodeBase).LocalPath), "NYASM");

        /// <summary>The editor's debug-mode build settings, with its chip service as the body filter.</summary>
        internal static QCodeBuildConfig DebugConfig(string dir)
        {
            var config = new QCodeBuildConfig
            {
                GenerateChecklist = false,
                UseBuiltinKernel = true,
                KeepIntermediateFiles = true,
                ShowAssemblerError = true,
                PackSpiFlashData = true,
                Lang = "en-US",
                BuildingDirectory = dir,
            };
            config.ServiceInstance.Add(new Tuple<Type, object>(typeof(IBodyFilter), new ChipService()));
            return config;
        }
    }

    /// <summary>A message writer for the assembler and linker Runners that drops their messages.</summary>
    internal class NullWriter : Quaneno.Core.Getopt.IMessageWriter
    {
        public void WriteLine(string text)
        {
        }
    }
}
