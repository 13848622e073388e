/*
 * Completion entry holding its text and localized descriptions, keyed by culture name with
 * underscores in place of hyphens so that "en-US" and "en_US" refer to the same entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Quaneno.QCode.Compiler.IntelliSense
{
    public class AutoCompleteItem
    {
        public string Text { get; set; }


        public void SetDescription(string lang, string desc)
        {
            l10nDescriptions[lang.Replace("-", "_")] = desc;
        }

        /// <summary>
        /// Falls back in this order: the requested culture, the current culture, en_US, the first
        /// description the dictionary yields, then an empty string. For example, with only a de_DE
        /// description, a request for fr-FR while the current culture is en-GB returns the de_DE
        /// text.
        /// </summary>
        public string GetDescription(CultureInfo culture)
        {
            var name = culture.Name.Replace("-", "_");
            if (l10nDescriptions.ContainsKey(name))
                return l10nDescriptions[name];

            name = CultureInfo.CurrentCulture.Name.Replace("-", "_");
            if (l10nDescriptions.ContainsKey(name))
                return l10nDescriptions[name];

            if (l10nDescriptions.ContainsKey("en_US"))
                return l10nDescriptions["en_US"];

            if (l10nDescriptions.Any())
                return l10nDescriptions.First().Value;

            return string.Empty;
        }

        public IEnumerable<string> GetDescriptionLangs()
        {
            // Turns stored keys back into hyphen form, so en_US is returned as en-US.
            return l10nDescriptions.Keys.Select(lang => lang.Replace("_", "-"));
        }

        private Dictionary<string, string> l10nDescriptions = new Dictionary<string, string>();
    }
}
