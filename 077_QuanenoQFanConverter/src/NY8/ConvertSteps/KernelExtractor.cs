/*
 * Unpacks the kernel project for the model's IC body into the working directory and writes that
 * body into the project file. A static table maps each supported body to an embedded zip resource
 * and to the name of its project file. Execute finds the matching entry, extracts the whole
 * archive, and then rewrites the ChipId element of that project file.
 */
using Ionic.Zip;
using Quaneno.Core;
using Quaneno.QFan.Converter.Properties;
using Quaneno.QFan.Converter.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QFan.Converter.NY8.ConvertSteps
{
    class KernelExtractor : IConvertStep
    {
        class KernelInfo
        {
            public string IcBody;
            public string ResourceName;
            public string NaprjFileName;
        }

        /// <summary>
        /// Entries are found by an exact, case-sensitive match of IcBody against the model's body;
        /// an unknown body fails the step with the build-fail message.
        /// </summary>
        static List<KernelInfo> kernels = new List<KernelInfo>();

        static KernelExtractor()
        {
            kernels.Add(new KernelInfo { IcBody = "NY8A053E", ResourceName = "NY8A053E", NaprjFileName = "Test_Fan.naprj" });
            kernels.Add(new KernelInfo { IcBody = "NY8A054E", ResourceName = "NY8A054E", NaprjFileName = "Q-fan.naprj" });
        }

        public int ProgressFactor
        {
            get { return 10; }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            var config = ServiceProviderHelper.GetService<IConvertConfig>(provider);
            var model = config.Model;

            var fileService = ServiceProviderHelper.GetService<IFileService>(provider);
            var workingFolder = fileService.WorkingDirectory;

            progress.ProgressChange(0);
            var kernel = kernels.FirstOrDefault(k => k.IcBody == model.IcBody);
            if (kernel == null)
            {
                result.Message = Messages.Get(MessageId.CONVERT_BUILD_FAIL);
                result.Ok = false;
                return false;
            }

            // The resource is read as a byte array and opened as a zip from memory. ExtractAll
            // writes every entry under the working folder.
            using (var zip = ZipFile.Read(new MemoryStream((byte[])Properties.Resources.ResourceManager.GetObject(kernel.ResourceName))))
            {
                zip.ExtractAll(workingFolder);
            }

            //replace icbody
            var naprjFileName = Path.Combine(fileService.WorkingDirectory,kernel.NaprjFileName);
            replaceIcBody(naprjFileName, config.Model.IcBody);

            progress.ProgressChange(100);
            return true;
        }

        void replaceIcBody(string naprjFileName, string body)
        {
            // The pattern needs at least one character between the tags. Each line that contains
            // it has the value replaced with the body in upper case, and all other lines are
            // written back unchanged.
            Regex regex = new Regex(@"<ChipId>[^\<]+</ChipId>");

            var naprj = File.ReadAllLines(naprjFileName);
            File.WriteAllLines(naprjFileName, naprj.Select(l => regex.IsMatch(l) ? regex.Replace(l, "<ChipId>" + body.ToUpper() + "</ChipId>") : l ).ToArray());
        }
    }
}
