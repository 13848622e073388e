/*
 * Turns a bound AudioFilterSection and Option_AudioFilterSentence into a small dictionary of
 * sentence numbers, each keyed by its decimal text, that the section may be set to. The current
 * number is always included, and the numbers just before and after are added when their rules
 * allow. Any other input shape, or an exception, returns the one empty dictionary created in the
 * constructor.
 */
using System;
using System.Globalization;
using Quaneno.Util;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// AudioFilterSentencesEditToListConverter
    /// </summary>
    internal class AudioFilterSentencesEditToListConverter : IMultiValueConverters
    {
        /// <summary>
        /// constructor
        /// </summary>
        public AudioFilterSentencesEditToListConverter() : base(2, new ObservableDictionary<string, int>())
        {
        }

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values) || values[0].GetType() != typeof(AudioFilterSection) || values[1].GetType() != typeof(Option_AudioFilterSentence)) return DefaultValue;

            var result = new ObservableDictionary<string, int>();

            try
            {
                var audioFilterSection = (AudioFilterSection)values[0];

                var viewModel = (Option_AudioFilterSentence)values[1];

                // The previous number is offered only if it is not negative and, for an end step,
                // only when the section sits at SentenceCount - 1. Example: SentenceNO 3,
                // IsEndStep, SentenceCount 4 offers 2; with SentenceCount 6 it does not.
                var isUp = audioFilterSection.SentenceNO - 1 >= 0 && (!audioFilterSection.IsEndStep || audioFilterSection.SentenceNO == viewModel.SentenceCount - 1);

                // The next number is offered only if it stays below MaxSentenceCount and
                // SentenceIndex is not 0.
                var isDown = audioFilterSection.SentenceNO + 1 < viewModel.MaxSentenceCount && audioFilterSection.SentenceIndex != 0;

                // The keys of the up to three entries are different numbers, so Add never meets a
                // duplicate key here.
                if (isUp) result.Add($"{audioFilterSection.SentenceNO - 1}", audioFilterSection.SentenceNO - 1);

                result.Add($"{audioFilterSection.SentenceNO}", audioFilterSection.SentenceNO);

                if (isDown) result.Add($"{audioFilterSection.SentenceNO + 1}", audioFilterSection.SentenceNO + 1);

                return result;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
