/*
 * When any action file has the BTN_HOLD play mode flag, each VDX pin's signals must all name the
 * same voice file. If a pin's signals name more than one file, an error is reported at every
 * signal on that pin. Names are compared after lowercasing and trimming.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    internal class VdxLabelValidateRule : IIxbeZoValidator
    {
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var service_actions = provider.GetService<Services.IActionFileService>();
            // Without a BTN_HOLD action file, no VDX pin is checked.
            if (!service_actions.ActionFiles.Any(o=>o.Item2.UserPlayMode.HasFlag(Quaneno.QCode.Compiler.Model.QCodeActionFile.ActionPlayMode.BTN_HOLD)))
                return;

            if (service_actions.ActionFiles.Any(o=>o.Item2.UserPlayMode.HasFlag(Quaneno.QCode.Compiler.Model.QCodeActionFile.ActionPlayMode.BTN_HOLD)))
            {
                var service = provider.GetService<IVdxService>();
                //check all vdx pins
                foreach(var pin in service.VdxPins)
                {
                    var signals = service.SignalsOnPin(pin);
                    // For example, "A.wav" and " a.wav " count as one name and give no error,
                    // while "a" and "b" count as two and mark every signal on the pin.
                    if (signals.Select(o => o.Item1.ToLower().Trim()).Distinct().Count() > 1)
                    {
                        foreach(var signal in signals)
                        {
                            ec.Add(signal.Item2, QCodeErrorId.MM_VDX_VOICE_FILE_MUST_BE_UNIQUE, pin);
                        }
                    }
                }
            }
        }
    }
}
