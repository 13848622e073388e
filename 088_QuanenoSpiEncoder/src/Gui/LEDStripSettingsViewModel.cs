/*
 * Copies the project's LED strip encoding options into the dialog's models and writes them back,
 * for the single string, sync play, scrolling text and POVPendulum modes. OptionInitialization
 * reads each mode's configuration from ViewModel.Project and sets the matching model. OptionVerify
 * builds a new configuration object for each mode from those models and stores it in the project.
 * Five nested converters map between the project's enums and the dialog's enums, indices or
 * degrees. Each converter reads one dictionary in both directions and uses a fixed default for any
 * value the dictionary lacks.
 */
using Action = Quaneno.Action;
using System.Collections.Generic;
using Quaneno.Gui.Wpf.Dialog.LEDStrip;

namespace Quaneno.SpiEncoder.Gui
{
    #region LEDStripSettingsViewModel
    public class LEDStripSettingsViewModel : OptionModel
    {
        #region Static
        /// <summary>
        /// Maps the six color orders one to one onto LEDType; a value outside the table becomes RGB
        /// in either direction.
        /// </summary>
        internal static class ActionEncodingColorOrderConverter
        {
            private static Quaneno.Core.ActionEncodingColorOrder DEFAULT_VALUE => Quaneno.Core.ActionEncodingColorOrder.RGB;
            private static readonly Dictionary<Quaneno.Core.ActionEncodingColorOrder, LEDType> COLLECTION = new Dictionary<Quaneno.Core.ActionEncodingColorOrder, LEDType>
            {
                { Quaneno.Core.ActionEncodingColorOrder.RGB, LEDType.RGB },
                { Quaneno.Core.ActionEncodingColorOrder.RBG, LEDType.RBG },
                { Quaneno.Core.ActionEncodingColorOrder.GBR, LEDType.GBR },
                { Quaneno.Core.ActionEncodingColorOrder.GRB, LEDType.GRB },
                { Quaneno.Core.ActionEncodingColorOrder.BGR, LEDType.BGR },
                { Quaneno.Core.ActionEncodingColorOrder.BRG, LEDType.BRG }
            };
            /// <summary>
            /// A missing key is swapped for DEFAULT_VALUE before indexing, so the lookup returns
            /// the default's entry instead of throwing KeyNotFoundException.
            /// </summary>
            internal static LEDType Convert(Quaneno.Core.ActionEncodingColorOrder value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            /// <summary>
            /// Scans the pairs for the first one whose value matches. ContainsValue has already
            /// decided whether that scan can succeed, so a miss goes straight to the default.
            /// </summary>
            internal static Quaneno.Core.ActionEncodingColorOrder Convert(LEDType value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var element in COLLECTION)
                    {
                        if (element.Value == value)
                            return element.Key;
                    }
                }
                return DEFAULT_VALUE;
            }
        }
        /// <summary>
        /// Maps the four Normal matrix sizes to selection indices 0 to 3. For example, _16 | Normal
        /// becomes 1, and an index outside 0 to 3 reads back as _8 | Normal.
        /// </summary>
        internal static class ActionEncodingMatrixFormatConverter
        {
            private static Action.MatrixFormat DEFAULT_VALUE => Action.MatrixFormat._8 | Action.MatrixFormat.Normal;
            private static readonly Dictionary<Action.MatrixFormat, int> COLLECTION = new Dictionary<Action.MatrixFormat, int>
            {
                { Action.MatrixFormat._8 | Action.MatrixFormat.Normal, 0 },
                { Action.MatrixFormat._16 | Action.MatrixFormat.Normal, 1 },
                { Action.MatrixFormat._32 | Action.MatrixFormat.Normal, 2 },
                { Action.MatrixFormat._64 | Action.MatrixFormat.Normal, 3 },
            };
            /// <summary>
            /// Keys are whole flag combinations, so only these four exact values match, and any
            /// other combination, such as a size without Normal, converts to index 0.
            /// </summary>
            internal static int Convert(Action.MatrixFormat value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            internal static Action.MatrixFormat Convert(int value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var element in COLLECTION)
                    {
                        if (element.Value == value)
                            return element.Key;
                    }
                }
                return DEFAULT_VALUE;
            }
        }
        internal static class ActionEncodingPolarityTypeConverter
        {
            private static PolarityType DEFAULT_VALUE => PolarityType.Negative;
            private static readonly Dictionary<PolarityType, Action.PendulumPolarity> COLLECTION = new Dictionary<PolarityType, Action.PendulumPolarity>
            {
                { PolarityType.Positive,Action.PendulumPolarity.Positive },
                { PolarityType.Negative,Action.PendulumPolarity.Negative },
                { PolarityType.PositiveNegative,Action.PendulumPolarity.PositiveNegative },
            };
            /// <summary>
            /// An unknown PolarityType falls back to Negative.
            /// </summary>
            internal static Action.PendulumPolarity Convert(PolarityType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            /// <summary>
            /// A pendulum polarity absent from the table reads back as PolarityType.Negative.
            /// </summary>
            internal static PolarityType Convert(Action.PendulumPolarity value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var element in COLLECTION)
                    {
                        if (element.Value == value)
                            return element.Key;
                    }
                }
                return DEFAULT_VALUE;
            }
        }
        /// <summary>
        /// Maps the project's LED sequence to LedSequenceMode, and a value outside the two pairs
        /// becomes OddEvenAlternating in either direction.
        /// </summary>
        internal static class ActionEncodingSequenceConverter
        {
            private static Action.Sequence DEFAULT_VALUE => Action.Sequence.OddEvenAlternating;
            private static readonly Dictionary<Action.Sequence, LedSequenceMode> COLLECTION = new Dictionary<Action.Sequence, LedSequenceMode>
            {
                { Action.Sequence.InOrder, LedSequenceMode.InOrder },
                { Action.Sequence.OddEvenAlternating, LedSequenceMode.OddEvenAlternating},
            };
            internal static LedSequenceMode Convert(Action.Sequence value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            internal static Action.Sequence Convert(LedSequenceMode value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var element in COLLECTION)
                    {
                        if (element.Value == value)
                            return element.Key;
                    }
                }
                return DEFAULT_VALUE;
            }
        }
        internal static class ActionEncodingMatrixRotateConverter
        {
            private static Action.MatrixRotate DEFAULT_VALUE => Action.MatrixRotate.Zero;
            /// <summary>
            /// Values are degrees, so an angle other than 0, 90, 180 or 270 reads back as
            /// Zero.
            /// </summary>
            private static readonly Dictionary<Action.MatrixRotate, int> COLLECTION = new Dictionary<Action.MatrixRotate, int>
            {
                { Action.MatrixRotate.Zero, 0 },
                { Action.MatrixRotate.Ninety, 90 },
                { Action.MatrixRotate.One_Hundred_Eighty, 180 },
                { Action.MatrixRotate.Two_Hundred_Seventy, 270 },
            };
            /// <summary>
            /// A MatrixRotate value outside the table converts to 0 degrees.
            /// </summary>
            internal static int Convert(Action.MatrixRotate value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            internal static Action.MatrixRotate Convert(int value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var element in COLLECTION)
                    {
                        if (element.Value == value)
                            return element.Key;
                    }
                }
                return DEFAULT_VALUE;
            }
        }
        #endregion

        #region 属性
        protected ViewModel ViewModel { get; }
        #endregion

        internal LEDStripSettingsViewModel(ViewModel viewModel) => this.ViewModel = viewModel;

        /// <summary>
        /// Reads the color order through a cast to AbstractLEDStripEncodingConfigure, so each
        /// mode's configuration must derive from it or the cast throws InvalidCastException.
        /// </summary>
        internal void OptionInitialization()
        {
            this.SingleString.RGB = ActionEncodingColorOrderConverter.Convert(((Action.AbstractLEDStripEncodingConfigure)this.ViewModel.Project.LEDStripSection.Option.SingleString).LEDColorOrder);
            ((SingleStringModel)this.SyncPlay).RGB = ActionEncodingColorOrderConverter.Convert(((Action.AbstractLEDStripEncodingConfigure)this.ViewModel.Project.LEDStripSection.Option.SyncPlay).LEDColorOrder);
            // Count is set before the loop indexes Items, so by then Items must hold at least one
            // entry per pin count.
            this.SyncPlay.Count = this.ViewModel.Project.LEDStripSection.Option.SyncPlay.LEDPinCounts.Length;
            for (var index = 0; index < this.ViewModel.Project.LEDStripSection.Option.SyncPlay.LEDPinCounts.Length; index++)
                this.SyncPlay.Items[index].LED = this.ViewModel.Project.LEDStripSection.Option.SyncPlay.LEDPinCounts[index];
            ((SingleStringModel)this.ScrollingText).RGB = ActionEncodingColorOrderConverter.Convert(((Action.AbstractLEDStripEncodingConfigure)this.ViewModel.Project.LEDStripSection.Option.ScrollingText).LEDColorOrder);
            this.ScrollingText.SelectedIndex_Type = ActionEncodingMatrixFormatConverter.Convert(this.ViewModel.Project.LEDStripSection.Option.ScrollingText.MatrixFormat);
            this.ScrollingText.LEDUnit = this.ViewModel.Project.LEDStripSection.Option.ScrollingText.MatrixUnit;
            // Width and Height are kept in matrix units, so MatrixUnit must not be 0. For example,
            // LEDWidth 32 with MatrixUnit 8 gives 4.
            this.ScrollingText.Width = this.ViewModel.Project.LEDStripSection.Option.ScrollingText.LEDWidth / this.ViewModel.Project.LEDStripSection.Option.ScrollingText.MatrixUnit;
            this.ScrollingText.Height = this.ViewModel.Project.LEDStripSection.Option.ScrollingText.LEDLength / this.ViewModel.Project.LEDStripSection.Option.ScrollingText.MatrixUnit;
            // The dialog shows rotation in degrees; for example, Ninety becomes 90.
            this.ScrollingText.Rotate = ActionEncodingMatrixRotateConverter.Convert(this.ViewModel.Project.LEDStripSection.Option.ScrollingText.MatrixRotate);
            ((SingleStringModel)this.POVPendulum).RGB = ActionEncodingColorOrderConverter.Convert(((Action.AbstractLEDStripEncodingConfigure)this.ViewModel.Project.LEDStripSection.Option.POVPendulum).LEDColorOrder);
            this.POVPendulum.Count = this.ViewModel.Project.LEDStripSection.Option.POVPendulum.LEDPinCount;
            this.POVPendulum.LED = this.ViewModel.Project.LEDStripSection.Option.POVPendulum.LEDCount;
            this.POVPendulum.Resoulution = this.ViewModel.Project.LEDStripSection.Option.POVPendulum.Resolution;
            this.POVPendulum.Polarity = ActionEncodingPolarityTypeConverter.Convert(this.ViewModel.Project.LEDStripSection.Option.POVPendulum.Polarity);
            this.POVPendulum.Sequence = ActionEncodingSequenceConverter.Convert(this.ViewModel.Project.LEDStripSection.Option.POVPendulum.LEDSequence);
        }

        /// <summary>
        /// Replaces each mode's configuration in the project with a new object rather than editing
        /// the old one, in the order single string, sync play, scrolling text, then pendulum.
        /// </summary>
        internal void OptionVerify()
        {
            this.ViewModel.Project.LEDStripSection.Option.SingleString = new Action.SingleStringEncodingConfigure(ActionEncodingColorOrderConverter.Convert(this.SingleString.RGB));
            // The pin array takes its length from SyncPlay.Count and reads only the first Count
            // items; for example, Count 3 copies the LED values of Items[0] to Items[2].
            var pins = new int[this.SyncPlay.Count];
            for (int index = 0; index < pins.Length; index++)
                pins[index] = this.SyncPlay.Items[index].LED;
            this.ViewModel.Project.LEDStripSection.Option.SyncPlay = new Action.SyncPlayEncodingConfigure(ActionEncodingColorOrderConverter.Convert(((SingleStringModel)this.SyncPlay).RGB), pins, null);
            // LEDUnit is narrowed to byte and the matrix sizes, taken from LEDs_Of_Width and
            // LEDs_Of_Height, to ushort. In an unchecked context a larger value wraps; for
            // example, 300 as a byte becomes 44.
            this.ViewModel.Project.LEDStripSection.Option.ScrollingText = new Action.ScrollingTextEncodingConfigure(ActionEncodingColorOrderConverter.Convert(((SingleStringModel)this.ScrollingText).RGB), ActionEncodingMatrixFormatConverter.Convert(this.ScrollingText.SelectedIndex_Type),
                (byte)this.ScrollingText.LEDUnit, (ushort)this.ScrollingText.LEDs_Of_Width, (ushort)this.ScrollingText.LEDs_Of_Height, null, ActionEncodingMatrixRotateConverter.Convert(this.ScrollingText.Rotate));
            // Resoulution is narrowed to byte in the same way, while polarity and sequence go
            // through their converters, so values outside their tables become Negative and
            // OddEvenAlternating.
            this.ViewModel.Project.LEDStripSection.Option.POVPendulum = new Action.POVPendulumEncodingConfigure(ActionEncodingColorOrderConverter.Convert(((SingleStringModel)this.POVPendulum).RGB), this.POVPendulum.Count, this.POVPendulum.LED,
                (byte)this.POVPendulum.Resoulution, ActionEncodingPolarityTypeConverter.Convert(this.POVPendulum.Polarity), null, ActionEncodingSequenceConverter.Convert(this.POVPendulum.Sequence));
        }
    }
    #endregion
}
