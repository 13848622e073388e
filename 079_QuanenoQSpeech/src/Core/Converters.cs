/*
 * Provides the WPF value and multi-value converters behind the chip settings screens. Each
 * converter passes its expected value count and a fallback to its base class, checks the bound
 * values with the base Verify helpers, and returns that fallback when a check fails or when the
 * body throws. The converters are independent and keep no shared state. Some derive display text
 * from pin and switch enums. Others pick styles or brushes, or turn booleans and dictionaries into
 * Visibility or plain values, and a few read localized strings through an XmlDataProvider passed
 * in as a bound value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml;

namespace Quaneno.QSpeech.Core {
    /// <summary>
    /// Builds the key matrix preview. It takes four bound values: the combination type, the mode
    /// switch, the pin collection and the output switch. It returns one MatrixScanLine per scan
    /// line, and each line holds one MatrixKey per column. On any rejected input it returns the
    /// empty collection given to the base, and that same instance is reused across calls.
    /// </summary>
    internal class MatrixCombinationToItemsSourceConverter : IMultiValueConverters {
        /// <summary>
        /// 是否是模式2 的渲染
        /// </summary>
        internal bool IsModeTwo { get; set; } = false;

        public MatrixCombinationToItemsSourceConverter() : base(4, new System.Collections.ObjectModel.ObservableCollection<List<RuleOption_SentenceRange<int>>>()) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            try {
                // Index 2 is left out of the enum check because it holds the PinsCollection, which
                // is cast separately below.
                if(!VerifyValues(values) || !VerifyEnumTypes(values, 0, 1, 3)) { return this.DefaultValue; }
                Quaneno.Bin.Core.Options.MatrixCombinationType comboType = (Quaneno.Bin.Core.Options.MatrixCombinationType)values[0];
                Quaneno.Bin.Core.Options.SwitchType modesType = (Quaneno.Bin.Core.Options.SwitchType)values[1];
                PinsCollection pins = values[2] as PinsCollection;
                Quaneno.Bin.Core.Options.SwitchType outType = (Quaneno.Bin.Core.Options.SwitchType)values[3];
                if(pins == null) { return this.DefaultValue; }
                System.Collections.ObjectModel.ObservableCollection<MatrixScanLine> ranges = new System.Collections.ObjectModel.ObservableCollection<MatrixScanLine>();
                int keys = 0;
                // The number of scan lines depends only on the key count in the combination name.
                // Key2, Key4D and Key4D2 give 2; each Key6 variant gives 3, each Key8 variant 4
                // and each Key10 variant 5. Any other value leaves zero lines.
                switch(comboType) {
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key2:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key4D:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key4D2:
                        keys = 2;
                        break;
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key6:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key6D:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key6D2:
                        keys = 3;
                        break;
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key8:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key8D:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key8D2:
                        keys = 4;
                        break;
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key10:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key10D:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key10D2:
                        keys = 5;
                        break;
                }
                // Forcing keys to 0 here, and columns to 0 further down, makes the result an empty
                // collection rather than the default.
                if(this.IsModeTwo && outType != Quaneno.Bin.Core.Options.SwitchType.Enable) { keys = 0; }
                // Scan lines are named after CN2, CN3, CN4 and ChipFactory.LAST_PIN in that order.
                // With the mode switch enabled, the last line is labelled "Gnd" instead of a pin
                // description. For example, Key6D with the mode enabled gives the lines CN2, CN3
                // and Gnd. The ternary checks for the last line first, so a Gnd line never reads
                // matrixPin.
                Quaneno.Bin.Core.Options.PinType[] matrixPin = new Quaneno.Bin.Core.Options.PinType[] {
                    Quaneno.Bin.Core.Options.PinType.CN2, Quaneno.Bin.Core.Options.PinType.CN3, Quaneno.Bin.Core.Options.PinType.CN4, Quaneno.QSpeech.Core.Factory.ChipFactory.LAST_PIN };
                for(int cnIndex = 0 ; cnIndex < keys ; cnIndex++) {
                    ranges.Add(new MatrixScanLine((cnIndex == keys - 1 && modesType == Quaneno.Bin.Core.Options.SwitchType.Enable) ?
                        "Gnd" :
                        Quaneno.Util.EnumEx.GetDescription(matrixPin[cnIndex])));
                }
                // Column count comes from the suffix. A plain combination gives 2, "D" gives 3 and
                // "D2" gives 4; any other value gives 0.
                int columns = 0;
                switch(comboType) {
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key2:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key6:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key8:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key10:
                        columns = 2;
                        break;
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key4D:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key6D:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key8D:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key10D:
                        columns = 3;
                        break;
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key4D2:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key6D2:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key8D2:
                    case Quaneno.Bin.Core.Options.MatrixCombinationType.Key10D2:
                        columns = 4;
                        break;
                }
                if(this.IsModeTwo && outType != Quaneno.Bin.Core.Options.SwitchType.Enable) { columns = 0; }
                // Columns take their Range from CN5 to CN8 in order, so a 3-column combination
                // uses CN5, CN6 and CN7.
                Quaneno.Bin.Core.Options.PinType[] matrixPin2 = new Quaneno.Bin.Core.Options.PinType[] {
                    Quaneno.Bin.Core.Options.PinType.CN5, Quaneno.Bin.Core.Options.PinType.CN6, Quaneno.Bin.Core.Options.PinType.CN7, Quaneno.Bin.Core.Options.PinType.CN8 };
                // Each key's boolean argument comes from a new Random on every conversion. The
                // same inputs can therefore give different key states on each refresh.
                Random random = new Random();
                foreach(MatrixScanLine range in ranges) {
                    for(int cnIndex = 0 ; cnIndex < columns ; cnIndex++){
                        range.MatrixKeys.Add(new MatrixKey(random.Next() % 2 == 0, pins[matrixPin2[cnIndex]].Range));
                    }
                }
                return ranges;
            } catch { return this.DefaultValue; }
        }
    }

    /// <summary>
    /// Formats a matrix key label from three values: an is-line flag, a step table type and a
    /// zero-based key value. A key value of -1 is shown as "?".
    /// </summary>
    internal class MatrixKeyToStringConverter : IMultiValueConverters {
        public MatrixKeyToStringConverter() : base(3, string.Empty) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            try {
                if(!VerifyValues(values) || !VerifyTypes(values, typeof(bool), 0) || !VerifyEnumTypes(values, 1) || !VerifyTypes(values, typeof(int), 2)) {
                    return this.DefaultValue;
                }
                bool isMatrixLine = (bool)values[0];
                Quaneno.Bin.Core.Options.StepTableType stepTableType = (Quaneno.Bin.Core.Options.StepTableType)values[1];
                int matrixKeyVlaue = (int)values[2];
                // A scan line shows the range "1~N", where N is the key value plus one; a value of
                // 4 gives "1~5". A key shows "N(table)", so key 2 in OKY1 gives "3(OKY1)". A table
                // type without a display name gives "3()".
                if(isMatrixLine) {
                    return string.Format("1~{0}",
                        matrixKeyVlaue == -1 ? "?" : (matrixKeyVlaue + 1).ToString(CultureInfo.CurrentCulture));
                } else {
                    return string.Format("{0}({1})",
                        matrixKeyVlaue == -1 ? "?" : (matrixKeyVlaue + 1).ToString(CultureInfo.CurrentCulture),
                        this.GetStepTableTypeDisplay(stepTableType));
                }
            } catch { return this.DefaultValue; }
        }

        /// <summary>
        /// Only IO1, OKY1 and OKY2 have labels; every other step table type maps to an empty
        /// string.
        /// </summary>
        private string GetStepTableTypeDisplay(Quaneno.Bin.Core.Options.StepTableType stepTableType) {
            switch(stepTableType) {
                case Quaneno.Bin.Core.Options.StepTableType.IO1:
                    return "IO1";
                case Quaneno.Bin.Core.Options.StepTableType.OKY1:
                    return "OKY1";
                case Quaneno.Bin.Core.Options.StepTableType.OKY2:
                    return "OKY2";
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// Builds a mode title such as "Title (CN3 to VDD)" from the switch, the pin and a localized
    /// title read from the XmlDataProvider.
    /// </summary>
    internal class ModeSwitchToModeStringConverter : IMultiValueConverters {
        public ModeSwitchToModeStringConverter() : base(4, string.Empty) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            try {
                if(!VerifyValues(values) || !VerifyEnumTypes(values, 0, 1) || !VerifyTypes(values, typeof(XmlDataProvider), 2)) {
                    return this.DefaultValue;
                }
                Quaneno.Bin.Core.Options.SwitchType switchType = (Quaneno.Bin.Core.Options.SwitchType)values[0];
                Quaneno.Bin.Core.Options.PinType pinType = (Quaneno.Bin.Core.Options.PinType)values[1];
                XmlDataProvider provider = (XmlDataProvider)values[2];
                // The converter parameter selects the mode. A parameter of false or null
                // (System.Convert.ToBoolean(null) is false) gives Mode1Title with VDD. True,
                // including the string "True", gives Mode2Title with GND.
                bool isVddMode = !System.Convert.ToBoolean(parameter);
                string modeTitle = Quaneno.QSpeech.Factory.GuiFactory.GetXmlDataProviderString(provider, string.Concat("//", isVddMode ? "Mode1Title" : "Mode2Title"));
                string pinString = isVddMode ? "VDD" : "GND";
                // Any switch state except Disable appends the pin, formatted by its enum name, and
                // the supply. Disable returns the title alone, or an empty string if the lookup
                // gave null.
                return switchType != Quaneno.Bin.Core.Options.SwitchType.Disable ? string.Format("{0} ({1} to {2})",
                    modeTitle,
                    pinType,
                    pinString) : modeTitle ?? string.Empty;
            } catch { return this.DefaultValue; }
        }
    }

    /// <summary>
    /// Returns true only when every bound value is SwitchType.Enable. A single non-enum value
    /// returns false.
    /// </summary>
    internal class MultiSwitchTypeToBooleanConverter : IMultiValueConverters {
        public MultiSwitchTypeToBooleanConverter() : base(2, false) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            try {
                if(!VerifyValues(values) || values.Any(value => !value.GetType().IsEnum)) { return this.DefaultValue; }
                return values.All(t => (Quaneno.Bin.Core.Options.SwitchType)t == Quaneno.Bin.Core.Options.SwitchType.Enable);
            } catch { return this.DefaultValue; }
        }
    }

    /// <summary>
    /// Shows an element only when the bound PinsCollection contains the pin given as the converter
    /// parameter.
    /// </summary>
    internal class PinsToVisibilityConverter : IValueConverters {
        public PinsToVisibilityConverter() :base(Visibility.Collapsed) {
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            try {
                // The parameter must be a PinType enum value, for example one supplied through
                // x:Static; a string parameter fails the IsEnum test. The value must be exactly a
                // PinsCollection, so a subclass is rejected.
                if(!VerifyValue(value) || value.GetType() != typeof(PinsCollection) || parameter == null || !parameter.GetType().IsEnum) {
                    return this.DefaultValue;
                }
                Quaneno.Bin.Core.Options.PinType pinType = (Quaneno.Bin.Core.Options.PinType)parameter;
                PinsCollection pins = (PinsCollection)value;
                // Delegates to WPF's BooleanToVisibilityConverter, which maps true to Visible and
                // false to Collapsed.
                return new System.Windows.Controls.BooleanToVisibilityConverter().Convert(
                    pins.ContainsKey(pinType),
                    targetType,
                    parameter,
                    culture);
            } catch { return this.DefaultValue; }
        }
    }

    /// <summary>
    /// Returns the entry of the dictionary in values[0] whose key is values[1]. A null dictionary,
    /// a null key or a key that is not present returns the empty ObservableDictionary default.
    /// </summary>
    internal class RangesToItemsSourceConverter : IMultiValueConverters {
        public RangesToItemsSourceConverter() : base(2, new Quaneno.Util.ObservableDictionary<int, string>()) {
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            try {
                if(!VerifyValues(values) || !VerifyInterfaceTypes(values, typeof(System.Collections.IDictionary), 0)) {
                    return this.DefaultValue;
                }
                System.Collections.IDictionary rangeDictionary = (System.Collections.IDictionary)values[0];
                return rangeDictionary == null || values[1] == null || !rangeDictionary.Contains(values[1])
                    ? (object)this.DefaultValue
                    : (object)rangeDictionary[values[1]];
            } catch { return this.DefaultValue; }
        }
    }
    /// <summary>
    /// Picks the SentenceRange style. Index 0, the OFF entry, gets a plain content template. Any
    /// other index gets a style that sets IsOkyRange from the second bound value.
    /// </summary>
    internal class SentenceRangeToStyleCovnverter : IMultiValueConverters {
        public SentenceRangeToStyleCovnverter() : base(2, 
                new Style(typeof(Quaneno.QTone.Gui.SentenceRange))) {
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            // 因為 OFF 的背景與 value 會變色
            if(values[0] == DependencyProperty.UnsetValue) { return this.DefaultValue; }
            try {
                int idx = (int) values[0];
                // The second value only matters for non-zero indices. An unset value there falls
                // back to the default style, while the OFF entry needs only the index.
                if(idx != 0 && values[1] == DependencyProperty.UnsetValue) { return DefaultValue; }
                bool IsOkyRange = idx == 0 ? false : ((bool) values[1]);

                // OFF 的背景不要變色
                if(idx == 0) {
                    // Replacing ContentTemplate with a new, empty DataTemplate for TextBlock keeps
                    // the OFF entry from getting the coloured background and value.
                    DataTemplate template = new DataTemplate(typeof(TextBlock));
                    Style style = new Style(typeof(Quaneno.QTone.Gui.SentenceRange));
                    Setter setter = new Setter {
                        Property = ContentControl.ContentTemplateProperty, Value = template
                    };
                    style.Setters.Add(setter);
                    return style;
                }

                return new Style(typeof(Quaneno.QTone.Gui.SentenceRange)) {
                    Setters = {
                        new Setter(Quaneno.QTone.Gui.SentenceRange.IsOkyRangeProperty,IsOkyRange)
                    }
                };
            } catch { return DefaultValue; }
        }
    }

    /// <summary>
    /// Maps a single SwitchType to true when it is Enable. A non-enum or rejected value gives
    /// false.
    /// </summary>
    internal class SwitchTypeToBooleanConverter : IValueConverters {
        public SwitchTypeToBooleanConverter() : base(false) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            try {
                if(!VerifyValue(value) || !value.GetType().IsEnum) { return this.DefaultValue; }
                return ((Quaneno.Bin.Core.Options.SwitchType)value) == Quaneno.Bin.Core.Options.SwitchType.Enable;
            } catch { return this.DefaultValue; }
        }
    }

    /// <summary>
    /// Returns true only when each bound value equals a boxed true. A non-boolean value such as 1
    /// does not equal true, so it counts as false.
    /// </summary>
    internal class DoubleBooleanToBooleanConverter : IMultiValueConverters {
        public DoubleBooleanToBooleanConverter() : base(2, false) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            try {
                if(!VerifyValues(values)) { return this.DefaultValue; }

                return values.All(value => value.Equals(true));
            } catch { return this.DefaultValue; }
        }
    }
    /// <summary>
    /// Combines the bound booleans the same way as DoubleBooleanToBooleanConverter, then converts
    /// the result to Visibility.
    /// </summary>
    internal class QuanenoDoubleBooleanToVisibilityConverter : IMultiValueConverters {
        /// <summary>
        /// 反向 
        /// </summary>
        public bool IsReversed { get; set; }
        public QuanenoDoubleBooleanToVisibilityConverter() : base(2, Visibility.Collapsed) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            try {
                if(!VerifyValues(values)) { return this.DefaultValue; }

                bool rtnValue = values.All(value => value.Equals(true));
                if(this.IsReversed) {
                    rtnValue = !rtnValue;
                }
                return new BooleanToVisibilityConverter().Convert(rtnValue, targetType, parameter, culture);
            } catch { return this.DefaultValue; }
        }
    }

    /// <summary>
    /// Reports whether the selected pin is used by an enabled input. Values 0 and 2 are the ADPCM
    /// and PCM enable flags, 1 and 3 their pins, and 4 the selected pin.
    /// </summary>
    internal class VolumeSelectToInputTypeToolTipConverter : IMultiValueConverters {
        public VolumeSelectToInputTypeToolTipConverter() : base(5, false) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            try {
                if(!VerifyValues(values) || !VerifyEnumTypes(values, 1, 3, 4)
                    || !VerifyTypes(values, typeof(bool), 0) || !VerifyTypes(values, typeof(bool), 2)) {
                    return this.DefaultValue;
                }

                bool enableADPCM = (bool)values[0];
                Quaneno.Bin.Core.Options.PinType adpmcPin = (Quaneno.Bin.Core.Options.PinType)values[1];
                bool enablePCM = (bool)values[2];
                Quaneno.Bin.Core.Options.PinType pcmPin = (Quaneno.Bin.Core.Options.PinType)values[3];
                Quaneno.Bin.Core.Options.PinType selectedPin = (Quaneno.Bin.Core.Options.PinType)values[4];
                // For example, with ADPCM enabled on CN3, PCM disabled on CN4 and CN4 selected,
                // the result is false, because a pin match only counts for an enabled input.
                return (enableADPCM && adpmcPin == selectedPin) || (enablePCM && pcmPin == selectedPin);
            } catch { return this.DefaultValue; }
        }
    }
    /// <summary>
    /// When the mode switch is Enable, fills the localized ModeSwitchToolTip format with the pin
    /// string in values[1]. Otherwise it returns an empty tooltip.
    /// </summary>
    internal class VolumeSelectToToolTipConverter : IMultiValueConverters {
        public VolumeSelectToToolTipConverter() : base(4, string.Empty) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            try {
                if(!VerifyValues(values) || !VerifyEnumTypes(values, 0)
                    || !VerifyTypes(values, typeof(string), 1) || !VerifyTypes(values, typeof(XmlDataProvider), 2)) {
                    return this.DefaultValue;
                }
                Quaneno.Bin.Core.Options.SwitchType modeSwitch = (Quaneno.Bin.Core.Options.SwitchType)values[0];
                string equalModePinString = (string)values[1];
                XmlDataProvider provider = (XmlDataProvider)values[2];
                return modeSwitch == Quaneno.Bin.Core.Options.SwitchType.Enable ?
                    string.Format(Quaneno.QSpeech.Factory.GuiFactory.GetXmlDataProviderString(provider, "//ModeSwitchToolTip"), equalModePinString) :
                    string.Empty;
            } catch { return this.DefaultValue; }
        }
    }

    /// <summary>
    /// Chooses the group box border. False, or a value that is not a bool, gives the normal border
    /// brush, and true gives the error brush.
    /// </summary>
    internal class BooleanToGroupBoxBorderBrush : IValueConverters {
        public BooleanToGroupBoxBorderBrush() : base(Gui.Settings.BorderBrushBrush) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if(!VerifyValue(value) || value.GetType() != typeof(bool)) { return this.DefaultValue; }
            return !((bool)(value)) ? Gui.Settings.BorderBrushBrush : Gui.Settings.ErrorBrush;
        }
    }

    /// <summary>
    /// Checks a language menu item against the current culture: zh-TW matches TraditionalChinese,
    /// zh-CN matches SimplifiedChinese, and en-US or any other culture name matches English.
    /// </summary>
    internal class CultureInfoToBooleanConverter : IValueConverters {
        public CultureInfoToBooleanConverter() : base(false) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if(!VerifyValue(value)) { return this.DefaultValue; }
            try {
                CultureInfo val = (CultureInfo)value;
                // A null parameter throws here, and a value that is not a CultureInfo throws at
                // the cast above. Both cases land in the catch and return false.
                if(!((parameter).GetType() != null && parameter.GetType().IsEnum)) {
                    return DefaultValue;
                } else {
                    switch(val.Name) {
                        case "zh-TW":
                            return (MenuItemType)parameter == MenuItemType.TraditionalChinese;
                        case "zh-CN":
                            return (MenuItemType)parameter == MenuItemType.SimplifiedChinese;
                        case "en-US":
                        default:
                            return (MenuItemType)parameter == MenuItemType.English;
                    }
                }
            } catch { return this.DefaultValue; }
        }
    }

    /// <summary>
    /// Returns the inner text of an XmlElement, for example a node selected from an
    /// XmlDataProvider. Any other type, or empty text, gives an empty string.
    /// </summary>
    internal class DataProviderToStringConverter : IValueConverters {
        public DataProviderToStringConverter() : base(string.Empty) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            try {
                if(!VerifyValue(value) || value.GetType() != typeof(XmlElement)) { return this.DefaultValue; }
                XmlElement element = value as XmlElement;
                return string.IsNullOrEmpty(element.InnerText) ? this.DefaultValue : element.InnerText;
            } catch { return this.DefaultValue; }
        }
    }

    /// <summary>
    /// Adds the converter parameter to the value, so 120.0 with a parameter of -8.0 gives 112.0.
    /// Both must be boxed doubles; a string parameter from plain XAML fails the type check and
    /// gives 0.0.
    /// </summary>
    internal class LengthSubToLengthConverter : IValueConverters {
        public LengthSubToLengthConverter() : base(0.0) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            try {
                if(!VerifyValue(value) || value.GetType() != typeof(double) || parameter == null || parameter.GetType() != typeof(double)) {
                    return this.DefaultValue;
                }
                return (double)value + (double)parameter;
            } catch { return this.DefaultValue; }
        }
    }

    /// <summary>
    /// Returns the bound value unchanged.
    /// </summary>
    internal class RecommendedChipEnumToLapisTextStringConverter : IValueConverters {
        public RecommendedChipEnumToLapisTextStringConverter() : base(string.Empty) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            try {
                VerifyValue(value);
                return value;
            } catch { return this.DefaultValue; }
        }
    }

    /// <summary>
    /// Shows an element when there is something to display. In range mode (isToText false) that
    /// means at least one sentence range; in text mode it means non-empty text. The other input is
    /// ignored in each mode.
    /// </summary>
    internal class SentenceRangeToVisibilityConverter : IMultiValueConverters {
        public SentenceRangeToVisibilityConverter() : base(3, Visibility.Collapsed) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            if(!VerifyValues(values) || !VerifyInterfaceTypes(values, typeof(System.Collections.IDictionary), 0)
                || !VerifyTypes(values, typeof(string), 1) || !VerifyTypes(values, typeof(bool), 2)) {
                return this.DefaultValue;
            }
            System.Collections.IDictionary sentenceRanges = (System.Collections.IDictionary)values[0];
            string text = (string)values[1];
            bool isToText = (bool)values[2];

            // With isToText true, count is forced to 0, so only the text length decides; with
            // false, length is forced to 0, so only the dictionary count decides. For example,
            // text mode with "" gives Collapsed even when ranges exist.
            int count = isToText ? 0 : sentenceRanges == null ? 0 : sentenceRanges.Count;
            int length = !isToText ? 0 : string.IsNullOrEmpty(text) ? 0 : text.Length;
            return count == 0 && length == 0 ? Visibility.Collapsed : Visibility.Visible;
        }
    }

    /// <summary>
    /// Subtracts the numeric string parameter from the value, so a width of 300.0 with parameter
    /// "20" gives 280.0.
    /// </summary>
    internal class WidthSubToWidthConverter : IValueConverters {
        public WidthSubToWidthConverter() : base(0.0) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if(!VerifyValue(value)) { return this.DefaultValue; }
            double paramValue = double.Parse(parameter as string);
            // A difference within Gui.Settings.TOLERANCE of zero returns the 0.0 default instead
            // of a tiny leftover value.
            return Math.Abs((double)value - paramValue) > Gui.Settings.TOLERANCE ?
                    (double)value - paramValue :
                    DefaultValue;
        }
    }

    /// <summary>
    /// Picks the left pin cell style. Keyboard mode gets PinsLeftCellStyle, and Mouse or any other
    /// mode value gets PinsLeftCellMouseStyle. Each call creates a new style instance.
    /// </summary>
    internal class ActionModeToPinsLeftCellStyleConverter : IValueConverters {
        public ActionModeToPinsLeftCellStyleConverter() : base(new Gui.PinsLeftCellStyle()) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if(!VerifyValue(value) || !((value).GetType() != null && value.GetType().IsEnum)) { return this.DefaultValue; }
            switch((ActionModeType)value) {
                case ActionModeType.Keyboard: return new Gui.PinsLeftCellStyle();
                default:
                case ActionModeType.Mouse: return new Gui.PinsLeftCellMouseStyle();
            }
        }
    }

    /// <summary>
    /// Shows an element when the bound pin equals the PinType passed as the converter parameter.
    /// Both must be enum values; otherwise the result is Collapsed.
    /// </summary>
    internal class ModeSwitchToVisibilityConverter : IValueConverters {
        public ModeSwitchToVisibilityConverter() : base(Visibility.Collapsed) { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if(!VerifyValue(value) || !((value).GetType() != null && value.GetType().IsEnum) || parameter == null || !parameter.GetType().IsEnum) {
                return this.DefaultValue;
            }
            try {
                Quaneno.Bin.Core.Options.PinType pinType = (Quaneno.Bin.Core.Options.PinType)value;
                Quaneno.Bin.Core.Options.PinType equalPin = (Quaneno.Bin.Core.Options.PinType)parameter;
                return pinType == equalPin ? Visibility.Visible : Visibility.Collapsed;
            } catch { return this.DefaultValue; }
        }
    }

    /// <summary>
    /// Builds the tooltip text for the selected pin from eight values. The ADPCM input uses flag 0,
    /// pin 1 and pin string 2; the PCM input uses flag 3, pin 4 and pin string 5; the selected pin
    /// is 6 and the XmlDataProvider is 7.
    /// </summary>
    internal class VolumeSelectToInputTypeToolTipStringConverter : IMultiValueConverters {
        public VolumeSelectToInputTypeToolTipStringConverter() : base(9, string.Empty) { }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            try {
                if(!VerifyValues(values) || !VerifyEnumTypes(values, 1, 4, 6)
                    || !VerifyTypes(values, typeof(bool), 0, 3)
                    || !VerifyTypes(values, typeof(string), 2, 5)
                    || !VerifyTypes(values, typeof(XmlDataProvider), 7)) {
                    return this.DefaultValue;
                }
                bool enableADPCM = (bool)values[0];
                Quaneno.Bin.Core.Options.PinType adpmcPin = (Quaneno.Bin.Core.Options.PinType)values[1];
                string adpcmPinString = (string)values[2];
                bool enablePCM = (bool)values[3];
                Quaneno.Bin.Core.Options.PinType pcmPin = (Quaneno.Bin.Core.Options.PinType)values[4];
                string pcmPinString = (string)values[5];
                Quaneno.Bin.Core.Options.PinType selectedPin = (Quaneno.Bin.Core.Options.PinType)values[6];
                XmlDataProvider provider = (XmlDataProvider)values[7];
                // When both enabled inputs sit on the selected pin, the ADPCM pin string is used
                // because it is tested first. When neither matches, the result is an empty string.
                return (enableADPCM && adpmcPin == selectedPin) || (enablePCM && pcmPin == selectedPin)
                    ? string.Format(Quaneno.QSpeech.Factory.GuiFactory.GetXmlDataProviderString(provider, "//ModeSwitchToolTip"),
                        enableADPCM && adpmcPin == selectedPin ? adpcmPinString : pcmPinString)
                    : string.Empty;
            } catch { return this.DefaultValue; }
        }
    }

    /// <summary>
    /// Returns how many characters the bound maximum needs in the chosen radix, for use as a text
    /// box maximum length. Rejected input gives int.MaxValue, which leaves the length unlimited.
    /// </summary>
    internal class MaxMuteLengthToMaxLengthConverter : IMultiValueConverters {
        public MaxMuteLengthToMaxLengthConverter() : base(2, int.MaxValue) {
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            if(!VerifyValues(values) || !VerifyEnumTypes(values, 1) || !VerifyTypes(values, typeof(int), 0)) {
                return this.DefaultValue;
            }
            int value = (int)values[0];
            // Decimal uses group separators from the current culture, so 65535 becomes "65,535" (6
            // characters) in en-US. Hex appends "H", so 65535 becomes "FFFFH" (5 characters).
            string text = ((RadixType)values[1]) == RadixType.Dec ? value.ToString("#,0") : value.ToString("X") + "H";
            return text.Length;
        }
    }

    /// <summary>
    /// Returns the allowed-character fragment for input validation. Hex allows digits, a to f in
    /// both cases and the H suffix; decimal or rejected input allows digits and the comma.
    /// </summary>
    internal class RadixTypeToValidationRulConverter : IValueConverters {
        public RadixTypeToValidationRulConverter() : base("\\d,") { }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            try {
                return !VerifyValue(value) || !value.GetType().IsEnum
                    ? this.DefaultValue
                    : RadixType.Hex.Equals(value) ? "\\da-fA-FhH" : this.DefaultValue;
            } catch { return this.DefaultValue; }
        }
    }
}
