using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Completion.Description
{
    /// <summary>
    /// A text in several languages, keyed by culture name ("en-US" and "en_US" are the same).
    /// </summary>
    public interface IMultiLanguageDesciption
    {
        string GetTextByCulture(string culture);
    }

    public class MultiLanguageDesciption : IMultiLanguageDesciption
    {
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        static string Key(string culture) => (culture ?? string.Empty).Replace('_', '-');

        public void AddLanguage(string culture, string text)
        {
            texts[Key(culture)] = text;
        }

        /// <summary>
        /// The text of the culture, else the en-US text, else the first one, else an empty string.
        /// </summary>
        public string GetTextByCulture(string culture)
        {
            if (texts.TryGetValue(Key(culture), out string text))
                return text;
            if (texts.TryGetValue("en-US", out text))
                return text;
            return texts.Values.FirstOrDefault() ?? string.Empty;
        }
    }
}
