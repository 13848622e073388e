using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Factory
{
    /// <summary>
    /// Base of the NY4 conversions: the pins are NY4Pin, and the values are copied with the
    /// QSpeechProjectFactory rules.
    /// </summary>
    internal abstract class AbstractNY4ProjectUtility : AbstractProjectUtility<NY4Pin>
    {
        protected static void SetValue<T>(BaseOption<T> originOption, ListRuleOption<T> destOption)
        {
            QSpeechProjectFactory.SetValue(originOption, destOption);
        }

        protected static void SetValue<T>(BaseOption<T> originOption, BaseOption<T> destOption)
        {
            QSpeechProjectFactory.SetValue(originOption, destOption);
        }
    }
}
