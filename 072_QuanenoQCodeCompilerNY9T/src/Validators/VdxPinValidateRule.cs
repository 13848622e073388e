/*
 * When any action file plays in VDX mode, checks that each VDX pin carries one signal name. If a
 * pin's signals use two or more distinct names, every signal on that pin is reported at its own
 * location.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Service;
namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    class VdxPinValidateRule : INY9TValidator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            if(!prog.ActionFileList.Any(o=>o.Value.UserPlayMode.HasFlag(Model.Files.NY9TQCodeActionFile.ActionPlayMode.Vdx)))
            {
                return;
            }
            var vdx = prog.Context.ServiceProvider.GetService<IVdxService>();
            foreach (var pin in vdx.VdxPins)
            {
                var signals = vdx.SignalsOnPin(pin);
                // Names are lowercased and trimmed before counting, so "Led" and " led " count as
                // one name.
                if (signals.Select(o => o.Item1.ToLower().Trim()).Distinct().Count() > 1)
                {
                    foreach (var item in signals)
                    {
                        ec.Add(item.Item2, QCodeErrorId.VdxPinReused, pin);
                    }
                }
            }
        }
    }
}
