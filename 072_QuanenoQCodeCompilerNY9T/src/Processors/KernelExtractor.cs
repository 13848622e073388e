/*
 * Prepares the build directory: it unpacks a zipped kernel held as an embedded resource, then
 * turns two template project files into project files named after the source file. In those files,
 * placeholders are filled with the project name, the body id and the client option. Execute runs
 * extraction before the rewrite, and the rewrite reads its templates from that same directory.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Properties;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.QCode.Compiler.NY9T.Processors
{
    class KernelExtractor : IProcessor
    {
        private string qcFileName;

        public KernelExtractor(string qcFileName)
        {
            this.qcFileName = qcFileName;
        }
        public void Execute(IServiceProvider provider)
        {
            var config = provider.GetService<ICompileConfig>();
            var optionService = provider.GetService<IOptionService>();

            extractKernel("NY9T", config.BuildingDirectory);

            var contentMapping = collectInfo(optionService);
            tweakPrjFiles(config.BuildingDirectory, contentMapping);
        }
        private void extractKernel(string id, string targetPath)
        {
            // The resource is looked up by id and cast with as, so a missing entry, or one that is
            // not a byte array, reaches ExtractZip as null.
            var kernelZip = Properties.Resources.ResourceManager.GetObject(id) as byte[];
            ZipFileUtils.ExtractZip(kernelZip, targetPath);
        }

        private void tweakPrjFiles(string path, IEnumerable<Tuple<string, string>> contentMapping)
        {
            //get target file name
            var unhandledPrj = Path.Combine(path, "Unhandled.NySln");
            var unhandledNaprj = Path.Combine(path, "Unhandled.naprj");
            var newPrj = Path.Combine(Path.GetDirectoryName(unhandledPrj), Path.GetFileNameWithoutExtension(qcFileName) + ".NySln");
            var newNaprj = Path.Combine(Path.GetDirectoryName(unhandledNaprj), Path.GetFileNameWithoutExtension(qcFileName) + ".naprj");
            // Outputs are named after the source file, so demo.qc gives demo.NySln and demo.naprj.
            // Any earlier copies are deleted first, and the Unhandled templates stay in place.
            if (File.Exists(newPrj))
            {
                File.Delete(newPrj);
            }
            if (File.Exists(newNaprj))
            {
                File.Delete(newNaprj);
            }

            foreach (var f in new Tuple<string, string>[]{
                Tuple.Create(unhandledPrj,newPrj),
                Tuple.Create(unhandledNaprj,newNaprj)
                })
            {
                var src = f.Item1;
                var target = f.Item2;
                var lines = File.ReadAllLines(src);

                var outputs = new List<string>();
                //modify prj
                foreach (string line in lines)
                {
                    var curLine = line;
                    foreach (var c in contentMapping)
                    {
                        // Placeholders have the form %{Key}% and are replaced by plain string
                        // replacement in list order, so the line Name=%{PrjName}% becomes
                        // Name=demo. Keys with no mapping are left unchanged.
                        curLine = curLine.Replace("%{" + c.Item1 + "}%", c.Item2);
                    }
                    outputs.Add(curLine);
                }
                File.WriteAllLines(target, outputs);
            }
        }

        private IEnumerable<Tuple<string, string>> collectInfo(IOptionService options)
        {
            return new List<Tuple<string, string>>()
            {
                Tuple.Create<string, string>("PrjName", Path.GetFileNameWithoutExtension(qcFileName)),
                Tuple.Create<string, string>("IcBody",options.Body.Id.ToString()),
                Tuple.Create<string, string>("Client",(string)options.GetValue(OptionId.Client))
            };
        }
    }
}
