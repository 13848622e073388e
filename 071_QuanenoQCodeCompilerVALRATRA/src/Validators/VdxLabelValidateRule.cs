/*
 * Flags VDX pins that carry signals under more than one label, and checks this only when some
 * action file plays VDX.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    class VdxLabelValidateRule : INy7Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            if(!prog.ActionFiles.Any(o=>o.Value.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.PlayVdx)))
            {
                return;
            }

            if(prog.ActionFiles.Any(o=>o.Value.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.PlayVdx)))
            {
                var service = prog.Context.ServiceProvider.GetService<IVdxService>();
                foreach(var pin in service.VdxPins)
                {
                    var info=service.SignalsOnPin(pin);
                    // Labels are lower-cased and trimmed before counting, so "Ready" and " ready "
                    // are one label, while "Ready" and "Busy" are two. In that case every signal
                    // on the pin gets E0137 at its own location.
                    if(info.Select(o=>o.Item1.ToLower().Trim()).Distinct().Count()>1)
                    {
                        foreach(var  tuple in info)
                        {
                            ec.Add(tuple.Item2, QCodeErrorId.E0137, pin);
                        }
                    }
                }
            }
        }
    }
}
