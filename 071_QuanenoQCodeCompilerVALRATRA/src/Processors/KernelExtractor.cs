/*
 * Unpacks the embedded "VALRATRA" zip into the build directory and turns its template solution and
 * project files into files named after the QCode file. Execute runs three steps in order: it
 * extracts, collects placeholder values from the option service, then rewrites the templates. The
 * rewrite depends on the extraction having placed Unhandled.NySln and Unhandled.naprj in the build
 * directory, so the order of the steps must stay as it is.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.QCode.Compiler.VALRATRA.Properties;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Processors
{
    class KernelExtractor : IProcessor
    {
        string qcFileName;
        public KernelExtractor(string qcFileName)
        {
            this.qcFileName = qcFileName;
        }
        public void Execute(IServiceProvider provider)
        {
            ICompileConfig config = provider.GetService<ICompileConfig>();
            var options = provider.GetService<IOptionService>();
            extractKernel("VALRATRA", config.BuildingDirectory);

            var cont = collectInfo(options);

            tweakPrjFiles(config.BuildingDirectory, cont);
        }
        void extractKernel(string id, string targetPath)
        {
            // The resource named by id is read as a byte array and unzipped into the target path.
            byte[] data = Properties.Resources.ResourceManager.GetObject(id) as byte[];
            ZipFileUtils.ExtractZip(data, targetPath);
        }
        void tweakPrjFiles(string path, IEnumerable<Tuple<string, string>> contentMapping)
        {
            string slnFrom = Path.Combine(path, "Unhandled.NySln");
            string projFrom = Path.Combine(path, "Unhandled.naprj");

            // Target files stay in the template's directory and take the QCode file's base name,
            // so "demo.qc" gives "demo.NySln" and "demo.naprj".
            string slnTo = Path.Combine(Path.GetDirectoryName(slnFrom), Path.GetFileNameWithoutExtension(this.qcFileName) + ".NySln");
            string projTo = Path.Combine(Path.GetDirectoryName(projFrom), Path.GetFileNameWithoutExtension(this.qcFileName) + ".naprj");

            if (File.Exists(slnTo))
            {
                File.Delete(slnTo);
            }
            if (File.Exists(projTo))
            {

                File.Delete(projTo);
            }

            foreach (var tuple in new[] { Tuple.Create(slnFrom, slnTo), Tuple.Create(projFrom, projTo) })
            {
                var fromFile = tuple.Item1;
                var toFile = tuple.Item2;

                var fromLines = File.ReadAllLines(fromFile);
                var toLines = new List<string>();
                foreach (var l in fromLines)
                {
                    var tol = l;
                    foreach (var cm in contentMapping)
                    {
                        // Placeholders have the form %{Key}%, and every mapping is applied to
                        // every line in list order, so "Name=%{PrjName}%" becomes "Name=demo". The
                        // template files are left in place.
                        tol = tol.Replace("%{" + cm.Item1 + "}%", cm.Item2);
                    }
                    toLines.Add(tol);
                }
                File.WriteAllLines(toFile, toLines);
            }
        }

        IEnumerable<Tuple<string, string>> collectInfo(IOptionService options)
        {
            // There are three placeholder values: the project name from the QCode file, the IC
            // body id as text, and the GUI server name option cast to string.
            return new List<Tuple<string, string>>() {
                            Tuple.Create("PrjName",System.IO.Path.GetFileNameWithoutExtension(qcFileName)),
                            Tuple.Create("IcBody",options.Body.Id.ToString()),
                            Tuple.Create("Client",((string)options.GetValue(OptionId.GuiServerName)))
                        };
        }
    }
}
