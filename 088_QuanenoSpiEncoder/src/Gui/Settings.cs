/*
 * Gathers the editor's shared GUI settings in static members: font sizes and weights, brushes,
 * thickness and corner values, character-class patterns and lists of file-extension patterns. Each
 * file-dialog property builds a new dialog on every read from one of those lists. Open dialogs get
 * a combined pair listing all patterns, followed by one pair per pattern, while save dialogs get
 * only the per-pattern pairs. Filter labels are looked up with GuiFactory.GetXmlDataProviderString
 * at read time. GetWpf32Window hands the WPF main window to Windows Forms APIs as an IWin32Window.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using MessageBox = System.Windows.MessageBox;

namespace Quaneno.SpiEncoder.Gui
{
    public class Settings
    {
        /// <summary>
        /// This is a verbatim literal, so the backslashes stay single separators in the key name.
        /// </summary>
        public const string KEYNAME_SPIENCODER = @"Software\Quaneno\SPI_Encoder";

        public const double FontSize = 12;

        public const double TitleFontSize = 13;

        public const double InformationFontSize = 13;

        internal const int MAX_UNDO_COUNT = 100;

        public const int BYTE_PER_LINE = 16;

        internal static double TOLERANCE = double.Epsilon;

        public static string ProjectExtension = "spiprj";

        public static bool LimitShowUi = false;

        public static bool WarningToError = false;
        /// <summary>
        /// These brushes are public mutable fields. Styles such as DataGridStyle copy the current
        /// reference when they are built, so reassigning a field afterwards only affects styles
        /// created later.
        /// </summary>
        public static SolidColorBrush TitleFontBrush = System.Windows.Media.Brushes.Navy;
        public static SolidColorBrush ElementFontBrush = System.Windows.Media.Brushes.Maroon;
        public static SolidColorBrush WhiteBrush = System.Windows.Media.Brushes.White;
        public static SolidColorBrush TargetBrush = System.Windows.Media.Brushes.Silver;
        public static SolidColorBrush TabItemBackgroundBrush = SystemColors.ControlBrush;
        /// <summary>
        /// Static initializers run once, in textual order, on first use of Settings. If
        /// GuiFactory.StringToColor throws here, the failure surfaces as a
        /// TypeInitializationException on any later access to the class.
        /// </summary>
        public static SolidColorBrush BorderBrushBrush = new SolidColorBrush(GuiFactory.StringToColor("#FFA0A0A0"));
        public static SolidColorBrush ErrorBrush = new SolidColorBrush(System.Windows.Media.Colors.Red);
        public static SolidColorBrush DisabledBrush = new SolidColorBrush(GuiFactory.StringToColor("#FFAFAFAF"));
        public static SolidColorBrush BackgroundBrush = new SolidColorBrush(GuiFactory.StringToColor("#FFF0F0F0"));
        public static double CornerRadiusNumber = 3;
        /// <summary>
        /// WPF treats the comma-separated names as a fallback chain: glyphs missing from Arial are
        /// looked up in the next families, in order.
        /// </summary>
        public static FontFamily FontFamily = new FontFamily("Arial, 微軟正黑體, Arial Unicode MS");
        public static FontWeight FontWeight = FontWeights.Bold;
        public static Thickness BorderThickness = new Thickness(1.5);
        public static Thickness TextBlockPadding = new Thickness(9, 0, 0, 0);
        /// <summary>
        /// CornerRadiusNumber must stay declared above this line. Static fields initialize top to
        /// bottom, so moving it below would build the radius from 0 instead of 3.
        /// </summary>
        public static CornerRadius CornerRadius = new CornerRadius(CornerRadiusNumber);
        public static System.Windows.Visibility ACTION_SETTING_VISIBILITY = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// The image is not cached: every read calls GuiFactory.StringToBitmapImage again.
        /// </summary>
        public static ImageSource Logo
        {
            get => GuiFactory.StringToBitmapImage("Logo");
        }

        /// <summary>
        /// Each pattern is a negated character class that matches one character outside its set.
        /// This one allows hex digits, x/X and k/K; the padding pattern adds '.', and the
        /// file-length pattern adds m/M.
        /// </summary>
        internal static string ALIGNMENT_REGEX = "[^0-9A-Fa-fxXkK]";

        internal static string PADDING_REGEX = "[^0-9A-Fa-fxXkK.]";

        internal static string NEW_USER_DEFINED_FILE_LENGTH_REGEX = "[^0-9A-Fa-fxXkKmM]";

        /// <summary>
        /// The default-value patterns leave out k/K, so only hex digits and x/X fall outside a
        /// match.
        /// </summary>
        internal static string NEW_USER_DEFINED_FILE_DEFAULT_VALUE_REGEX = "[^0-9A-Fa-fxX]";

        internal static string HEX_EDITOR_PADDING_LENGTH_REGEX = "[^0-9A-Fa-fxXkK]";

        internal static string HEX_EDITOR_PADDING_DEFAULT_VALUE_REGEX = "[^0-9A-Fa-fxX]";

        /// <summary>
        /// The fields are readonly but the lists are not. Code that adds to them changes every
        /// dialog built afterwards, since the dialog properties read the lists on each call.
        /// </summary>
        internal static readonly List<String> VoiceFileExtensions = new List<String>() {
            IOUtils.CombineExtension("*", FileType.PCM),
            IOUtils.CombineExtension("*", FileType.WAVE),
            IOUtils.CombineExtension("*", FileType.WMA),
            IOUtils.CombineExtension("*", FileType.MP3)
        };

        internal static readonly List<String> MidiFileExtensions = new List<String>() {
            IOUtils.CombineExtension("*", FileType.MIDI)
        };

        internal static readonly List<String> QMidiDatabaseFileExtensions = new List<string>() {
            IOUtils.CombineExtension("*", FileType.QMIDIDATABASE)
        };

        internal static readonly List<String> ActionFileExtensions = new List<string>() {
            IOUtils.CombineExtension("*", FileType.ACTION)
        };

        internal static readonly List<string> LEDStripFileExtensions = new List<string>() {
            IOUtils.CombineExtension("*", FileType.SPI),
            IOUtils.CombineExtension("*", FileType.LED)
        };

        /// <summary>
        /// The list is created empty, and UserDefinedFileDialog iterates it, so while it stays
        /// empty that dialog gets no per-extension pairs.
        /// </summary>
        internal static readonly List<string> ResourceFileExtensions = new List<string>();

        internal static readonly List<string> CyberonVoiceRecognitionFileExtensions = new List<string> {
            IOUtils.CombineExtension("*", FileType.VCODATA)
        };

        internal static readonly List<string> SentenceFileExtensions = new List<string> {
            IOUtils.CombineExtension("*", FileType.SPI)
        };

        /// <summary>
        /// This is a literal pattern rather than a CombineExtension result;
        /// UserDefinedSaveFileDialog turns it into 'HEX &lt;File label&gt;(*.hex)|*.hex'.
        /// </summary>
        internal static readonly List<string> UserDefinedFileExtensions = new List<string>() {
            "*.hex"
        };

        /// <summary>
        /// Builds a fresh dialog on each read, so changes made to one instance never reach the
        /// next. For patterns '*.a' and '*.b', label L and file label F, the filter becomes
        /// 'L(*.a,*.b)|*.a;*.b|A F(*.a)|*.a|B F(*.b)|*.b': the first pair accepts every pattern,
        /// then one pair per pattern follows.
        /// </summary>
        internal static InvokerOpenFileDialog VoiceFileDialog
        {
            get
            {
                // Inside the parenthesized description the patterns are joined with commas for
                // display. The pattern half is joined with semicolons, which dialog filter syntax
                // uses to accept several patterns.
                string filter = $"{GuiFactory.GetXmlDataProviderString("VoiceFile")}({string.Join(",", VoiceFileExtensions)})|{string.Join(";", VoiceFileExtensions)}";

                foreach (var extension in VoiceFileExtensions)
                {
                    // Path.GetExtension returns the text from the last dot, such as '.hex' for
                    // '*.hex', and returns null only when given null.
                    var ext = System.IO.Path.GetExtension(extension);

                    if (ext != null)
                    {
                        // The regex strips every dot and ToUpper builds the pair's label, so
                        // '.hex' becomes 'HEX'.
                        filter += $"|{Regex.Replace(ext, "[.]*", string.Empty).ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}({extension})|{extension}";
                    }
                }

                return new InvokerOpenFileDialog()
                {
                    DefaultExt = string.Join("|", VoiceFileExtensions),
                    Filter = filter
                };
            }
        }

        /// <summary>
        /// Uses the same filter scheme as VoiceFileDialog, built from MidiFileExtensions with the
        /// MIDIFile label.
        /// </summary>
        internal static InvokerOpenFileDialog MidiFileDialog
        {
            get
            {
                string filter = $"{GuiFactory.GetXmlDataProviderString("MIDIFile")}({string.Join(",", MidiFileExtensions)})|{string.Join(";", MidiFileExtensions)}";

                foreach (var extension in MidiFileExtensions)
                {
                    var ext = System.IO.Path.GetExtension(extension);

                    if (ext != null)
                    {
                        filter += $"|{Regex.Replace(ext, "[.]*", string.Empty).ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}({extension})|{extension}";
                    }
                }

                return new InvokerOpenFileDialog()
                {
                    DefaultExt = string.Join("|", VoiceFileExtensions),
                    Filter = filter
                };
            }
        }

        /// <summary>
        /// Uses the same scheme over QMidiDatabaseFileExtensions, with the DatabaseFile label.
        /// </summary>
        internal static InvokerOpenFileDialog QMidiDatabaseFileDialog
        {
            get
            {
                string filter = $"{GuiFactory.GetXmlDataProviderString("DatabaseFile")}({string.Join(",", QMidiDatabaseFileExtensions)})|{string.Join(";", QMidiDatabaseFileExtensions)}";

                foreach (var extension in QMidiDatabaseFileExtensions)
                {
                    var ext = System.IO.Path.GetExtension(extension);

                    if (ext != null)
                    {
                        filter += $"|{Regex.Replace(ext, "[.]*", string.Empty).ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}({extension})|{extension}";
                    }
                }

                return new InvokerOpenFileDialog()
                {
                    DefaultExt = string.Join("|", QMidiDatabaseFileExtensions),
                    Filter = filter
                };
            }
        }

        /// <summary>
        /// Uses the same scheme over ActionFileExtensions.
        /// </summary>
        internal static InvokerOpenFileDialog ActionFileDialog
        {
            get
            {
                string filter = $"{GuiFactory.GetXmlDataProviderString("ActionFile")}({string.Join(",", ActionFileExtensions)})|{string.Join(";", ActionFileExtensions)}";

                foreach (var extension in ActionFileExtensions)
                {
                    var ext = System.IO.Path.GetExtension(extension);

                    if (ext != null)
                    {
                        filter += $"|{Regex.Replace(ext, "[.]*", string.Empty).ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}({extension})|{extension}";
                    }
                }

                return new InvokerOpenFileDialog()
                {
                    DefaultExt = string.Join("|", ActionFileExtensions),
                    Filter = filter
                };
            }
        }

        /// <summary>
        /// Uses the same scheme over LEDStripFileExtensions. With two patterns, the combined pair
        /// accepts both and is followed by two single-pattern pairs.
        /// </summary>
        internal static InvokerOpenFileDialog LEDStripFileDialog
        {
            get
            {
                string filter = $"{GuiFactory.GetXmlDataProviderString("LEDStripFile")}({string.Join(",", LEDStripFileExtensions)})|{string.Join(";", LEDStripFileExtensions)}";

                foreach (var extension in LEDStripFileExtensions)
                {
                    var ext = System.IO.Path.GetExtension(extension);

                    if (ext != null)
                    {
                        filter += $"|{Regex.Replace(ext, "[.]*", string.Empty).ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}({extension})|{extension}";
                    }
                }

                return new InvokerOpenFileDialog()
                {
                    DefaultExt = string.Join("|", LEDStripFileExtensions),
                    Filter = filter
                };
            }
        }

        /// <summary>
        /// The first pair accepts every file through '*.*'. Extra pairs come only from
        /// ResourceFileExtensions, not from UserDefinedFileExtensions.
        /// </summary>
        internal static InvokerOpenFileDialog UserDefinedFileDialog
        {
            get
            {
                string filter = $"{GuiFactory.GetXmlDataProviderString("UserDefinedFile")}|*.*";

                foreach (var extension in ResourceFileExtensions)
                {
                    var ext = System.IO.Path.GetExtension(extension);

                    if (ext != null)
                    {
                        filter += $"|{Regex.Replace(ext, "[.]*", string.Empty).ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}({extension})|{extension}";
                    }
                }

                return new InvokerOpenFileDialog()
                {
                    DefaultExt = string.Join("|", ResourceFileExtensions),
                    Filter = filter
                };
            }
        }

        /// <summary>
        /// Uses the same scheme over CyberonVoiceRecognitionFileExtensions.
        /// </summary>
        internal static InvokerOpenFileDialog CyberonVoiceRecognitionFileDialog
        {
            get
            {
                string filter = $"{GuiFactory.GetXmlDataProviderString("CyberonVoiceRecognitionFile")}({string.Join(",", CyberonVoiceRecognitionFileExtensions)})|{string.Join(";", CyberonVoiceRecognitionFileExtensions)}";

                foreach (var extension in CyberonVoiceRecognitionFileExtensions)
                {
                    var ext = System.IO.Path.GetExtension(extension);

                    if (ext != null)
                    {
                        filter += $"|{Regex.Replace(ext, "[.]*", string.Empty).ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}({extension})|{extension}";
                    }
                }

                return new InvokerOpenFileDialog()
                {
                    DefaultExt = string.Join("|", CyberonVoiceRecognitionFileExtensions),
                    Filter = filter
                };
            }
        }

        /// <summary>
        /// Save dialogs skip the combined pair and the leading bar, so the filter starts directly
        /// with the first per-pattern pair.
        /// </summary>
        internal static InvokeSaveFileDialog QMidiDatabaseSaveFileDialog
        {
            get
            {
                string filter = string.Empty;

                foreach (var extension in QMidiDatabaseFileExtensions)
                {
                    var ext = System.IO.Path.GetExtension(extension);

                    if (ext != null)
                    {
                        filter += $"{Regex.Replace(ext, "[.]*", string.Empty).ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}({extension})|{extension}";
                    }
                }


                return new InvokeSaveFileDialog()
                {
                    DefaultExt = string.Join("|", QMidiDatabaseFileExtensions),
                    Filter = filter
                };
            }
        }

        /// <summary>
        /// Uses the same save-dialog scheme over SentenceFileExtensions.
        /// </summary>
        internal static InvokeSaveFileDialog SentenceSaveFileDialog
        {
            get
            {
                string filter = string.Empty;

                foreach (var extension in SentenceFileExtensions)
                {
                    var ext = System.IO.Path.GetExtension(extension);

                    if (ext != null)
                    {
                        filter += $"{Regex.Replace(ext, "[.]*", string.Empty).ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}({extension})|{extension}";
                    }
                }

                return new InvokeSaveFileDialog()
                {
                    DefaultExt = string.Join("|", SentenceFileExtensions),
                    Filter = filter
                };
            }
        }

        internal static InvokeSaveFileDialog UserDefinedSaveFileDialog
        {
            get
            {
                string filter = string.Empty;

                foreach (var extension in UserDefinedFileExtensions)
                {
                    var ext = System.IO.Path.GetExtension(extension);

                    if (ext != null)
                    {
                        filter += $"{Regex.Replace(ext, "[.]*", string.Empty).ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}({extension})|{extension}";
                    }
                }

                return new InvokeSaveFileDialog()
                {
                    DefaultExt = string.Join("|", UserDefinedFileExtensions),
                    Filter = filter
                };
            }
        }

        /// <summary>
        /// Uses the same open-dialog scheme as SectionFileDialog, but with the SentenceFile label.
        /// </summary>
        internal static InvokerOpenFileDialog SentenceFileDialog
        {
            get
            {
                string filter = $"{GuiFactory.GetXmlDataProviderString("SentenceFile")}({string.Join(",", SentenceFileExtensions)})|{string.Join(";", SentenceFileExtensions)}";

                foreach (var extension in SentenceFileExtensions)
                {
                    var ext = System.IO.Path.GetExtension(extension);

                    if (ext != null)
                    {
                        filter += $"|{Regex.Replace(ext, "[.]*", string.Empty).ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}({extension})|{extension}";
                    }
                }

                return new InvokerOpenFileDialog()
                {
                    DefaultExt = string.Join("|", SentenceFileExtensions),
                    Filter = filter
                };
            }
        }

        /// <summary>
        /// VoiceSectionFileDialog and ActionSectionFileDialog differ only in the label key passed
        /// to SectionFileDialog; both filter on SentenceFileExtensions.
        /// </summary>
        internal static InvokerOpenFileDialog VoiceSectionFileDialog
        {
            get => SectionFileDialog("VoiceSectionFile");
        }

        internal static InvokerOpenFileDialog ActionSectionFileDialog
        {
            get => SectionFileDialog("ActionSectionFile");
        }

        /// <summary>
        /// fileName is a lookup key for GuiFactory.GetXmlDataProviderString, used as the combined
        /// pair's label, not a file path. The per-pattern pairs still use the 'File' label.
        /// </summary>
        private static InvokerOpenFileDialog SectionFileDialog(string fileName)
        {
            string filter = $"{GuiFactory.GetXmlDataProviderString(fileName)}({string.Join(",", SentenceFileExtensions)})|{string.Join(";", SentenceFileExtensions)}";

            foreach (var extension in SentenceFileExtensions)
            {
                var ext = System.IO.Path.GetExtension(extension);

                if (ext != null)
                {
                    filter += $"|{Regex.Replace(ext, "[.]*", string.Empty).ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}({extension})|{extension}";
                }
            }

            return new InvokerOpenFileDialog()
            {
                DefaultExt = string.Join("|", SentenceFileExtensions),
                Filter = filter
            };
        }

        /// <summary>
        /// Returns a new list on each read: ToList copies VoiceFileExtensions, then the MP3 pattern
        /// is appended to the copy. Callers may change the result without touching the shared list.
        /// </summary>
        internal static List<String> DropVoiceFileExtensions
        {
            get
            {
                var extensions = VoiceFileExtensions.ToList();

                extensions.Add(IOUtils.CombineExtension("*", FileType.MP3));

                return extensions;
            }
        }

        /// <summary>
        /// Returns null when there is no current WPF Application or it has no MainWindow yet, so
        /// callers must accept a null owner.
        /// </summary>
        internal static IWin32Window GetWpf32Window
        {
            get
            {
                if (System.Windows.Application.Current == null || System.Windows.Application.Current.MainWindow == null)
                {
                    return null;
                }

                // Each read wraps the main window in a new Wpf32Window, so Windows Forms APIs that
                // expect an IWin32Window owner can take it.
                return new Wpf32Window(System.Windows.Application.Current.MainWindow);
            }
        }
    }
}
