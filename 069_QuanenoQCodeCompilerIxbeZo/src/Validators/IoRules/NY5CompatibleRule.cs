/*
 * Rejects the AtHelf pin input mode unless the NY5 compatible option is on, adding one error for
 * each such pin setting.
 */
using System;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators.IoRules
{
    internal class NY5CompatibleRule : IIoValidatorRule
    {
        
        public void Apply(IxbeZoIoSetting io, IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            // Item1 identifies the pin and Item2 holds its settings.
            foreach (var setting in io.Settings)
            {
                if (setting.Item2.InputMode == Quaneno.QCode.PinInputMode.AtHelf)
                {
                    if (!option.NY5Compatible)
                    {
                        // The error points at the ATH_P word in that pin's statement and passes
                        // COMPATIBLE and NY5 as the message arguments.
                        Quaneno.Core.ITextLocation loc = IoValidateRuleHelper.FindReservedIdLocationOfPinStatement(io, setting.Item1, Quaneno.QCode.Syntax.ReservedWordId.ATH_P); 
                        ec.Add(loc, QCodeErrorId.OPTION_ONLY_SUPPORTVAL, Quaneno.QCode.Syntax.ReservedWordId.COMPATIBLE.QcText(), Quaneno.QCode.Syntax.ReservedWordId.NY5.QcText());
                    }
                }
            }
        }
    }
}
