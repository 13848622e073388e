/*
 * Holds a message for display, with its icon, title and lines each wrapped in a BaseOption.
 */
using System.Collections.ObjectModel;
using System.Drawing;

namespace Quaneno.VoiceEncoder.Core
{
    public class VoiceEncoderMessage
    {
        public BaseOption<Icon> SystemIcon { get; } = new BaseOption<Icon>(SystemIcons.WinLogo, true);
        public BaseOption<string> Title { get; } = new BaseOption<string>(string.Empty, true);
        public BaseOption<ObservableCollection<string>> Messages { get; } =
            new BaseOption<ObservableCollection<string>>(new ObservableCollection<string>(), true);

        public VoiceEncoderMessage(string title, string message, Icon systemIcon = null)
        {
            // A null icon falls back to the WinLogo system icon; the message becomes the first
            // entry of the observable line collection.
            SystemIcon.Value = systemIcon ?? SystemIcons.WinLogo;
            Title.Value = title;
            Messages.Value.Add(message);
        }
    }
}
