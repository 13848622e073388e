/*
 * Sets on-chip output pins to a named output state. validate reports a name that does not exist,
 * or that does not resolve to a QCodeOutputState. calcRefCount adds one reference to the state
 * each time it runs. codegen groups the state's pins by port and emits one M_QCI_SetPxOut per
 * port, each with four pin codes. The commands are wrapped in a comment and group markers. Unlike
 * the expander step, the wrapper is emitted even when the state has no pins.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model.States;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.Tools;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepChangeOutputState : Step , INY4plusStep
    {
        string stateName = "";

        public StepChangeOutputState()
        {
            this.Type = StepType.OUTPUT_STATE;
        }

        public bool SupportsNY4plus
        {
            get
            {
                return true;
            }
        }

        public string StateName { get => stateName; set => stateName = value; }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IServiceProvider provider)
        {
            var errors = provider.GetService<IErrorCollect>();

            var outputStateService = provider.GetService<IOutputStateService>();
            var ioPinService = provider.GetService<IIoPinService>();
            var vdxService = provider.GetService<IVdxService>();

            // The cast gives null when the entry is not a QCodeOutputState, and that case is
            // reported together with a missing name.
            QCodeOutputState outputState = outputStateService.Get(this.StateName) as QCodeOutputState;

            if (!outputStateService.Exists(stateName) || outputState == null)
            {
                errors.Add(this.Location, QCodeErrorId.UNDEFINED_OUTPUTSTATE_ID, stateName);
                return;
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            // The base count is kept; this override only adds the output state's own reference.
            base.calcRefCount(provider);

            var outputStateService = provider.GetService<IOutputStateService>();
            // The state is cast to IReferenceable, so anything returned here must implement it;
            // the count grows by one on each call.
            var outputState = outputStateService.Get(stateName);
            ((IReferenceable)outputState).AddRefCount();
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var outputStateService = provider.GetService<IOutputStateService>();
            var IoInfo = provider.GetService<Quaneno.QCode.Compiler.IxbeZo.IOPinMappings.IIxbeZoIoInfo>();

            // The cast result is used without a null check, so this relies on validate having
            // accepted the state.
            QCodeOutputState outputState = outputStateService.Get(this.StateName) as QCodeOutputState;

            // Group pins by port.
            Dictionary<MicronPort, int[]> groupPort = new Dictionary<MicronPort, int[]>();
            foreach (var pinNote in outputState.OutputList)
            {
                PinName pinName = pinNote.Pin;
                MicronPort pinPort = pinName.Port;
                int pinNumber = pinName.Feet;

                // A port seen for the first time gets a new array of four zeros, so pins the state
                // does not list are sent as 0.
                int[] group = null;
                if (groupPort.ContainsKey(pinPort))
                {
                    group = groupPort[pinPort];
                }
                else
                {
                    group = new int[4];
                }

                group[pinNumber] = pinNote.Code;
                // For a port already in the dictionary this stores the same array again; for a new
                // port it adds the entry.
                groupPort[pinPort] = group;
            }

            // Generate NYASM code
            var body = new NyasmCodeCollection();
            body.AddCode(new NyasmComment("Output State: " + outputState.Name));
            body.AddCode(NyasmBeginGroupCode.Instance);

            // Ports absent from OutputList get no command at all.
            foreach (var port2pin in groupPort)
            {
                // DSL mở rộng trông như sau (VPP):
                // M_QCI_SetPxOut %PortNo%, %val_of_p0%, &v_P1_data, &v_P2_data, &v_P3_data;
                body.AddCode(new NyasmCommand("M_QCI_SetPxOut",
                        port2pin.Key.AsExpression(),
                        port2pin.Value[0].AsExpression(),
                        port2pin.Value[1].AsExpression(),
                        port2pin.Value[2].AsExpression(),
                        port2pin.Value[3].AsExpression()
                    )
                );
            }

            // Closes the group opened above, even if no port command was added.
            body.AddCode(NyasmEndGroupCode.Instance);
            return body;
        }

        #region Helper

        /// <summary>
        /// Forbids this step in the listed jump and call path types.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new List<PathType>() {
                    PathType.JMP_OUTSIDE,
                    PathType.JMP_TO,
                    PathType.JMP_BACKWARD,
                    PathType.JMP_FORWARD,
                    PathType.CALL_NON_EMBED,
                    PathType.CALL_FORWARD,
                    PathType.CALL_BACKWARD,
                    PathType.CALL_TO,
                    PathType.CALL_OUTSIDE,
                };
            }
        }

        #endregion
    }
}
