/*
 * Converts each entry of the model's action table into one sentence file in the SPI target
 * directory and registers the path under the entry's index. An empty table writes nothing, and
 * progress goes straight to 100.
 */
using System;
using System.IO;
using Quaneno.Core;
using Quaneno.QFan.Converter.NX1.ConvertSteps.Converters;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    /// <summary>
    /// Writes the step records of every sentence as "Sentence n" (n from 0, the table index)
    /// into the SPI resource folder, and records the files in sentence order.
    /// </summary>
    class SentenceDataGenerator : IConvertStep
    {
        /// <summary>
        /// A fixed weight of 2, against 10 for picture data and 1 for the tool check.
        /// </summary>
        public int ProgressFactor
        {
            get { return 2; }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            var config = ServiceProviderHelper.GetService<IConvertConfig>(provider);
            var files = ServiceProviderHelper.GetService<IFileService>(provider);
            var resources = ServiceProviderHelper.GetService<IResourceService>(provider);
            ActionCollection table = config.Model.ActionTable;

            progress.ProgressChange(0, "Generating sentence data.");
            IncrementProgressHandler inc = new IncrementProgressHandler(progress, table.Count);
            Nx1SentenceTableConverter converter = new Nx1SentenceTableConverter();
            // The index is used three times: in the file name, in the converter call and as the
            // resource key. These three must stay equal.
            for (int index = 0; index < table.Count; index++)
            {
                string fileName = Path.Combine(files.TargetSpiDirectory, string.Format("Sentence {0}", index));
                // The provider is passed on so the table converter can reach the same services.
                File.WriteAllBytes(fileName, converter.Convert(table[index], index, provider));
                resources.AddSentenceResult(index, fileName);
                inc.ProgressChange(100);
            }
            progress.ProgressChange(100);
            return true;
        }
    }
}
