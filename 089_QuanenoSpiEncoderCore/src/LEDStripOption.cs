/*
 * Groups the LED strip settings: a text configuration option, disabled by default, and four
 * encoding configurations, each built with RGB colour order.
 */
using Quaneno.Action;
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core
{
    public class LEDStripOption
    {
        /// <summary>
        /// Resets everything to the construction defaults. It empties the configuration text and
        /// replaces all four configurations with new objects built from the same arguments as the
        /// property initializers, so references held to the old objects no longer see changes.
        /// </summary>
        internal void Initialize()
        {
            LEDStripConfig.Value = string.Empty;
            SingleString = new SingleStringEncodingConfigure(ActionEncodingColorOrder.RGB);
            SyncPlay = new SyncPlayEncodingConfigure(ActionEncodingColorOrder.RGB, null, null);
            ScrollingText = new ScrollingTextEncodingConfigure(ActionEncodingColorOrder.RGB, MatrixFormat.Type1, 8, 8, 8, null, MatrixRotate.Zero);
            POVPendulum = new POVPendulumEncodingConfigure(ActionEncodingColorOrder.RGB, 0x01, 0x61, 0x01, PendulumPolarity.Negative, null, Sequence.Normal);
        }

        public BaseOption<string> LEDStripConfig { get; } = new BaseOption<string>(string.Empty, false);

        public SingleStringEncodingConfigure SingleString { get; set; } = new SingleStringEncodingConfigure(ActionEncodingColorOrder.RGB);

        public SyncPlayEncodingConfigure SyncPlay { get; set; } = new SyncPlayEncodingConfigure(ActionEncodingColorOrder.RGB, null, null);

        public ScrollingTextEncodingConfigure ScrollingText { get; set; } = new ScrollingTextEncodingConfigure(ActionEncodingColorOrder.RGB, MatrixFormat.Type1, 8, 8, 8, null, MatrixRotate.Zero);

        public POVPendulumEncodingConfigure POVPendulum { get; set; } = new POVPendulumEncodingConfigure(ActionEncodingColorOrder.RGB, 0x01, 0x61, 0x01, PendulumPolarity.Negative, null, Sequence.Normal);
    }
}
