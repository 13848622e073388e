/*
 * When the compile config asks for the built-in kernel, extracts the embedded IxbeZo zip into the
 * building directory. It then renames the template solution and project files after the source
 * file and fills their placeholders from the options. Otherwise the step does nothing.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    internal class UnzipKernel : IProcessor
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var config = provider.GetService<ICompileConfig>();
            if (!config.UseBuiltinKernel)
            {
                return;
            }

            var io = provider.GetService<IFileIoService>();
            string directory = io.BuildingDirectory;
            byte[] zipBytes = Properties.Resources.ResourceManager.GetObject("IxbeZo") as byte[];
            ZipFileUtils.ExtractZip(zipBytes, directory);
            var options = provider.GetService<IOptionService>();
            // Must run after extraction, because the template files it renames come from the zip.
            handleProject(directory, io, options);
        }

        private void handleProject(string path, IFileIoService io, IOptionService options)
        {
            // Example: source "song.qc" gives song.NySln, song.naprj and project name "song".
            // Existing targets are deleted first because File.Move throws when the destination
            // already exists.
            string tmplSlnFile = Path.Combine(path, "Q-Code.NySln");
            string tmplPrjFile = Path.Combine(path, "Q-Code.naprj");
            string slnFile = Path.Combine(path, Path.GetFileName(Path.ChangeExtension(io.SourceFileName, "NySln")));
            string prjFile = Path.Combine(path, Path.GetFileName(Path.ChangeExtension(io.SourceFileName, "naprj")));
            string tmplPrjName = Path.GetFileNameWithoutExtension(io.SourceFileName);
            if (File.Exists(slnFile))
            {
                File.Delete(slnFile);
            }
            if (File.Exists(prjFile))
            {
                File.Delete(prjFile);
            }
            File.Move(tmplSlnFile, slnFile);
            File.Move(tmplPrjFile, prjFile);
            tweakProjectFiles(
                slnFile,
                prjFile,
                tmplPrjName,
                options.Body.Id.ToString(),
                (string)options.GetValue(OptionId.IC_CLIENT_NAME),
                ((OptionSwitch)1).Equals(options.GetValue(OptionId.OP_CODE_SIZE_OPTIMIZE))
                );
        }

        /// <summary>
        /// Each %{Key}% in both files is replaced on every line, so "%{CodeOptimize}%" becomes
        /// "True" or "False". Placeholders not in the dictionary stay as written, and both files
        /// are rewritten in place.
        /// </summary>
        private void tweakProjectFiles(string slnFileName, string prjFileName, string prjName, string body, string client, bool code_optimize)
        {
            var vars = new Dictionary<string, string>();
            vars["PrjName"] = prjName;
            vars["IcBody"] = body;
            vars["Client"] = client;
            vars["CodeOptimize"] = code_optimize ? "True" : "False";
            var files = new[] { slnFileName, prjFileName };
            foreach (string file in files)
            {
                string[] lines = File.ReadAllLines(file);
                List<string> newLines = new List<string>();
                foreach (var rawline in lines)
                {
                    string line = rawline;
                    foreach (var kvp in vars)
                    {
                        line = line.Replace("%{" + kvp.Key + "}%", kvp.Value);
                    }
                    newLines.Add(line);
                }
                File.WriteAllLines(file, newLines);
            }
        }
    }
}
