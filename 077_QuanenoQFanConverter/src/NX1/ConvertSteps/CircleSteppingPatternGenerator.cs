/*
 * Converts every CircleSteppingAction in the model's action table into a binary pattern file in
 * the SPI target directory. Each file is registered with the resource service against its action.
 * The pin mapping is passed through an as-cast to LedStringPinMapping, so a mapping of another
 * type reaches the converter as null.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Core;
using Quaneno.QFan.Converter.NX1.ConvertSteps.Converters;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    class CircleSteppingPatternGenerator : IConvertStep
    {
        public int ProgressFactor { get { return 2; } }

        public bool Execute(System.IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            var config = ServiceProviderHelper.GetService<IConvertConfig>(provider);
            var fileService = ServiceProviderHelper.GetService<IFileService>(provider);
            var resourceService = ServiceProviderHelper.GetService<IResourceService>(provider);
            // SelectMany flattens the table's sentences into one sequence of actions. The query is
            // lazy, so it is evaluated once by Count and again by the loop.
            var actions = config.Model.ActionTable.SelectMany(sentence => sentence).OfType<CircleSteppingAction>();

            progress.ProgressChange(0, "Generating Circle Stepping patterns");
            IncrementProgressHandler inc = new IncrementProgressHandler(progress, actions.Count());
            foreach (var action in actions)
            {
                // File names come from the action Id with no extension; for example, Id 3 gives
                // "Circle Stepping Pattern 3".
                string fileName = Path.Combine(fileService.TargetSpiDirectory, string.Format("Circle Stepping Pattern {0}", action.Id));
                // The incrementing handler is sized by the action count, and convertSingle reports
                // 100 to it once per action.
                convertSingle(action, fileName, config.Model.PinMapping as LedStringPinMapping, inc);
                resourceService.SetResult(action, fileName);
            }
            progress.ProgressChange(100);
            return true;
        }

        private void convertSingle(CircleSteppingAction action, string fileName, LedStringPinMapping mapping, IProgressHandler progress)
        {
            Nx1CircleSteppingPatternConverter converter = new Nx1CircleSteppingPatternConverter();
            byte[] data = converter.Convert(action.SteppingMasks, mapping);
            File.WriteAllBytes(fileName, data);
            progress.ProgressChange(100);
        }
    }
}
