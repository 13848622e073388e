/*
 * Holds the GUI's shared static constants, brushes, layout values and file-dialog factories. The
 * extension lists feed the dialog methods. Each method reads its localized labels from an
 * XmlDataProvider, builds a filter of description|pattern pairs, and returns a configured open or
 * save dialog. Field initializers depend on declaration order, because later brushes and radii
 * read values declared above them. The brush and layout fields are mutable shared statics, so a
 * change made through one reference is seen by every user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.Gui;
using Quaneno.QTone.Factory;
using Quaneno.Util;

namespace Quaneno.QTone.Gui
{
    public class Settings
    {
        /// <summary>
        /// These patterns feed both the project open and save dialogs; the save dialog takes its
        /// default extension from the first entry only.
        /// </summary>
        private static readonly List<string> ProjectExtensions = new List<string>
                                                                 {
                                                                     @"*.prj",
                                                                 };
        /// <summary>
        /// Patterns are built from FileType extensions, and their order sets the order of the
        /// per-type entries in the voice dialog filter.
        /// </summary>
        private static readonly List<string> VoiceFileExtensions = new List<string>
                                                                   {
                                                                       "*." + FileType.SMP.GetFileTypeExtension(),
                                                                       "*." + FileType.QTN.GetFileTypeExtension(),
                                                                       "*." + FileType.QTN_OLD.GetFileTypeExtension(),
                                                                       "*." + FileType.WAV.GetFileTypeExtension(),
                                                                   };
        private static readonly List<string> MidiFileExtensions = new List<string>
                                                                  {
                                                                      "*." + FileType.MID.GetFileTypeExtension(),
                                                                      "*." + FileType.QTM.GetFileTypeExtension(),
                                                                  };
        private static readonly List<string> EnvelopeExtensions = new List<string>
                                                                  {
                                                                      "*.env",
                                                                  };
        /// <summary>
        /// The sentence export dialog takes its default extension from the first pattern, so a new
        /// entry placed first would change it.
        /// </summary>
        private static readonly List<string> SentenceExtensions = new List<string>
                                                                  {
                                                                      "*.csv",
                                                                  };
        /// <summary>
        /// This is the Ctrl+Alt+Shift+Y chord; it is a non-readonly static, so other code can
        /// reassign it.
        /// </summary>
        internal static KeyGesture InternalUnlockEnableKeys = new KeyGesture(Key.Y,
                                                                             ModifierKeys.Alt |
                                                                             ModifierKeys.Control |
                                                                             ModifierKeys.Shift);

        /// <summary>
        /// A relative registry subkey path with no hive; the code that opens it must supply the
        /// hive.
        /// </summary>
        public const string KEYNAME_QTONE = @"Software\Quaneno\Q-Tone";

        /// <summary>
        /// 5e-324 is the smallest positive double (double.Epsilon), so only a zero difference falls
        /// below it, and comparisons against it are effectively exact.
        /// </summary>
        internal static double TOLERANCE = 5e-324;

        /// <summary>
        /// Sizes are WPF device-independent units (1/96 inch), not typographic points.
        /// </summary>
        public const double FontSize = 12;
        public const double InformationFontSize = 13;
        public const double PinNameFontSize = 12;

        /// <summary>
        /// The property calls the factory on every read, so each access requests the image again
        /// rather than returning a stored instance.
        /// </summary>
        public static ImageSource Logo
        {
            get { return GuiFactory.StringToBitmapImage("Logo"); }
        }

        /// <summary>
        /// Colours are ARGB hex strings with FF alpha, meaning fully opaque. Each brush is one
        /// shared instance, so changing it recolours every element that uses it.
        /// </summary>
        public static SolidColorBrush TitleFontBrush = new SolidColorBrush(GuiFactory.StringToColor("#FF000080"));
        public static SolidColorBrush ElementFontBrush = new SolidColorBrush(GuiFactory.StringToColor("#FF800000"));
        public static SolidColorBrush WhiteBrush = new SolidColorBrush(GuiFactory.StringToColor("#FFFFFFFF"));
        public static SolidColorBrush TargetBrush = new SolidColorBrush(GuiFactory.StringToColor("#FFC0C0C0"));
        public static SolidColorBrush BorderBrushBrush = new SolidColorBrush(GuiFactory.StringToColor("#FFA0A0A0"));
        public static Color HeaderCellSourceColor = Colors.White;
        public static Color HeaderCellTargetColor = GuiFactory.StringToColor("#FFD5D5D5");
        /// <summary>
        /// This must stay below the two header colours: static initializers run top to bottom, and
        /// moving it above them would read default Color values. Points (0.5,0) to (0.5,1) in
        /// relative coordinates make a vertical fade, with the source colour at the top and the
        /// target at the bottom.
        /// </summary>
        public static LinearGradientBrush CellBackgroundBrush = new LinearGradientBrush(new GradientStopCollection
                                                                                         {
                                                                                             new GradientStop(HeaderCellSourceColor, 0),
                                                                                             new GradientStop(HeaderCellTargetColor, 1),
                                                                                         }, new Point(0.5, 0), new Point(0.5, 1));
        /// <summary>
        /// Stores the system brush object read once, when the type is initialized.
        /// </summary>
        public static SolidColorBrush TabItemBackgroundBrush = SystemColors.ControlBrush;
        public static SolidColorBrush ErrorBrush = new SolidColorBrush(Colors.Red);

        public static double CornerRadiusNumber = 3;
        /// <summary>
        /// Built from CornerRadiusNumber at initialization. CornerRadius is a struct, so
        /// reassigning the number later does not update this value.
        /// </summary>
        public static CornerRadius CornerRadius = new CornerRadius(CornerRadiusNumber);
        public static Thickness BorderThickness = new Thickness(1.5);
        /// <summary>
        /// A comma-separated fallback list: WPF uses Arial first and falls back to the later
        /// families for glyphs Arial lacks, such as CJK text.
        /// </summary>
        public static FontFamily FontFamily = new FontFamily("Arial, 微軟正黑體, Arial Unicode MS");

        /// <summary>
        /// Thickness order is left, top, right, bottom, so the -6 top value pulls text 6 units
        /// upward.
        /// </summary>
        public static Thickness TextBlockPadding = new Thickness(9, -6, 0, 0);
        public static Thickness HeaderPadding = new Thickness(3, 0, 3, 0);

        /// <summary>
        /// The filter follows the description|pattern pair layout, with the combined pair for all
        /// voice patterns first and then one pair per extension.
        /// </summary>
        internal static InvokerOpenFileDialog VoiceFileDialog(XmlDataProvider xmlDataProvider)
        {
            // A null label concatenates as empty text in C#, so a missing lookup still yields
            // "(patterns)|patterns" rather than failing.
            var filter = GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//VoiceFile") +
                         @"(" + string.Join(",", VoiceFileExtensions) + ")|" + string.Join(@";", VoiceFileExtensions);
            foreach (var extension in VoiceFileExtensions)
            {
                // Path.GetExtension on a pattern such as *.prj returns .prj; the regex then strips
                // every dot, and ToUpper gives PRJ.
                var fileExtension = Path.GetExtension(extension);
                if (fileExtension != null)
                {
                    // Appends one pair per type. For *.csv this gives "|CSV File(*.csv)|*.csv"
                    // when the localized File label reads File.
                    filter += string.Format(@"|{0} {2}({1})|{1}",
                                            Regex.Replace(fileExtension, @"[.]*", string.Empty).ToUpper(),
                                            extension, GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//File"));
                }
            }

            // DefaultExt gets every pattern joined by |, unlike the save dialogs, which get one
            // bare extension; the title falls back to empty when the label is missing.
            return new InvokerOpenFileDialog
                   {
                       Title =
                           GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//AddVoicesTitle") ?? string.Empty,
                       DefaultExt = string.Join("|", VoiceFileExtensions),
                       Filter = filter,
                   };
        }

        /// <summary>
        /// Same construction as VoiceFileDialog, using the MIDI patterns and the MidiFile and
        /// AddMidisTitle labels; a change to the filter format has to be repeated in each of these
        /// copies.
        /// </summary>
        internal static InvokerOpenFileDialog MidiFileDialog(XmlDataProvider xmlDataProvider)
        {
            var filter = GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//MidiFile") +
                         @"(" + string.Join(",", MidiFileExtensions) + ")|" + string.Join(@";", MidiFileExtensions);
            foreach (var extension in MidiFileExtensions)
            {
                var fileExtension = Path.GetExtension(extension);
                if (fileExtension != null)
                {
                    filter += string.Format(@"|{0} {2}({1})|{1}",
                                            Regex.Replace(fileExtension, @"[.]*", string.Empty).ToUpper(),
                                            extension, GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//File"));
                }
            }

            return new InvokerOpenFileDialog
                   {
                       Title =
                           GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//AddMidisTitle") ?? string.Empty,
                       DefaultExt = string.Join("|", MidiFileExtensions),
                       Filter = filter,
                   };
        }

        /// <summary>
        /// Envelope variant of the same filter build. With its single *.env pattern, the result is
        /// the combined pair followed by one ENV pair.
        /// </summary>
        internal static InvokerOpenFileDialog EnvFileDialog(XmlDataProvider xmlDataProvider)
        {
            var filter = GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//EnvelopeFile") +
                         @"(" + string.Join(",", EnvelopeExtensions) + ")|" + string.Join(@";", EnvelopeExtensions);
            foreach (var extension in EnvelopeExtensions)
            {
                var fileExtension = Path.GetExtension(extension);
                if (fileExtension != null)
                {
                    filter += string.Format(@"|{0} {2}({1})|{1}",
                                            Regex.Replace(fileExtension, @"[.]*", string.Empty).ToUpper(),
                                            extension, GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//File"));
                }
            }

            return new InvokerOpenFileDialog
                   {
                       Title =
                           GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//OpenEnvelopeTitle") ??
                           string.Empty,
                       DefaultExt = string.Join("|", EnvelopeExtensions),
                       Filter = filter,
                   };
        }

        /// <summary>
        /// Save dialog for sentences; its filter holds only the combined pair, with no per-type
        /// entries.
        /// </summary>
        internal static InvokeSaveFileDialog ExportSentenceDialog(XmlDataProvider xmlDataProvider)
        {
            var filter = GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//SentenceFile") + @"(" + string.Join(",", SentenceExtensions) + ")|" + string.Join(@";", SentenceExtensions);
            // DefaultExt is the first pattern's extension without its dot: *.csv becomes .csv,
            // then csv.
            return new InvokeSaveFileDialog
                   {
                       Title = GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//SaveSentencesTitle") ?? string.Empty,
                       DefaultExt = Path.GetExtension(SentenceExtensions[0]).TrimStart('.'),
                       Filter = filter,
                   };
        }

        /// <summary>
        /// Open counterpart of ExportSentenceDialog. It yields the combined "(*.csv)|*.csv" pair
        /// plus one CSV pair built in the loop.
        /// </summary>
        internal static InvokerOpenFileDialog ImportSentenceDialog(XmlDataProvider xmlDataProvider)
        {
            var filter = GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//SentenceFile") +
                         @"(" + string.Join(",", SentenceExtensions) + ")|" + string.Join(@";", SentenceExtensions);

            foreach (var extension in SentenceExtensions)
            {
                var fileExtension = Path.GetExtension(extension);
                if (fileExtension != null)
                {
                    filter += string.Format(@"|{0} {2}({1})|{1}",
                                            Regex.Replace(fileExtension, @"[.]*", string.Empty).ToUpper(),
                                            extension, GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//File"));
                }
            }

            return new InvokerOpenFileDialog
                   {
                       Title =
                           GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//OpenSentencesTitle") ??
                           string.Empty,
                       DefaultExt = string.Join("|", SentenceExtensions),
                       Filter = filter
                   };
        }

        /// <summary>
        /// Project open dialog using the ProjectFile label and OpenTitle; the single pattern adds
        /// one PRJ pair after the combined pair.
        /// </summary>
        internal static InvokerOpenFileDialog OpenProjectDialog(XmlDataProvider xmlDataProvider)
        {
            var filter = GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//ProjectFile") +
                         @"(" + string.Join(",", ProjectExtensions) + ")|" + string.Join(@";", ProjectExtensions);

            foreach (var extension in ProjectExtensions)
            {
                var fileExtension = Path.GetExtension(extension);
                if (fileExtension != null)
                {
                    filter += string.Format(@"|{0} {2}({1})|{1}",
                                            Regex.Replace(fileExtension, @"[.]*", string.Empty).ToUpper(),
                                            extension, GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//File"));
                }
            }

            return new InvokerOpenFileDialog
                   {
                       Title = GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//OpenTitle") ?? string.Empty,
                       DefaultExt = string.Join("|", ProjectExtensions),
                       Filter = filter
                   };
        }

        /// <summary>
        /// Project save dialog; DefaultExt becomes prj from the first project pattern, and the
        /// filter lists only the combined pair.
        /// </summary>
        internal static InvokeSaveFileDialog SaveProjectDialog(XmlDataProvider xmlDataProvider)
        {
            var filter = GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//ProjectFile") +
                         @"(" + string.Join(",", ProjectExtensions) + ")|" + string.Join(@";", ProjectExtensions);
            return new InvokeSaveFileDialog
                   {
                       Title = GuiFactory.GetXmlDataProviderString(xmlDataProvider, @"//SaveAsTitle") ?? string.Empty,
                       DefaultExt = Path.GetExtension(ProjectExtensions[0]).TrimStart('.'),
                       Filter = filter
                   };
        }
    }
}
