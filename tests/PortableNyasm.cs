using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Core.Service;
using Xunit;

// The programs' entries write to the console and share the bin/ folder (a portable NYASM beside the
// library), so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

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

        /// <summary>
        /// Puts a portable NYASM folder (a version.txt with the given text, no program) beside the
        /// library when there is none; disposing it deletes the folder only if this call created it.
        /// </summary>
        internal static IDisposable Install(string versionTxt)
        {
            return new Installation(versionTxt);
        }

        private sealed class Installation : IDisposable
        {
            private bool created;

            internal Installation(string versionTxt)
            {
                created = !Directory.Exists(Dir);
                if (created)
                {
                    try
                    {
                        Directory.CreateDirectory(Dir);
                        File.WriteAllText(Path.Combine(Dir, "version.txt"), versionTxt);
                    }
                    catch
                    {
                        Dispose();
                        throw;
                    }
                }
            }

            public void Dispose()
            {
                if (created && Directory.Exists(Dir))
                {
                    Directory.Delete(Dir, true);
                }
                created = false;
            }
        }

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

    /// <summary>A message writer for the assembler and linker Runners that keeps their messages.</summary>
    internal class LineWriter : Quaneno.Core.Getopt.IMessageWriter
    {
        public readonly List<string> Lines = new List<string>();

        public void WriteLine(string text)
        {
            Lines.Add(text);
        }
    }

    /// <summary>A message writer for the assembler and linker Runners that drops their messages.</summary>
    internal class NullWriter : Quaneno.Core.Getopt.IMessageWriter
    {
        public void WriteLine(string text)
        {
        }
    }

    /// <summary>A 16-bit mono PCM wave file, as the tests hand to the audio readers.</summary>
    internal static class TestWave
    {
        /// <summary>Writes the samples as a wave file; an extra chunk (identifier and data) follows the samples when given.</summary>
        internal static void Write(string path, int rate, short[] samples, string chunkId = null, byte[] chunk = null)
        {
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write("RIFF".ToCharArray()); writer.Write(36 + samples.Length * 2 + (chunk == null ? 0 : 8 + chunk.Length)); writer.Write("WAVE".ToCharArray());
                writer.Write("fmt ".ToCharArray()); writer.Write(16); writer.Write((short)1); writer.Write((short)1);
                writer.Write(rate); writer.Write(rate * 2); writer.Write((short)2); writer.Write((short)16);
                writer.Write("data".ToCharArray()); writer.Write(samples.Length * 2);
                foreach (var s in samples) writer.Write(s);
                if (chunk != null)
                {
                    writer.Write(chunkId.ToCharArray()); writer.Write(chunk.Length); writer.Write(chunk);
                }
            }
        }
    }
}
