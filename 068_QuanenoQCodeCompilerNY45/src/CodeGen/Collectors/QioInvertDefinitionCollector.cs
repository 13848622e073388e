/*
 * Builds, for each port driving a QIO output, a bit mask of its busy-low pins and emits a
 * {port}_QIO_INVERT definition. Two sources feed the same dictionary by OR: Io-type paths of the
 * output states, and the QioPinOutput entries of every StepPortOutput that StepWalker finds in the
 * program model. A port counts once either source sees it, so ports with only non-inverted pins
 * still get 0.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class QioInvertDefinitionCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        List<INyasmDefinition> defs = new List<INyasmDefinition>();

        public void Collect(IServiceProvider provider)
        {
            var svc_output = provider.GetService<IOutputStateService>();
            var ioinfo = provider.GetService<IOPinMappings.INY45IoInfo>();

            // Maps each port to a mask of Feet bits, while localports keeps ports in the order
            // they are first seen.
            Dictionary<MicronPort, int> pwminvert = new Dictionary<MicronPort, int>();
            List<MicronPort> localports = new List<MicronPort>();

            foreach (var state in svc_output.Items)
            {
                // Path index i is matched by position to the i-th QIO-mode entry of OutputPins.
                for(int i = 0; i < state.Paths.Count; ++i)
                {
                    if(state.Paths[i].Type == QCodeOutputStateValueType.Io)
                    {
                        // Null when there are fewer QIO output pins than paths, in which case the
                        // path is skipped.
                        var p = ioinfo.OutputPins.Where(op => op.Mode == QCode.PinMode.Qio).ElementAtOrDefault(i);
                        if (p != null)
                        {
                            if (p.OutputBusyLow)
                            {
                                int pd = 0;
                                if(pwminvert.ContainsKey(p.Port))
                                {
                                    pd = pwminvert[p.Port];
                                }
                                // OR keeps earlier bits, so busy-low pins at Feet 0 and then 2 of
                                // one port leave 1 | 4 = 5.
                                pwminvert[p.Port] = pd | (1 << p.Feet);
                            }
                            // Recorded even when the pin is not busy-low, which later yields a 0
                            // definition.
                            if(localports.Contains(p.Port) == false)
                            {
                                localports.Add(p.Port);
                            }
                        }
                    }
                }
            }

            var pm = provider.GetService<QCodeProgramOld>();
            var stepCollector = new StepWalker();
            // Accept drives the walk, and VisitStep gathers the port-output steps.
            pm.Accept(stepCollector);

            foreach (var step in stepCollector.Steps)
            {
                var port = step.Port.Value;
                foreach (var output in step.OutputList.OfType<QioPinOutput>())
                {
                    var outpin = output.Pin;
                    // The pin is looked up by mode, port and Feet, and outputs with no matching
                    // QIO pin are skipped.
                    var pininfo = ioinfo.Pins.FirstOrDefault(p => p.Mode == QCode.PinMode.Qio && p.Port == outpin.Port && p.Feet == outpin.Feet);
                    if (pininfo != null)
                    {
                        if (pininfo.OutputBusyLow)
                        {
                            int pd = 0;
                            if (pwminvert.ContainsKey(port))
                            {
                                pd = pwminvert[port];
                            }
                            // The bit is stored under the step's port, while its position comes
                            // from the pin's Feet.
                            pwminvert[port] = pd | (1 << pininfo.Feet);
                        }
                        if (localports.Contains(port) == false)
                        {
                            localports.Add(port);
                        }
                    }
                }
            }


            // One definition per recorded port, in first-seen order.
            foreach (var p in localports)
            {
                if (pwminvert.ContainsKey(p))
                {
                    defs.Add(new NyasmDefinition
                    {
                        Name = string.Format("{0}_QIO_INVERT", p),
                        Value = pwminvert[p].AsExpression(),
                    });
                }
                else
                {
                    defs.Add(new NyasmDefinition
                    {
                        Name = string.Format("{0}_QIO_INVERT", p),
                        Value = 0.AsExpression(),
                    });
                }
            }
        }

        public IEnumerable<INyasmDefinition> Definitions
        {
            get
            {
                return defs;
            }
        }


        /// <summary>
        /// Model walker that keeps only StepPortOutput steps, in visit order.
        /// </summary>
        class StepWalker:QCodeModelWalker
        {
            List<StepPortOutput> steps = new List<StepPortOutput>();
            public IEnumerable<StepPortOutput> Steps
            {
                get
                {
                    return steps;
                }
            }

            public override void VisitStep(IQCodeStep step)
            {
                if(step is StepPortOutput)
                {
                    steps.Add(step as StepPortOutput);
                }
            }
        }
    }
}
