using System.Collections.ObjectModel;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Spi Encoder Message Class.
    /// </summary>
    public class SpiEncoderMessage
    {
        public BaseOption<System.Drawing.Icon> SystemIcon { get; } =
            new BaseOption<System.Drawing.Icon>(System.Drawing.SystemIcons.WinLogo, true);

        /// <summary>
        /// Title of Spi Encoder Message.
        /// </summary>
        public BaseOption<string> Title { get; }
            = new BaseOption<string>(string.Empty, true);

        /// <summary>
        /// Messages of Spi Encoder Message
        /// </summary>
        public BaseOption<ObservableCollection<string>> Messages { get; } =
            new BaseOption<ObservableCollection<string>>(new ObservableCollection<string>(), true);

        public SpiEncoderMessage(string title, string message, System.Drawing.Icon systemIcon = null)
        {
            // A null icon falls back to the WinLogo system icon.
            SystemIcon.Value = systemIcon ?? System.Drawing.SystemIcons.WinLogo;
            Title.Value = title;
            // The message is added to the list, not put in place of the existing messages.
            Messages.Value.Add(message);
        }
    }
}
