/*
 * Switches the UI language by loading the culture's XAML resource dictionary and passing each
 * string value through ResourceHelper's Replace. Only the rewritten copies stay merged into the
 * application resources. It then stores the choice in the registry and changes the culture.
 */
using System;
using System.Linq;
using System.Windows;
using Quaneno.QWriter.Core;

namespace Q_Writer {
    internal static class LanguageService {

        internal static void SetLanguage(string language) {
            ResourceDictionary rd = null;
            try {
                rd = Application.LoadComponent ( new Uri ( LanguageMessage.GetLanguageSourceString ( language ), UriKind.Relative ) ) as ResourceDictionary;
            } catch ( Exception ex ) {
                string s = ex.Message;
            }
            // If loading fails or the result is not a ResourceDictionary, nothing changes and the
            // current language stays.
            if ( rd == null ) {
                return;
            }

            // The raw dictionary is merged first so that the lookups below through
            // Application.Current.Resources can find its keys.
            ClearLanguageResource ();
            Application.Current.Resources.MergedDictionaries.Add ( rd );

            var rdDynamic = new ResourceDictionary ();
            foreach ( var item in rd.Keys ) {
                // Non-string entries are skipped, so they are not carried into the dictionary that
                // stays merged.
                if ( Application.Current.Resources[ item ] is string ) {
                    var value = Application.Current.Resources[ item ].ToString ();
                    var newValue = ResourceHelp.ResourceHelper ().Replace ( value );

                    rdDynamic.Add ( item, newValue );
                }
            }
            // Removes the raw dictionary again, leaving only the rewritten copies, which have no
            // Source.
            ClearLanguageResource ();

            Application.Current.Resources.MergedDictionaries.Add ( rdDynamic );

            RegistryService.Language = language;

            LanguageMessage.ChangeCulture ( language );
        }

        private static void ClearLanguageResource() {
            // A ToList snapshot lets items be removed without changing the collection being looped
            // over; only dictionaries whose Source matches one of the three language paths are
            // removed.
            var list = Application.Current.Resources.MergedDictionaries.ToList ();
            foreach ( var item in list ) {
                if ( item.Source != null ) {
                    if ( item.Source.OriginalString == LanguageMessage.GetLanguageSourceString ( "zh-TW" ) ||
                         item.Source.OriginalString == LanguageMessage.GetLanguageSourceString ( "zh-CN" ) ||
                         item.Source.OriginalString == LanguageMessage.GetLanguageSourceString ( "en-US" ) ) {
                        Application.Current.Resources.MergedDictionaries.Remove ( item );
                    }
                }
            }
        }
    }
}
