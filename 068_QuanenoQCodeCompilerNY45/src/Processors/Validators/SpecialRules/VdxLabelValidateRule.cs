/*
 * Runs when any action file has the Vdx play-mode flag. It then checks each VDX pin from the VDX
 * service. When the signals on a pin have more than one distinct name, it reports
 * VdxAssignedToDifferSignals at every signal's location on that pin. The pin number is the message
 * argument.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.SpecialRules
{
    internal class VdxLabelValidateRule : INy45Validator
    {
        public void Validate(IErrorCollect ec, Quaneno.QCode.Compiler.NY45.Model.QCodeProgramOld prog)
        {
            if(!prog.ActionFiles.Any(o=>o.Value.UserPlayMode.HasFlag( Quaneno.QCode.Compiler.Model.QCodeActionFile.ActionPlayMode.Vdx)))
            {
                return;
            }
            if(prog.ActionFiles.Any(o=>o.Value.UserPlayMode.HasFlag( Quaneno.QCode.Compiler.Model.QCodeActionFile.ActionPlayMode.Vdx)))
            {
                Quaneno.QCode.Compiler.NY45.Services.IVdxService vdxSrv = prog.Context.ServiceProvider.GetService<Quaneno.QCode.Compiler.NY45.Services.IVdxService>();
                foreach (var pno in vdxSrv.VdxPins)
                {
                    var signals = vdxSrv.SignalsOnPin(pno);
                    // Names are compared lower-cased and trimmed. So " Led" and "led" count as one
                    // name and give no error. "led" and "led2" give a count of 2, and every signal
                    // on the pin is reported.
                    if(signals.Select(o=>o.Item1.ToLower().Trim()).Distinct().Count() > 1)
                    {
                        foreach (var sig in signals)
                        {
                            ec.Add(sig.Item2, QCodeError.VdxAssignedToDifferSignals, pno);
                        }
                    }
                }
            }
        }
    }
}
