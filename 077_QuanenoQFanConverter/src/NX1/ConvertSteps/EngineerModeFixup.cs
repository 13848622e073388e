/*
 * Rewrites the VALNEBEX.naprj project in the working directory so that it names the model's IC
 * body and the target SPI project file. It also copies that SPI project and the SPI data files
 * into the working directory. Execute calls changeNaprj and then copySpiData and always returns
 * true, so failures surface only as exceptions. Both target SPI names come from IFileService.
 * InvokeSpiEncoder creates that SPI project earlier in the step order.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    class EngineerModeFixup : IConvertStep
    {
        #region IConvertStep members

        public int ProgressFactor
        {
            get { return 2; }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            var config = ServiceProviderHelper.GetService<IConvertConfig>(provider);
            progress.ProgressChange(0, "Fixing things for Enginnering Mode.");

            var files = ServiceProviderHelper.GetService<IFileService>(provider);
            string naprjFileName = Path.Combine(files.WorkingDirectory, "VALNEBEX.naprj");
            changeNaprj(naprjFileName, config.Model, files);
            copySpiData(files.TargetSpiProjectFileName, files.TargetSpiDirectory, files.WorkingDirectory);

            progress.ProgressChange(100);

            return true;
        }

        #endregion

        private void changeNaprj(string naprjFileName, QFanModel model, IFileService files)
        {
            // The original is moved aside to .bak and a fresh file is written under the original
            // name. File.Move throws if a .bak from an earlier run is still present. CreateNew
            // relies on the original name having just been vacated.
            string oldFileName = naprjFileName + ".bak";
            File.Move(naprjFileName, oldFileName);
            using (StreamReader sr = new StreamReader(oldFileName, Encoding.UTF8))
            {
                using (StreamWriter sw = new StreamWriter(
                    new FileStream(naprjFileName, FileMode.CreateNew, FileAccess.Write),
                    Encoding.UTF8))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Both patterns are regular expressions. The first is case-sensitive. In
                        // the second the dot matches any character and case is ignored.
                        line = Regex.Replace(line, "NX13P64A", model.IcBody);
                        // A null target project name makes the second replacement delete the
                        // matched text.
                        line = Regex.Replace(line, "spi.spiprj", Path.GetFileName(files.TargetSpiProjectFileName) ?? "",
                            RegexOptions.IgnoreCase);
                        sw.WriteLine(line);
                    }
                }
            }
        }

        private void copySpiData(string spiprjPath, string spiPath, string targetPath)
        {
            // The SPI project is copied beside the naprj, overwriting any earlier copy.
            File.Copy(spiprjPath, Path.Combine(targetPath, Path.GetFileName(spiprjPath)), true);
            string spiresource = Path.Combine(targetPath, "SPI Resources");
            if (!Directory.Exists(spiresource)) Directory.CreateDirectory(spiresource);
            foreach (var s in Directory.GetFiles(spiPath))
            {
                // Only top-level files are copied, and their extensions are dropped. Two sources
                // that differ only by extension therefore land on the same target, and the later
                // one wins under overwrite.
                string target = Path.Combine(spiresource, Path.GetFileNameWithoutExtension(s));
                File.Copy(s, target, true);
            }
        }
    }
}
