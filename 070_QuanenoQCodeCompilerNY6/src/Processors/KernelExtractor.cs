/*
 * Prepares a project in the building directory by unpacking an embedded archive and filling in two
 * template files. Execute extracts the archive stored as the resource "NY6" and collects
 * placeholder values from the options and the QCode file name. It then rewrites Unhandled.NySln
 * and Unhandled.naprj into copies named after that file. tweakPrjFiles reads its templates from
 * the same directory that extractKernel fills, so extraction must come first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.NY6.Services;
using System.Xml.XPath;

namespace Quaneno.QCode.Compiler.NY6.Processors {
    class KernelExtractor : IProcessor {

        string qcFileName;
        public KernelExtractor(string qcFileName)
        {
            this.qcFileName = qcFileName;
        }

        public void Execute(IServiceProvider provider) {
            ICompileConfig config = provider.GetService<ICompileConfig>();
            IOptionService option = provider.GetService<IOptionService>();
            this.extractKernel("NY6", config.BuildingDirectory);

            var mappingdata = this.collectInfo(option);
            tweakPrjFiles(config.BuildingDirectory, mappingdata);
        }

        private void extractKernel(string id,string targetPath) {
            // The resource is read as a byte array; the as-cast yields null if the resource is of
            // another type.
            ZipFileUtils.ExtractZip(Properties.Resources.ResourceManager.GetObject(id) as byte[], targetPath);
            return;
        }

        private void tweakPrjFiles(string path,IEnumerable<Tuple<string,string>> contentMapping)
        {
            string slnFilePath = Path.Combine(path, "Unhandled.NySln");
            string prjFilePath = Path.Combine(path, "Unhandled.naprj");

            // The targets keep the template's directory and extension but take the QCode file's
            // base name; for example "Song.qc" gives "Song.NySln" and "Song.naprj".
            string slnFileTargetPath = Path.Combine(Path.GetDirectoryName(slnFilePath), Path.GetFileNameWithoutExtension(qcFileName) + ".NySln");
            string prjFileTargetPath = Path.Combine(Path.GetDirectoryName(prjFilePath), Path.GetFileNameWithoutExtension(qcFileName) + ".naprj");

            //if file exists, delete first
            if(File.Exists(slnFileTargetPath))
                File.Delete(slnFileTargetPath);
            if(File.Exists(prjFileTargetPath))
                File.Delete(prjFileTargetPath);

            List<Tuple<string, string>> filenames = new List<Tuple<string, string>>();
            filenames.Add(Tuple.Create<string, string>(slnFilePath, slnFileTargetPath));
            filenames.Add(Tuple.Create<string, string>(prjFilePath, prjFileTargetPath));


            foreach (var filename in filenames) {
                var source = filename.Item1;
                var target = filename.Item2;

                var content = File.ReadAllLines(source);
                var results = new List<string>();
                foreach (var l in content) {
                    string replacedLine = l;
                    foreach (var mapping in contentMapping) {
                        // Placeholders have the form %{Name}%. The mappings are applied one after
                        // another to each line, so with the file above a line "%{PrjName}%"
                        // becomes "Song".
                        replacedLine = replacedLine.Replace("%{" + mapping.Item1 + "}%", mapping.Item2);
                    }
                    results.Add(replacedLine);
                }
                // The template files themselves stay in place next to the generated copies.
                File.WriteAllLines(target, results);
            }
        }

        private IEnumerable<Tuple<string,string>> collectInfo(IOptionService options)
        {
            // IcBody takes the id of the option body, and Client takes the ClientVersion option
            // value cast directly to string.
            return new List<Tuple<string, string>>() { 
                Tuple.Create<string,string>("PrjName",Path.GetFileNameWithoutExtension(qcFileName)),
                Tuple.Create<string,string>("IcBody",options.Body.Id.ToString()),
                Tuple.Create<string,string>("Client", (string)options.GetValue(OptionId.ClientVersion))
            };
        }
    }
}
