/*
 * Models a step that switches to a named output state. validate checks that the output-state
 * service knows the name and rejects use inside an interrupt, and calcRefCount registers one use
 * of the state. codegen expands the state's pin outputs into one M_QCI_SetPxOut command per port,
 * preceded by a comment naming the state and wrapped in a begin/end group pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Model.States;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal class StepChangeOutputState : Step
    {
        public StepChangeOutputState()
        {
            this.Type = StepType.OUTPUT_STATE;
        }

        private string stateName = "";
        public string StateName
        {
            get { return stateName; }
            set { stateName = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IOutputStateService outputStateService = provider.GetService<IOutputStateService>();
            INY7IoInfo ioInfo = provider.GetService<INY7IoInfo>();
            IVdxService vdxService = provider.GetService<IVdxService>();
            IErrorCollect errors = provider.GetService<IErrorCollect>();
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOutputStateService outputStateService = provider.GetService<IOutputStateService>();
            // A missing state ends validation at once, so the interrupt error is never added on
            // top of it.
            if (!outputStateService.Contains(stateName))
            {
                ec.Add(this.Location, QCodeErrorId.CHANGEOUTPUTST_SOPERATOR_STATE_NOT_DEFINE, new object[] { stateName });
                return;
            }

            if (this.InInterrupt)
            {
                ec.Add(this.Location, QCodeErrorId.NOTUSE_IN_INTERRUPT, new object[] { "output state" });
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);

            IOutputStateService os = provider.GetService<IOutputStateService>();
            os.AddRefCount(stateName);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IOutputStateService outputStateService = provider.GetService<IOutputStateService>();
            INY7IoInfo ioInfo = provider.GetService<INY7IoInfo>();

            // get the desired state

            QCodeOutputState qcodeOutputState = outputStateService.GetOutputState(stateName) as QCodeOutputState;

            // Maps each port to four code slots indexed by the pin's Feet, so Feet must lie in
            // 0..3. Slots for pins the state does not list stay 0.
            Dictionary<MicronPort, int[]> portOut = new Dictionary<MicronPort, int[]>();

            foreach (IPinOutput po in qcodeOutputState.OutputList)
            {
                MicronPort p = po.Pin.Port;
                int f = po.Pin.Feet;

                if (!portOut.ContainsKey(p))
                {
                    portOut[p] = new int[4];
                }

                // Example: a state with a single output on some port at feet 2 with code 1 gives
                // that port {0, 0, 1, 0}. A later entry for the same pin overwrites the earlier
                // code.
                portOut[p][f] = po.Code;
            }

            // create code
            INyasmCodeCollection code =
                new NyasmCodeCollection()
                .AddCode(new NyasmComment("Output State: " + qcodeOutputState.Name))
                .AddCode(NyasmBeginGroupCode.Instance);

            // Each port yields one command. Its first argument is the port name from ToString,
            // followed by the four slot codes in feet order 0 to 3.
            foreach (var n in portOut)
            {
                code.AddCode(new NyasmCommand("M_QCI_SetPxOut",
                    new NyasmIdentifierExpression(n.Key.ToString()),
                    new NyasmNumberExpression(n.Value[0],16,4),
                    new NyasmNumberExpression(n.Value[1],16,4),
                    new NyasmNumberExpression(n.Value[2],16,4),
                    new NyasmNumberExpression(n.Value[3],16,4)));
            }

            code.AddCode(NyasmEndGroupCode.Instance);
            return code;
        }
    }
}
