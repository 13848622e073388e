/*
 * When the irmode option's value equals OptionSwitch.b10, fills in IrCarry t25 and IrFreq f150 for
 * whichever of ir_carry and ir_freq was not set explicitly; with any other irmode value nothing
 * changes.
 */
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    //! @info 赤外線モードが設定されている場合は，
    //!       赤外線モードの初期値をより適切な値に変更する．
    internal class QfidIrAdjustmentRule : ISpecialAdjustmentRule
    {
        public void Apply(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();

            if (!Quaneno.Core.OptionSwitch.b10.Equals(
                optionService.GetValue(OptionId.irmode)))
            {
                return;
            }

            // Each default is checked on its own, so a user value for one option does not stop the
            // other from being filled.
            if (!optionService.IsOptionSet(OptionId.ir_carry))
            {
                optionService.IrCarry = Quaneno.Core.IrCarry.t25;
            }

            if (!optionService.IsOptionSet(OptionId.ir_freq))
            {
                optionService.IrFreq = Quaneno.Core.IrFreq.f150;
            }
        }
    }
}
