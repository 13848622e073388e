/*
 * Defines the fixed, ordered list of steps that IxbeZoConverter runs for one conversion. Order
 * matters: CbFileGenerator must come before InvokeNYASM, which reads the .cb file. CopyResultFiles
 * must come before ChecklistGenerator, which reads the copied target bin. Both enumerators walk
 * the same private list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Quaneno.QFan.Converter.ConvertSteps;
using Quaneno.QFan.Converter.IxbeZo.ConvertSteps;

namespace Quaneno.QFan.Converter.IxbeZo
{
    class IxbeZoStepCollection : IEnumerable<IConvertStep>
    {
        private List<IConvertStep> steps = new List<IConvertStep>();

        public IxbeZoStepCollection()
        {
            steps.Add(new NyasmChecker());
            steps.Add(new ModelValidator());
            steps.Add(new ModelInfoCollector());
            steps.Add(new CleanOldFiles());
            steps.Add(new KernelExtractor());
            steps.Add(new ResourceGenerator());
            steps.Add(new HeaderGenerator());
            steps.Add(new IrReceiveGenerator());
            steps.Add(new CbFileGenerator());
            steps.Add(new InvokeNYASM());
            steps.Add(new ReadBinFileInfo());
            steps.Add(new CopyResultFiles());
            steps.Add(new ChecklistGenerator());
        }

        #region IEnumerable<IConvertStep> 成员

        public IEnumerator<IConvertStep> GetEnumerator()
        {
            return steps.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        IEnumerator IEnumerable.GetEnumerator()
        {
            return steps.GetEnumerator();
        }

        #endregion
    }
}
