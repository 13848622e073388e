/*
 * Rejects a High SPI PB VDD setting with an error unless the body is M24CXX or the
 * Ep24cxxBelowT100 option is enabled. An unset option, or any value other than High, passes.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Model;
using System;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    class PbVddValidateRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.SpiPbVdd)) return;

            // Both exemptions return before the setting's value is read, so these cases may use
            // High without error.
            if (option.Body.Id == MaskRomId.M24CXX) return;
            if (OptionSwitch.Enable.Equals(option.GetValue(OptionId.Ep24cxxBelowT100))) return;

            if (SpiPbVdd.High.Equals(option.GetValue(OptionId.SpiPbVdd)))
            { //27cxxx 只能給 Normal
                ec.Add(option.GetOptionLocation(OptionId.SpiPbVdd), QCodeErrorId.M6051_PbVddValueMustBeNomal);
            }
        }
    }
}
