/*
 * Fixes the order of the NX1 conversion steps and exposes them as an enumerable. Each enumeration
 * walks the same step instances in the same order.
 */
using System;
using System.Collections.Generic;
using Quaneno.QFan.Converter.ConvertSteps;
using Quaneno.QFan.Converter.NX1.ConvertSteps;
using Quaneno.QFan.Converter.Properties;
using Ionic.Zip;
using Quaneno.Core;
using Quaneno.QFan.Converter.Services;
using Quaneno.QFan.Converter.NX1.ConvertSteps.Converters;
using Quaneno.Library;
using Quaneno.QFan.Converter.NX1.ConvertSteps.ValidateRules;
using Quaneno.Library.Core;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    class NX1StepCollection : IEnumerable<IConvertStep>
    {
        /// <summary>
        /// Filled once in the constructor and never changed afterwards, so later edits cannot
        /// invalidate an enumeration.
        /// </summary>
        List<IConvertStep> steps = new List<IConvertStep>();
        /// <summary>
        /// Constructor.
        /// </summary>
        public NX1StepCollection()
        {
            // Order matters. Ids and the default LVR are set on the model before data generation.
            // HeaderDataGenerator registers the header before InvokeSpiEncoder reads it.
            // KernelExtractor lays out the tree before InvokeDALSAFEN builds it. CopyResultFiles
            // removes the working directory only after the build.
            steps.Add(new ToolsChecker());
            steps.Add(new ModelValidator());
            steps.Add(new ModelInfoCollector());
            steps.Add(new CollectDefaultLvr());
            steps.Add(new CleanOldFiles());
            steps.Add(new HeaderDataGenerator());
            steps.Add(new PictureDataGenerator());
            steps.Add(new CircleSteppingPatternGenerator());
            steps.Add(new SentenceDataGenerator());
            steps.Add(new InvokeSpiEncoder());
            steps.Add(new KernelExtractor());
            steps.Add(new CodeGenerator());
            // Added for every conversion; the step itself does not check EngineerMode.
            steps.Add(new EngineerModeFixup());
            steps.Add(new InvokeDALSAFEN());
            steps.Add(new CopyResultFiles());
            steps.Add(new BinFileInfoCollector());
            steps.Add(new ChecklistGenerator());
        }
        #region IEnumerable<IConvertStep> members

        public IEnumerator<IConvertStep> GetEnumerator()
        {
            return steps.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return steps.GetEnumerator();
        }

        #endregion
    }
}
