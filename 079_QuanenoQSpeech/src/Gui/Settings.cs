/*
 * Static GUI settings shared across the program: brushes, colors, font sizes, paddings, the
 * registry key path and a key gesture, plus builders for the file dialogs used to open voice
 * files, open or save projects, and import or export sentences. Each dialog builder reads label
 * and title strings from the given XmlDataProvider, joins them with one of the static extension
 * lists into a dialog filter, and returns a new dialog object. Static initializers run in textual
 * order, so several fields rely on fields declared above them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;
using System;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Data;
using Quaneno.Audio;
using Microsoft.Win32;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// 介面設定的靜態類別
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// double.Epsilon is the smallest positive double, so the only difference whose absolute
        /// value is below it is zero; a comparison against this value is effectively an
        /// exact-equality test.
        /// </summary>
        internal static double TOLERANCE = double.Epsilon;
        public static SolidColorBrush TitleFontBrush = Brushes.Navy;
        public static SolidColorBrush ElementFontBrush = Brushes.Maroon;
        public const double FontSize = 12;
        public const double InformationFontSize = 13;
        public const double PinNameFontSize = 14;
        public static SolidColorBrush WhiteBrush = Brushes.White; 
        public static SolidColorBrush TargetBrush = Brushes.Silver;
        /// <summary>
        /// A new brush is built from a parsed hex string once, when the type is initialized.
        /// </summary>
        public static SolidColorBrush BorderBrushBrush = new SolidColorBrush(GuiFactory.StringToColor("#FFA0A0A0"));
        public static Color HeaderCellSourceColor = Colors.White;
        public static Color HeaderCellTargetColor = GuiFactory.StringToColor("#FFD5D5D5");

        public static SolidColorBrush TabItemBackgroundBrush = SystemColors.ControlBrush;

        public static SolidColorBrush ErrorBrush = new SolidColorBrush(Colors.Red);
        public static double CornerRadiusNumber =3;
        /// <summary>
        /// Built from CornerRadiusNumber when the type is initialized; assigning CornerRadiusNumber
        /// later does not update this value.
        /// </summary>
        public static CornerRadius CornerRadius = new CornerRadius(CornerRadiusNumber);
        public static Thickness BorderThickness = new Thickness(1.5);
        public static FontFamily FontFamily = new FontFamily("Arial, 微軟正黑體, Arial Unicode MS");
        /// <summary>
        /// The negative top value pulls the text up 6 units into the space above it.
        /// </summary>
        public static Thickness TextBlockPadding = new Thickness(9, -6, 0, 0);
        public static Thickness HeaderPadding = new Thickness(3, 0, 3, 0);

        public static Visibility PackageTestVisibility = Visibility.Hidden;


        public const string KEYNAME_QSPEECH = "Software\\Quaneno\\Q-Speech";
        /// <summary>
        /// The gesture is Ctrl+Alt+Shift+M.
        /// </summary>
        internal static KeyGesture XamlSaveUnlockEnableKeys = new KeyGesture(Key.M, ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift);
        /// <summary>
        /// On Windows this gives "Software\Quaneno\Q-Speech\RecentFile".
        /// </summary>
        internal static string KEYNAME_QSPEECH_RECENT = Path.Combine(KEYNAME_QSPEECH, "RecentFile");
        public static SolidColorBrush CellMasterBackground = new SolidColorBrush(GuiFactory.StringToColor("#FFFCFFD2"));
        public static SolidColorBrush CellSlaveBackground = new SolidColorBrush(GuiFactory.StringToColor("#FFC8FDFF"));
        /// <summary>
        /// Vertical gradient from HeaderCellSourceColor at the top (0.5,0) to HeaderCellTargetColor
        /// at the bottom (0.5,1). It reads those two fields, so it must stay below them; moved
        /// above them, it would pick up default Color values.
        /// </summary>
        public static LinearGradientBrush CellBackgroundBrush = new LinearGradientBrush(
            new GradientStopCollection 
            { 
                new GradientStop(HeaderCellSourceColor, 0),
                new GradientStop(HeaderCellTargetColor, 1) 
            },
            new Point(0.5, 0), 
            new Point(0.5, 1));

        /// <summary>
        /// Each read calls StringToBitmapImage again; the result is not cached here.
        /// </summary>
        public static ImageSource Logo { get { return Quaneno.QSpeech.Factory.GuiFactory.StringToBitmapImage("Logo"); } }
        /// <summary>
        /// Patterns keep the "*." prefix because the same strings appear both in the filter labels
        /// and in the filter patterns.
        /// </summary>
        static readonly List<string> VoiceFileExtensions = new List<string>() { "*.wav", "*.telrevan", "*.nyw" };
        static readonly List<string> ProjectExtensions = new List<string>() { "*.prj" };
        static readonly List<string> SentenceExtensions = new List<string>() { "*.csv" };

        internal static InvokerOpenFileDialog VoiceFileDialog(XmlDataProvider xmlDataProvider)
        {
            // The combined entry lists the patterns with commas in the label and semicolons in the
            // pattern part, e.g. "Voice file(*.wav,*.telrevan,*.nyw)|*.wav;*.telrevan;*.nyw". The label text
            // comes from the XML resource.
            string filter = GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//VoiceFile") + "(" + String.Join(",", VoiceFileExtensions) + ")|" + String.Join(";", VoiceFileExtensions);

            // Adds one entry per extension. For "*.wav", GetExtension gives ".wav", the regex
            // strips every dot to give "wav", and ToUpper gives "WAV", producing "|WAV <File
            // text>(*.wav)|*.wav".
            foreach (string file in VoiceFileExtensions)
            {   
                string extenstion = Path.GetExtension(file);
                if (extenstion != null) filter += String.Format("|{0} {2}({1})|{1}", Regex.Replace(extenstion, @"[.]*", String.Empty).ToUpper(), file, GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//File"));
            }
            // The title falls back to an empty string when the lookup returns null. A null label
            // in the filter becomes empty through string concatenation, leaving a label such as
            // "(*.wav,*.telrevan,*.nyw)".
            return
                new InvokerOpenFileDialog()
                {
                    Title = GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//AddVoicesTitle") ?? "",
                    DefaultExt = string.Join("|", VoiceFileExtensions),
                    Filter = filter
                };
        }

        /// <summary>
        /// Same construction as VoiceFileDialog, using the single project pattern. With a "Project"
        /// label and a "File" label the result is "Project(*.prj)|*.prj|PRJ File(*.prj)|*.prj".
        /// </summary>
        internal static InvokerOpenFileDialog OpenProjectDialog(XmlDataProvider xmlDataProvider)
        {
            string filter = GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//ProjectFile") + "(" + String.Join(",", ProjectExtensions) + ")|" + String.Join(";", ProjectExtensions);
            foreach (string file in ProjectExtensions)
            {
                string extenstion = Path.GetExtension(file);
                if (extenstion != null) filter += String.Format("|{0} {2}({1})|{1}", Regex.Replace(extenstion, @"[.]*", String.Empty).ToUpper(), file, GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//File"));
            }
            return
                new InvokerOpenFileDialog()
                {
                    Title = GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//OpenTitle") ?? "",
                    DefaultExt = string.Join("|", ProjectExtensions),
                    Filter = filter
                };
        }
        /// <summary>
        /// Unlike the open dialogs, this save dialog's filter has only the combined entry and no
        /// per-extension entries.
        /// </summary>
        internal static InvokeSaveFileDialog ExportSentenceDialog(XmlDataProvider xmlDataProvider)
        {
            string filter = GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//SentenceFile") + "(" + String.Join(",", SentenceExtensions) + ")|" + String.Join(";", SentenceExtensions);
            return
                new InvokeSaveFileDialog()
                {
                    Title = GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//SaveSentencesTitle") ?? "",
                    DefaultExt = String.Join("|", SentenceExtensions),
                    Filter = filter
                };
        }
        /// <summary>
        /// As with ExportSentenceDialog, only the combined project entry is placed in the filter.
        /// </summary>
        internal static InvokeSaveFileDialog SaveProjectDialog(XmlDataProvider xmlDataProvider)
        {
            string filter = GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//ProjectFile") + "(" + String.Join(",", ProjectExtensions) + ")|" + String.Join(";", ProjectExtensions);

            return
                new InvokeSaveFileDialog()
                {
                    Title = GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//SaveAsTitle") ?? "",
                    DefaultExt = String.Join("|", ProjectExtensions),
                    Filter = filter
                };
        }
        /// <summary>
        /// Mirrors OpenProjectDialog for the sentence pattern, so the filter holds the combined
        /// "*.csv" entry followed by a "CSV" per-extension entry.
        /// </summary>
        internal static InvokerOpenFileDialog ImportSentenceDialog(XmlDataProvider xmlDataProvider)
        {
            string filter = GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//SentenceFile") + "(" + String.Join(",", SentenceExtensions) + ")|" + String.Join(";", SentenceExtensions);
            foreach (string file in SentenceExtensions)
            {
                string extenstion = Path.GetExtension(file);
                if (extenstion != null) filter += String.Format("|{0} {2}({1})|{1}", Regex.Replace(extenstion, @"[.]*", String.Empty).ToUpper(), file, GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//File"));
            }
            return
                new InvokerOpenFileDialog()
                {
                    Title = GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//OpenSentencesTitle") ?? "",
                    DefaultExt = string.Join("|", SentenceExtensions),
                    Filter = filter
                };
        }

        /// <summary>
        /// Each read returns a new two-element array, so a caller that changes the array does not
        /// affect other callers.
        /// </summary>
        internal static VoltageType[] LVRVoltageWarningLevels
        {
            get
            {
                return new VoltageType[] { VoltageType.Default2_8, VoltageType.Default3_2 };
            }
        }
    }
}
