using System;
using System.Collections;
using System.Collections.Generic;
using Quaneno.QFan.Converter.ConvertSteps;
using Quaneno.QFan.Converter.NY8.ConvertSteps;

namespace Quaneno.QFan.Converter.NY8
{
    class NY8StepCollection : IEnumerable<IConvertStep>
    {
        private List<IConvertStep> steps = new List<IConvertStep>();

        public NY8StepCollection()
        {
            // Order matters: the kernel template is unpacked before the resource and header files
            // are written beside it, the assembler reads them, and the result files are copied
            // and checked after the ROM report is read.
            steps.Add(new NyasmChecker());
            steps.Add(new ModelValidator());
            steps.Add(new ModelInfoCollector());
            steps.Add(new CleanOldFiles());
            steps.Add(new KernelExtractor());
            steps.Add(new ResourceGenerator());
            steps.Add(new HeaderGenerator());
            steps.Add(new InvokeNYASM());
            steps.Add(new ReadBinFileInfo());
            steps.Add(new IxbeZo.ConvertSteps.CopyResultFiles());
            steps.Add(new IxbeZo.ConvertSteps.ChecklistGenerator());
        }

        public IEnumerator<IConvertStep> GetEnumerator()
        {
            return steps.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return steps.GetEnumerator();
        }
    }
}
