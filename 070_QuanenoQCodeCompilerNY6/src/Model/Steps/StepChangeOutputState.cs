/*
 * Builds the command for switching to a named output state, which sets pin outputs on one or more
 * ports. collectInformation pairs each virtual-input path of the state with a direct-output pin
 * and registers that link with the VDX service. validate checks that the state exists and that the
 * step is not in an interrupt. calcRefCount counts a use of the state. codegen groups the state's
 * pin outputs by port and emits one M_QCI_SetPxOut per port inside a group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model.States;


namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepChangeOutputState : Step
    {
        private string stateName = "";
        public StepChangeOutputState ()
        {
            this.Type = StepType.OUTPUT_STATE;
        }

        /// <summary>
        /// Name of output state
        /// </summary>
        public string StateName {
            get {
                return stateName;
            }
            set {
                stateName = value;
            }
        }

        public override void collectInformation (IServiceProvider provider)
        {
            var pinService = provider.GetService<IIoPinService>();
            var outputStateService = provider.GetService<IOutputStateService>();
            var vdxService = provider.GetService<IVdxService>();
            // An unknown state is skipped here and reported later by validate.
            if (outputStateService.Exists (stateName)) {
                var outputState = outputStateService.Get (stateName);
                // Path index i pairs with the i-th direct-output pin in pin-list order. For
                // example, with three direct-output pins, paths 0 to 2 can be linked and path 3 is
                // ignored.
                for(var i = 0;i<outputState.Paths.Count;++i){
                    // Only VIRTUALIN paths are registered. High, low and the other kinds are
                    // ignored in this pass.
                    if(i < pinService.AsIoInfo().Pins.Where(o=>o.IsDirectOutput()).Count()&& outputState.Paths[i].Type == QCodeOutputStateValueType.VIRTUALIN){
                        var pin = pinService.AsIoInfo().Pins.Where(o=>o.IsDirectOutput()).ElementAtOrDefault(i);
                        // The null check covers ElementAtOrDefault running past the filtered pins.
                        if(pin!=null)
                        vdxService.SetPinSignal(pin.Name,outputState.Paths[i].NAME,outputState.Paths[i].Location);
                    }
                }
            }
        }

        public override void validate (IErrorCollect ec, IServiceProvider provider)
        {
            var outputStateService = provider.GetService<IOutputStateService>();
            var pinService = provider.GetService<IIoPinService>();
            var vdxService = provider.GetService<IVdxService>();
            if (!outputStateService.Exists (stateName)) {
                ec.Add (Location, QCodeErrorId.ER_NO_OUTPUTSTATE, stateName);
                // The early return stops the interrupt check, so an unknown state gives just one
                // error.
                return;
            }else if(InInterrupt){
                ec.Add (Location, QCodeErrorId.ER_INVALID_ACTION_IN_INTERRUPT,"output state");
            }
        }

        public override void calcRefCount (System.IServiceProvider provider)
        {
            base.calcRefCount (provider);
            var isSrv = provider.GetService<IOutputStateService>();
            var state = isSrv.Get (stateName);
            (state as IReferenceable).AddRefCount ();
        }

        public override INyasmCode codegen (IServiceProvider provider)
        {
            var osSrv = provider.GetService<IOutputStateService>();

            var state = osSrv.Get (stateName) as QCodeOutputState;

            // Each port gets four codes indexed by foot. Feet with no output keep 0. For example,
            // outputs at feet 1 and 3 with codes 5 and 7 give {0,5,0,7}.
            var regDict = new Dictionary<Quaneno.Core.MicronPort, int[]>();
            foreach(var o in state.OutputList){
                var port = o.Pin.Port;
                var code = o.Code;
                if(!regDict.ContainsKey(port)){
                    regDict[port] = new int[]{0,0,0,0};
                }
                // A foot outside 0 to 3 throws IndexOutOfRangeException. A second output on the
                // same port and foot overwrites the first.
                regDict[port][o.Pin.Feet] = code;
            }
            var codes = new NyasmCodeCollection ();
            codes.AddCode (new NyasmComment ("Output State: " + state.Name));
            // The begin and end markers wrap the per-port commands so they are emitted as one
            // group.
            codes.AddCode (NyasmBeginGroupCode.Instance);
            foreach(var o in regDict){
                // One command per port: the port, then the codes for feet 0 to 3 in order.
                codes.AddCode (new NyasmCommand ("M_QCI_SetPxOut", CodegenHelper.AsExpression (o.Key), CodegenHelper.AsExpression (o.Value [0]), CodegenHelper.AsExpression (o.Value [1]), CodegenHelper.AsExpression (o.Value [2]), CodegenHelper.AsExpression (o.Value [3])));
            }
            codes.AddCode (NyasmEndGroupCode.Instance);
            return codes;
        }

    }
}
