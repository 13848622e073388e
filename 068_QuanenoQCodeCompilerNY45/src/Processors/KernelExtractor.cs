/*
 * Prepares a build directory for the selected chip. It chooses a kernel archive from the chip
 * family and series and unzips it into the building directory. It then writes solution and project
 * files named after the .qc source, filled in from the Unhandled templates by replacing %{Key}%
 * placeholders with the project name, chip body id and client option. Extraction must come before
 * the template step, because the templates come from the archive.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.QCode.Compiler.NY45.Properties;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    class KernelExtractor
    {
        /// <summary>
        /// Only its base name is used, both as the output file name and as the PrjName value.
        /// </summary>
        string qcFileName;

        public KernelExtractor(string qcFileName)
        {
            this.qcFileName = qcFileName;
        }

        public void Execute(IServiceProvider provider, IBuildingResult result)
        {
            var config = provider.GetService<ICompileConfig>();
            var options = provider.GetService<IOptionService>();
            var body = options.Body;
            
            string selected_kernel = selectKernel(body);
            // This must run before tweakPrjFiles, which reads Unhandled.NySln and Unhandled.naprj
            // from the same directory.
            extractKernel(selected_kernel, config.BuildingDirectory);

            var contentMapping = collectInfo(options);

            tweakPrjFiles(config.BuildingDirectory,contentMapping);
        }

        void extractKernel(string id, string targetPath)
        {
            // The kernel id is the resource name; "as" gives null if the resource is not a byte
            // array.
            var binary = Quaneno.QCode.Compiler.NY45.Properties.Resources.ResourceManager.GetObject(id) as byte[];
            ZipFileUtils.ExtractZip(binary, targetPath);
        }

        void tweakPrjFiles(string path, IEnumerable<Tuple<string, string>> contentMapping)
        {
            var oldSln = Path.Combine(path, "Unhandled.NySln");
            var oldPrjPath = Path.Combine(path, "Unhandled.naprj");
            var newSln = Path.Combine(Path.GetDirectoryName(oldSln), Path.GetFileNameWithoutExtension(qcFileName) + ".NySln");
            var newPrj = Path.Combine(Path.GetDirectoryName(oldPrjPath), Path.GetFileNameWithoutExtension(qcFileName) + ".naprj");

            // Outputs left from an earlier build are deleted before they are rewritten.
            if (File.Exists(newSln))
            {
                File.Delete(newSln);
            }

            if (File.Exists(newPrj))
            {
                File.Delete(newPrj);
            }

            // Each template is copied line by line to its new name; the Unhandled templates are
            // left in place.
            foreach (var item in new[]{
                Tuple.Create(oldSln,newSln),
                Tuple.Create(oldPrjPath,newPrj)
            })
            {
                var srcPath = item.Item1;
                var dstPath = item.Item2;

                var srcLines = File.ReadAllLines(srcPath);
                var dstLines = new List<string>();

                foreach (var line in srcLines)
                {
                    string newLine = line;
                    foreach (var m in contentMapping)
                    {
                        // Each mapping is applied in turn; for example, with qcFileName "demo.qc",
                        // "%{PrjName}%.exe" becomes "demo.exe".
                        newLine = newLine.Replace("%{" + m.Item1 + "}%", m.Item2);
                    }
                    dstLines.Add(newLine);
                }

                File.WriteAllLines(dstPath, dstLines);
            }
        }

        IEnumerable<Tuple<string, string>> collectInfo(IOptionService options)
        {
            return new List<Tuple<string, string>>
            {
                Tuple.Create("PrjName",Path.GetFileNameWithoutExtension(qcFileName)),
                Tuple.Create("IcBody",options.Body.Id.ToString()),
                Tuple.Create("Client",(string)options.GetValue(OptionId.Client))
            };
        }

        string selectKernel(IMaskRom body)
        {
            // Ny4 maps to NY4; Ny5 maps to NY5A for the Lite series and to NY5B32IO for any other
            // series; any other family throws.
            switch (body.Family)
            {
                case ChipFamily.Ny4:
                    return "NY4";
                case ChipFamily.Ny5:
                    if (body.Series == ChipSeries.Lite)
                        return "NY5A";
                    else
                        return "NY5B32IO";
                default:
                    throw new ArgumentException("Kernel not found for " + body.Id.ToString());
            }
        }
    }
}
