/*
 * Filters a fixed list of option ids down to the ones the source sets. When the body's chip family
 * is IxbeZoVirtual, it adds a HARDWARE_NOT_SUPPORTED error for each of them, naming the option by
 * its QCode text. For any other family it adds nothing.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Validators.OptionRules
{
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.IxbeZo.Model;
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// NY4plus (IxbeZoVirtual) chips lack the hardware options listed below; each one set is reported as not
    /// supported.
    /// </summary>
    internal class NY4plusNotSupportedValidateRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            // The family test comes first, so on other chips the list is never scanned; Body is
            // dereferenced directly, so this rule expects a body to be selected.
            if (option.Body.Family != ChipFamily.IxbeZoVirtual) { return; }

            foreach (var id in excludeList.Where(id => option.IsOptionSet(id)))
            {
                ec.Add(option.GetOptionLocation(id), QCodeErrorId.HARDWARE_NOT_SUPPORTED, id.QcText());
            }
        }

        /// <summary>
        /// Twelve option ids, shared by all instances; errors come out in this order, because Where
        /// keeps the order of the sequence.
        /// </summary>
        private static IEnumerable<OptionId> excludeList = new OptionId[] { OptionId.SetVoiceOut,
                                                                            OptionId.HardwareBoost,
                                                                            OptionId.HardwareDualMode,
                                                                            OptionId.HardwareBeep,
                                                                            OptionId.HardwareMute1,
                                                                            OptionId.HardwareMute2,
                                                                            OptionId.HardwareMute3,
                                                                            OptionId.HardwareMidi,
                                                                            OptionId.HardwareMidChannel,
                                                                            OptionId.HardwareMidData,
                                                                            OptionId.HardwarePwm1,
                                                                            OptionId.HardwarePwm2 };
    }
}
