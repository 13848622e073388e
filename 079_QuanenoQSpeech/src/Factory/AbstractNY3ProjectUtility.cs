using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Factory
{
    /// <summary>
    /// Base of the NY3 conversions: the pins are NY3Pin, and the values are copied with the
    /// QSpeechProjectFactory rules.
    /// </summary>
    internal abstract class AbstractNY3ProjectUtility : AbstractProjectUtility<NY3Pin>
    {
        protected static void SetValue<T>(BaseOption<T> originOption, ListRuleOption<T> destOption)
        {
            QSpeechProjectFactory.SetValue(originOption, destOption);
        }

        protected static void SetValue<T>(BaseOption<T> originOption, BaseOption<T> destOption)
        {
            QSpeechProjectFactory.SetValue(originOption, destOption);
        }

        /// <summary>
        /// A trigger pin is a pin of the destination project whose input offers a trigger
        /// function; the chip's rules turn that option off on the other pins (outputs, one-wire,
        /// motor sensor ...).
        /// </summary>
        protected bool IsTriggerPin(PinType key)
        {
            return DestinationProject != null && DestinationProject.Pins.ContainsKey(key) &&
                   DestinationProject.Pins[key] is NY3Pin pin && pin.InputOption.TriggerFunction.Enabled;
        }
    }
}
