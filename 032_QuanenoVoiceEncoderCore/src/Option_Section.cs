/*
 * Holds an observable list of GUI voice sections and rewrites their status text: a non-empty
 * status that equals a value in the map becomes the option text for that entry's key.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.VoiceEncoder.Core.Factory;
namespace Quaneno.VoiceEncoder.Core
{
    public class Option_Section : ObservableCollection<IGuiVoiceSection>
    {
        public void LanguageChange(Dictionary<StatusType, string> statusLanguage)
        {
            foreach (var section in this)
            {
                if (string.IsNullOrEmpty(section.Status.Value)) { continue; }
                foreach (var item in statusLanguage.Where(list => section.Status.Value == list.Value))
                {
                    section.Status.Value = OptionFactory.GetOptionText(item.Key);
                    // Stop at the first match, because the predicate reads the status that was
                    // just rewritten.
                    break;
                }
            }
        }
    }
}
