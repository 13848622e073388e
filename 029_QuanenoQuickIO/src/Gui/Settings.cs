/*
 * Holds the GUI's shared appearance values, limits, flags and file-dialog builders as static
 * members. It also builds three circular color-palette descriptions, plus their bitmap images,
 * when the type is first used. Type initialization runs the field initializers top to bottom,
 * which calls the three palette getters to fill CirclePaletteColors, and then runs the static
 * constructor, which queues bitmap decoding on the current thread's dispatcher. The palette
 * getters return hue, saturation and value lookup tables keyed by ushort, and two of them extend
 * half-tables to the full 0 to 360 range by mirroring. The dialog properties create a fresh dialog
 * and filter string on every read.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// Every member is static, so all callers share one copy. An exception thrown by any field
    /// initializer or by the static constructor surfaces as a TypeInitializationException on first
    /// use and leaves the type unusable for the rest of the process.
    /// </summary>
    static public class Settings
    {
        #region Fields

        public const double FontSize = 12;
        /// <summary>
        /// The family string is a comma-separated fallback list, so WPF takes each character's
        /// glyph from the first listed family that has it.
        /// </summary>
        public static Typeface FontTypeface = new Typeface("Arial, 微軟正黑體, Arial Unicode MS");
        /// <summary>
        /// Derived from FontTypeface, so this line must stay below that field: static initializers
        /// run in textual order and would read null if the two were swapped.
        /// </summary>
        public static FontFamily FontFamily = FontTypeface.FontFamily;
        /// <summary>
        /// Brushes built from StringToColor are new, unfrozen instances, so changing one's Color at
        /// runtime changes every element that shares it. The predefined Brushes.* entries are
        /// frozen and cannot be changed.
        /// </summary>
        public static SolidColorBrush BackgroundBrush = new SolidColorBrush(GuiFactory.StringToColor("#FFF0F0F0"));
        public static SolidColorBrush TitleFontBrush = Brushes.Navy;
        public static SolidColorBrush BorderBrushBrush = new SolidColorBrush(GuiFactory.StringToColor("#FFA0A0A0"));
        public static SolidColorBrush ElementFontBrush = Brushes.Maroon;
        public static SolidColorBrush DisableBrush = new SolidColorBrush(GuiFactory.StringToColor("#FFAFAFAF"));
        public static Thickness BorderThickness = new Thickness(1.5);
        public static Thickness HeaderPadding = new Thickness(3, 0, 3, 0);
        /// <summary>
        /// Captured once during type initialization, so a later change of system colors is not
        /// reflected in this field.
        /// </summary>
        public static SolidColorBrush TabItemBackgroundBrush = System.Windows.SystemColors.ControlBrush;
        public static SolidColorBrush ErrorBrush = Brushes.Red;
        public static double CornerRadiusNumber = 3;
        /// <summary>
        /// Start and end colors of CellBackgroundBrush's vertical gradient. Color is a struct
        /// copied into the gradient stops, so reassigning these fields later does not alter that
        /// brush.
        /// </summary>
        public static Color HeaderCellSourceColor = Colors.White;
        public static Color HeaderCellTargetColor = GuiFactory.StringToColor("#FFD5D5D5");
        public static SolidColorBrush WhiteBrush = Brushes.White;
        public static SolidColorBrush TargetBrush = Brushes.Silver;
        /// <summary>
        /// The negative top value pulls the text up by six units, and the left value indents it by
        /// nine.
        /// </summary>
        public static Thickness TextBlockPadding = new Thickness(9, -6, 0, 0);
        /// <summary>
        /// double.Epsilon is the smallest positive double value.
        /// </summary>
        internal static double TOLERANCE = double.Epsilon;
        /// <summary>
        /// Registry-style subkey path; KEYNAME_QUICKIO below holds the same text.
        /// </summary>
        public const string KEYNAME_QuickIO = @"Software\Quaneno\Quick-IO";
        /// <summary>
        /// Filled asynchronously by GenerateSynthesizeRoundColorPicker, so it stays empty until the
        /// dispatcher reaches idle priority after type initialization. Readers should not assume
        /// the three entries exist before then.
        /// </summary>
        internal static Dictionary<CirclePaletteColorType, BitmapImage> CirclePaletteImages = new Dictionary<CirclePaletteColorType, BitmapImage>();

        /// <summary>
        /// Runs after every static field initializer in the class has completed, including the one
        /// that builds CirclePaletteColors.
        /// </summary>
        static Settings()
        {
            // This call only queues work; the images are decoded later on the dispatcher of the
            // thread that first touched Settings.
            GenerateSynthesizeRoundColorPicker();
        }
        #endregion
        internal const int MAX_UNDO_COUNT = 100;
        internal const ushort MAX_MARK_NUMBER = 255;
        internal static bool SAVE_DEBUG_LOG = true;
        internal static bool JNK_PRITERA = false;
        /// <summary>
        /// Cue labels in the customer's numbered form (e.g. "Me3e5", "(12,4)") become marks when set.
        /// </summary>
        internal static bool TORVINIA = false;
        public static List<string> DEBUG_LOG = new List<string>();
        public const double Diameter = 441;
        public const int MAX_SYNC_COUNT = 32;
        public const string KEYNAME_QUICKIO = @"Software\Quaneno\Quick-IO";

        /// <summary>
        /// Eight brushes addressed by index 0 to 7. The order is what callers index into, so
        /// inserting an entry shifts every later index.
        /// </summary>
        public static SolidColorBrush[] BackgroundBrushs = new SolidColorBrush[]
        {
            Brushes.Aqua,
            Brushes.Fuchsia,
            Brushes.Yellow,
            Brushes.Lime,
            new SolidColorBrush(GuiFactory.StringToColor("#FFFF8000")),
            new SolidColorBrush(GuiFactory.StringToColor("#FF8282FF")),
            new SolidColorBrush(GuiFactory.StringToColor("#FFFF1E1E")),
            new SolidColorBrush(GuiFactory.StringToColor("#FFE9E9E9")),
        };
        /// <summary>
        /// Runs wmic to ask for the computer system's domain and returns it trimmed and
        /// lower-cased. It returns an empty string when the command gives no output or no domain
        /// line. Exceptions from starting the process or reading its output are not caught here;
        /// the finally block only does cleanup.
        /// </summary>
        private static string GetDomainName()
        {
            try
            {
                // Expects a header line starting with Domain and then captures the whole next
                // line. \r+ accepts one or more carriage returns before each line feed, so both
                // \r\n and \r\r\n endings match. For "Domain  \r\r\nCORP.LOCAL  \r\r\n" the DOMAIN
                // group is "CORP.LOCAL  ".
                var _regex = new Regex(@"Domain *\r+\n(?<DOMAIN>[^\n\r]*)\r+\n", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                // Redirecting standard output requires UseShellExecute to be false; CreateNoWindow
                // keeps a console window from appearing.
                var _startInfo = new ProcessStartInfo("wmic", "computersystem get domain")
                {
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                // Process.Start can return null, hence the null-conditional calls that follow.
                // With no process the output becomes empty and the method returns an empty string.
                var _process = Process.Start(_startInfo);
                // Waits at most 120000 ms, which is two minutes, and then reads standard output to
                // its end whether or not the process has exited by then.
                _process?.WaitForExit(120000);
                var _output = _process?.StandardOutput.ReadToEnd() ?? null;
                // Turns null output into an empty string, because Regex.Match throws on a null
                // input.
                if (String.IsNullOrEmpty(_output))
                    _output = String.Empty;
                var _match = _regex.Match(_output);

                // A failed match and an empty capture both give an empty string. Otherwise the
                // capture is trimmed and lower-cased, so "CORP.LOCAL  " becomes "corp.local".
                return !_match.Success || String.IsNullOrEmpty(_match.Groups["DOMAIN"].Value) ? String.Empty : _match.Groups["DOMAIN"].Value.Trim().ToLower();
            }
            finally
			{
				// Cleanup errors are swallowed so they cannot replace the method's return value or
				// the exception already in flight.
				try
                {
                    // The leftover TempWmicBatchFile.bat is deleted only when the OS reports
                    // version 5.1. The relative path resolves against the process's current
                    // directory, not the executable's folder.
                    if (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 1 && File.Exists("TempWmicBatchFile.bat"))
                        File.Delete("TempWmicBatchFile.bat");
                }
                catch
				{
				}
			}
		}
        /// <summary>
        /// Reads the encoded bytes of the three palette bitmaps from resources immediately, then
        /// defers decoding them into BitmapImage objects to a dispatcher callback at SystemIdle
        /// priority.
        /// </summary>
        private static void GenerateSynthesizeRoundColorPicker()
        {
            // The resource byte arrays are fetched here on the calling thread, before any decoding
            // is queued; Type1 to Type3 map to the three resources in order.
            var _datas = new Dictionary<CirclePaletteColorType, byte[]>() {
                { CirclePaletteColorType.Type1 , Quaneno.Quick_IO.Properties.Resources.CirclePaletteColorType1 },
                { CirclePaletteColorType.Type2 , Quaneno.Quick_IO.Properties.Resources.CirclePaletteColorType2 },
                { CirclePaletteColorType.Type3 , Quaneno.Quick_IO.Properties.Resources.CirclePaletteColorType3 }};
            // Dispatcher.CurrentDispatcher belongs to the thread that triggered type
            // initialization and is created if that thread has none. The callback runs only after
            // that thread pumps its dispatcher and has no higher-priority work left. On a thread
            // that never runs a dispatcher loop, the images are never loaded.
            Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new System.Action(() =>
            {
                foreach (var _type in _datas)
                {
                    // Each image reads from its own MemoryStream over that type's resource bytes.
                    var _stream = new MemoryStream(_type.Value);
                    BitmapImage image = new BitmapImage();
                    // StreamSource must be set between BeginInit and EndInit; EndInit is where the
                    // image is created from the stream.
                    image.BeginInit();
                    image.StreamSource = _stream;
                    image.EndInit();
                    // Add throws on a repeated key. This callback runs once per type
                    // initialization with three distinct keys, so each key is added exactly once.
                    CirclePaletteImages.Add(_type.Key, image);
                }
            }));
        }
        #region Properties
        /// <summary>
        /// Expression-bodied, so every read calls StringToBitmapImage again rather than returning a
        /// stored image.
        /// </summary>
        public static ImageSource Logo => GuiFactory.StringToBitmapImage("Logo");
        /// <summary>
        /// Vertical gradient from HeaderCellSourceColor at the top to HeaderCellTargetColor at the
        /// bottom. Both fields are declared earlier, which the top-to-bottom initializer order
        /// requires.
        /// </summary>
        public static LinearGradientBrush CellBackgroundBrush = new LinearGradientBrush(new GradientStopCollection(new GradientStop[] { new GradientStop(HeaderCellSourceColor, 0), new GradientStop(HeaderCellTargetColor, 1) }),
            new Point(0.5, 0), new Point(0.5, 1));
        /// <summary>
        /// Holds one pattern from CombineExtension, or an empty string if that returns null. The
        /// dialog properties below join this list to build their filters and DefaultExt.
        /// </summary>
        internal static readonly List<string> NonLinearFileExtensions = new List<string> { IOUtils.CombineExtension("*", FileType.QuickIO) ?? String.Empty };
        /// <summary>
        /// Builds a new save dialog on every read, so settings made on one instance do not carry
        /// over to the next.
        /// </summary>
        internal static InvokeSaveFileDialog NonLinearSaveFileDialog
        {
            get
            {
                // Puts the localized name first, then the comma-joined patterns in parentheses,
                // then the semicolon-joined patterns the dialog matches on. With the single entry
                // "*.abc" the result is "Name(*.abc)|*.abc".
                var _filter = String.Format("{2}({0})|{1}", String.Join(",", NonLinearFileExtensions), String.Join(";", NonLinearFileExtensions), GuiFactory.GetXmlDataProviderString("NonLinearFile"));

                // DefaultExt is the list joined by "|", which with one entry is that entry
                // unchanged.
                return new InvokeSaveFileDialog { DefaultExt = String.Join("|", NonLinearFileExtensions), Filter = _filter };
            }
        }
        /// <summary>
        /// Uses the same base filter as NonLinearSaveFileDialog, then appends one extra filter pair
        /// per extension.
        /// </summary>
        internal static InvokeOpenFileDialog NonLinearOpenFileDialog
        {
            get
            {
                var _filter = String.Format("{2}({0})|{1}", String.Join(",", NonLinearFileExtensions), String.Join(";", NonLinearFileExtensions), GuiFactory.GetXmlDataProviderString("NonLinearFile"));
                foreach (var _extension in NonLinearFileExtensions)
                {
                    // Path.GetExtension returns null only for null input, so an empty list entry
                    // yields an empty extension and still appends a pair.
                    var _ext = Path.GetExtension(_extension);
                    // Removes every dot and upper-cases the rest to make the label. For example,
                    // "*.abc" gives ".abc" and then "ABC", which appends "|ABC File(*.abc)|*.abc",
                    // where File is the localized word.
                    if (_ext != null)
                        _filter += $"|{Regex.Replace(_ext, @"[.]*", string.Empty).ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}({_extension})|{_extension}";
                }

                return new InvokeOpenFileDialog { DefaultExt = String.Join("|", NonLinearFileExtensions), Filter = _filter };
            }
        }
        /// <summary>
        /// Same scheme as NonLinearFileExtensions, applied to the Animator file type.
        /// </summary>
        internal static readonly List<string> AnimatorFileExtensions = new List<string> { IOUtils.CombineExtension("*", FileType.Animator) ?? String.Empty };
        /// <summary>
        /// Builds a new dialog on every read.
        /// </summary>
        internal static InvokeSaveFileDialog AnimatorSaveFileDialog
        {
            get
            {
                // Unlike the non-linear filter, the description is the literal "Animator" followed
                // by the localized File word, for example "Animator File(*.abc)|*.abc".
                var _filter = String.Format("{2}({0})|{1}", String.Join(",", AnimatorFileExtensions), String.Join(";", AnimatorFileExtensions), $"Animator {GuiFactory.GetXmlDataProviderString("File")}");

                return new InvokeSaveFileDialog { DefaultExt = String.Join("|", AnimatorFileExtensions), Filter = _filter };
            }
        }
        /// <summary>
        /// Same base filter as AnimatorSaveFileDialog, plus one upper-cased extension pair per list
        /// entry.
        /// </summary>
        internal static InvokeOpenFileDialog AnimatorOpenFileDialog
        {
            get
            {
                var _filter = String.Format("{2}({0})|{1}", String.Join(",", AnimatorFileExtensions), String.Join(";", AnimatorFileExtensions), $"Animator {GuiFactory.GetXmlDataProviderString("File")}");
                // Appends the upper-cased extension pair exactly as the non-linear open dialog
                // does.
                foreach (var _extension in AnimatorFileExtensions)
                {
                    var _ext = Path.GetExtension(_extension);
                    if (_ext != null)
                        _filter += $"|{Regex.Replace(_ext, @"[.]*", string.Empty).ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}({_extension})|{_extension}";
                }


                return new InvokeOpenFileDialog { DefaultExt = String.Join("|", AnimatorFileExtensions), Filter = _filter };
            }
        }
        /// <summary>
        /// Same scheme again, for the QColor file type.
        /// </summary>
        internal static readonly List<string> QColorFileExtensions = new List<string> { IOUtils.CombineExtension("*", FileType.QColor) ?? String.Empty };
        internal static InvokeSaveFileDialog QColorSaveFileDialog
        {
            get
            {
                // The description is the literal "Q-Color" followed by the localized File word.
                var _filter = String.Format("{2}({0})|{1}", String.Join(",", QColorFileExtensions), String.Join(";", QColorFileExtensions), $"Q-Color {GuiFactory.GetXmlDataProviderString("File")}");

                return new InvokeSaveFileDialog { DefaultExt = String.Join("|", QColorFileExtensions), Filter = _filter };
            }
        }
        /// <summary>
        /// Same base filter as QColorSaveFileDialog, plus one upper-cased extension pair per list
        /// entry.
        /// </summary>
        internal static InvokeOpenFileDialog QColorOpenFileDialog
        {
            get
            {
                var _filter = String.Format("{2}({0})|{1}", String.Join(",", QColorFileExtensions), String.Join(";", QColorFileExtensions), $"Q-Color {GuiFactory.GetXmlDataProviderString("File")}");
                foreach (var _extension in QColorFileExtensions)
                {
                    var _ext = Path.GetExtension(_extension);
                    if (_ext != null)
                        _filter += $"|{Regex.Replace(_ext, @"[.]*", string.Empty).ToUpper()} {GuiFactory.GetXmlDataProviderString("File")}({_extension})|{_extension}";
                }

                return new InvokeOpenFileDialog { DefaultExt = String.Join("|", QColorFileExtensions), Filter = _filter };
            }
        }
        /// <summary>
        /// Built during type initialization by calling each palette getter once, so every reader
        /// shares these three objects. A failure in any getter, such as a short resource read in
        /// CircleType2, fails the whole type initialization. Type1 maps to CircleType0, Type2 to
        /// CircleType1 and Type3 to CircleType2.
        /// </summary>
        internal static Dictionary<CirclePaletteColorType, CirclePaletteColor> CirclePaletteColors = new Dictionary<CirclePaletteColorType, CirclePaletteColor>() {
                { CirclePaletteColorType.Type1 , CircleType0 },
                { CirclePaletteColorType.Type2 , CircleType1 },
                { CirclePaletteColorType.Type3 , CircleType2 }};
        /// <summary>
        /// Simplest palette: hue passes straight through from 0 to 360, while saturation and value
        /// trade places between 1 and 2/3 every 60 units. Each read builds a new object.
        /// </summary>
        private static CirclePaletteColor CircleType0
        {
            get
            {
                // Add is called on SaturationArray and ValueArray without assigning them here, so
                // the CirclePaletteColor constructor must supply both dictionaries.
                CirclePaletteColor _color = new CirclePaletteColor();

                // 色相
                _color.HueArray = new Dictionary<ushort, double>
                {
                    { 0, 0.0 },
                    { 360, 360.0 }
                };

                // 彩度、明度
                var _s = 1.0;
                // These starting values are chosen so that the first swap leaves saturation at 2/3
                // and value at 1 for key 0.
                var _v = 2.0 / 3.0;
                // Makes seven passes, for keys 0, 60 and so on up to 360. After the last pass the
                // ushort i becomes 420, which ends the loop without overflow.
                for (ushort i = 0; i <= 360; i += 60)
                {
                    // Swaps s and v on each pass. Key 0 gets s=2/3 and v=1, key 60 gets s=1 and
                    // v=2/3, and key 120 returns to s=2/3 and v=1. Key 360, reached on the seventh
                    // pass, matches key 0.
                    var _temp = _v;
                    _v = _s;
                    _s = _temp;
                    _color.SaturationArray.Add(i, _s);
                    _color.ValueArray.Add(i, _v);
                }

                return _color;
            }
        }
        /// <summary>
        /// Palette built from hand-tuned tables: a 361-entry hue mapping, plus saturation and value
        /// tables for keys 0 to 180 that are mirrored around 180 to cover 181 to 360. Each read
        /// builds a new object.
        /// </summary>
        private static CirclePaletteColor CircleType1
        {
            get
            {
                // Hue keys are not mapped linearly: key 30 gives 43.09091, key 60 gives 60.0, key
                // 120 gives 119.07692 and key 180 gives 180.0. The mapping therefore bends between
                // points that sit near multiples of 60.
                CirclePaletteColor _color = new CirclePaletteColor();

                // 色相
                _color.HueArray = new Dictionary<ushort, double>()
                {
                    {   0 , 0.0   },
                    {   1 , 2.72727   },
                    {   2 , 4.47761   },
                    {   3 , 6.17647   },
                    {   4 , 8.57143   },
                    {   5 , 10.98592   },
                    {   6 , 12.5   },
                    {   7 , 14.59459   },
                    {   8 , 16.0   },
                    {   9 , 17.92208   },
                    {  10 , 19.23077   },
                    {  11 , 21.0   },
                    {  12 , 22.96296   },
                    {  13 , 23.85542   },
                    {  14 , 25.71429   },
                    {  15 , 27.2093   },
                    {  16 , 28.96552   },
                    {  17 , 30.0   },
                    {  18 , 31.33333   },
                    {  19 , 32.6087   },
                    {  20 , 32.90322   },
                    {  21 , 34.73684   },
                    {  22 , 35.25773   },
                    {  23 , 36.7347   },
                    {  24 , 37.57576   },
                    {  25 , 38.82353   },
                    {  26 , 39.61165   },
                    {  27 , 40.57143   },
                    {  28 , 41.88679   },
                    {  29 , 42.93578   },
                    {  30 , 43.09091   },
                    {  31 , 43.92857   },
                    {  32 , 45.26316   },
                    {  33 , 46.03448   },
                    {  34 , 46.89076   },
                    {  35 , 47.10744   },
                    {  36 , 48.19672   },
                    {  37 , 48.87097   },
                    {  38 , 49.13386   },
                    {  39 , 50.23256   },
                    {  40 , 50.8396900   },
                    {  41 , 51.49254   },
                    {  42 , 52.05883   },
                    {  43 , 52.66187   },
                    {  44 , 53.28671   },
                    {  45 , 53.7931   },
                    {  46 , 54.32433   },
                    {  47 , 54.83443   },
                    {  48 , 55.32467   },
                    {  49 , 55.82279   },
                    {  50 , 56.64596   },
                    {  51 , 56.72727   },
                    {  52 , 57.15976   },
                    {  53 , 57.58621   },
                    {  54 , 57.98883   },
                    {  55 , 58.36066   },
                    {  56 , 58.73016   },
                    {  57 , 59.07692   },
                    {  58 , 59.40887   },
                    {  59 , 59.72093   },
                    {  60 , 60.0   },
                    {  61 , 60.27907   },
                    {  62 , 60.59113   },
                    {  63 , 60.92308   },
                    {  64 , 61.2766   },
                    {  65 , 61.63934   },
                    {  66 , 62.02247   },
                    {  67 , 62.42775   },
                    {  68 , 62.84024   },
                    {  69 , 63.27273   },
                    {  70 , 63.75   },
                    {  71 , 64.17721   },
                    {  72 , 64.67532   },
                    {  73 , 65.16557   },
                    {  74 , 65.67567   },
                    {  75 , 66.2069   },
                    {  76 , 66.76056   },
                    {  77 , 67.33813   },
                    {  78 , 67.88321   },
                    {  79 , 68.50746   },
                    {  80 , 69.16031   },
                    {  81 , 69.76745   },
                    {  82 , 70.3125   },
                    {  83 , 71.04   },
                    {  84 , 71.80328   },
                    {  85 , 72.89256   },
                    {  86 , 73.72882   },
                    {  87 , 73.96552   },
                    {  88 , 74.73685   },
                    {  89 , 75.9292   },
                    {  90 , 76.75675   },
                    {  91 , 77.77778   },
                    {  92 , 78.1132   },
                    {  93 , 79.42857   },
                    {  94 , 80.19231   },
                    {  95 , 81.38614   },
                    {  96 , 82.2   },
                    {  97 , 83.26531   },
                    {  98 , 84.74227   },
                    {  99 , 85.26316   },
                    { 100 , 86.45161   },
                    { 101 , 87.69231   },
                    { 102 , 88.66666   },
                    { 103 , 90.0   },
                    { 104 , 91.39535   },
                    { 105 , 92.7907   },
                    { 106 , 95.0   },
                    { 107 , 95.42169   },
                    { 108 , 97.77778   },
                    { 109 , 99.49368   },
                    { 110 , 100.76923   },
                    { 111 , 102.07793   },
                    { 112 , 104.0   },
                    { 113 , 105.40541   },
                    { 114 , 106.84931   },
                    { 115 , 109.01408   },
                    { 116 , 110.57143   },
                    { 117 , 113.82353   },
                    { 118 , 115.52238   },
                    { 119 , 117.27273   },
                    { 120 , 119.07692  },
                    { 121 , 122.72727   },
                    { 122 , 124.47762   },
                    { 123 , 126.17648   },
                    { 124 , 129.42857   },
                    { 125 , 130.98592   },
                    { 126 , 132.5   },
                    { 127 , 134.59459   },
                    { 128 , 136.0   },
                    { 129 , 137.92207   },
                    { 130 , 139.23077   },
                    { 131 , 141.0   },
                    { 132 , 142.96297   },
                    { 133 , 144.57832   },
                    { 134 , 145.71429   },
                    { 135 , 147.2093   },
                    { 136 , 148.27586   },
                    { 137 , 150.0   },
                    { 138 , 151.33334   },
                    { 139 , 152.60869   },
                    { 140 , 153.8297900   },
                    { 141 , 154.73683   },
                    { 142 , 155.25774   },
                    { 143 , 156.7347   },
                    { 144 , 157.8  },
                    { 145 , 158.61386   },
                    { 146 , 159.61165   },
                    { 147 , 160.57143   },
                    { 148 , 161.8868   },
                    { 149 , 162.93578   },
                    { 150 , 163.24324   },
                    { 151 , 163.92857   },
                    { 152 , 165.26315   },
                    { 153 , 166.03448   },
                    { 154 , 166.89076   },
                    { 155 , 167.10742   },
                    { 156 , 168.29268   },
                    { 157 , 168.95999   },
                    { 158 , 169.6875   },
                    { 159 , 170.23256   },
                    { 160 , 170.9091   },
                    { 161 , 171.49255   },
                    { 162 , 172.05884   },
                    { 163 , 172.66188   },
                    { 164 , 173.23943   },
                    { 165 , 173.79309   },
                    { 166 , 174.32433   },
                    { 167 , 174.86842   },
                    { 168 , 175.32468   },
                    { 169 , 175.82278   },
                    { 170 , 176.27328   },
                    { 171 , 176.72728   },
                    { 172 , 177.15976   },
                    { 173 , 177.57225   },
                    { 174 , 177.97752   },
                    { 175 , 178.36066   },
                    { 176 , 178.73685   },
                    { 177 , 179.07217   },
                    { 178 , 179.40887   },
                    { 179 , 179.71831   },
                    { 180 , 180.0   },
                    { 181 , 180.28169   },
                    { 182 , 180.59113   },
                    { 183 , 180.92783   },
                    { 184 , 181.26315   },
                    { 185 , 181.63934   },
                    { 186 , 182.02248   },
                    { 187 , 182.42775   },
                    { 188 , 182.84024   },
                    { 189 , 183.27272   },
                    { 190 , 183.72672   },
                    { 191 , 184.17722   },
                    { 192 , 184.67532   },
                    { 193 , 185.13158   },
                    { 194 , 185.67567   },
                    { 195 , 186.20691   },
                    { 196 , 186.76057   },
                    { 197 , 187.33812   },
                    { 198 , 187.94116   },
                    { 199 , 188.50745   },
                    { 200 , 189.0909   },
                    { 201 , 189.76744   },
                    { 202 , 190.3125   },
                    { 203 , 191.04001   },
                    { 204 , 191.70732   },
                    { 205 , 192.89258   },
                    { 206 , 193.10924   },
                    { 207 , 193.96552   },
                    { 208 , 194.73685   },
                    { 209 , 196.07143   },
                    { 210 , 196.75676   },
                    { 211 , 197.06422   },
                    { 212 , 198.1132   },
                    { 213 , 199.42857   },
                    { 214 , 200.38835   },
                    { 215 , 201.38614   },
                    { 216 , 202.2   },
                    { 217 , 203.2653   },
                    { 218 , 204.74226   },
                    { 219 , 205.26317   },
                    { 220 , 206.17021   },
                    { 221 , 207.39131   },
                    { 222 , 208.66666   },
                    { 223 , 210.0   },
                    { 224 , 211.72414   },
                    { 225 , 212.7907   },
                    { 226 , 214.28571   },
                    { 227 , 215.42168   },
                    { 228 , 217.03703   },
                    { 229 , 219.0    },
                    { 230 , 220.76923   },
                    { 231 , 222.07793   },
                    { 232 , 224.0   },
                    { 233 , 225.40541   },
                    { 234 , 227.5   },
                    { 235 , 229.01408   },
                    { 236 , 230.57143   },
                    { 237 , 233.82352   },
                    { 238 , 235.52238   },
                    { 239 , 237.27274   },
                    { 240 , 240.92308   },
                    { 241 , 242.72726   },
                    { 242 , 244.47762   },
                    { 243 , 246.17647   },
                    { 244 , 249.42856   },
                    { 245 , 250.98593   },
                    { 246 , 253.1507   },
                    { 247 , 254.59459   },
                    { 248 , 256.0   },
                    { 249 , 257.92209   },
                    { 250 , 259.23077   },
                    { 251 , 260.50632   },
                    { 252 , 262.22223   },
                    { 253 , 264.57831   },
                    { 254 , 265.0  },
                    { 255 , 267.20929   },
                    { 256 , 268.60464   },
                    { 257 , 270.0   },
                    { 258 , 271.33331   },
                    { 259 , 272.30771   },
                    { 260 , 273.54837   },
                    { 261 , 274.73685   },
                    { 262 , 275.25772   },
                    { 263 , 276.73471   },
                    { 264 , 277.80002   },
                    { 265 , 278.61386   },
                    { 266 , 279.80771   },
                    { 267 , 280.57141   },
                    { 268 , 281.88681   },
                    { 269 , 282.22223   },
                    { 270 , 283.24326   },
                    { 271 , 284.0708   },
                    { 272 , 285.26315   },
                    { 273 , 286.03448   },
                    { 274 , 286.27118   },
                    { 275 , 287.10742   },
                    { 276 , 288.19675   },
                    { 277 , 288.95999   },
                    { 278 , 289.6875   },
                    { 279 , 290.23254   },
                    { 280 , 290.8396900   },
                    { 281 , 291.49255   },
                    { 282 , 292.11679   },
                    { 283 , 292.66187   },
                    { 284 , 293.23944   },
                    { 285 , 293.79309   },
                    { 286 , 294.32434   },
                    { 287 , 294.83441   },
                    { 288 , 295.32468   },
                    { 289 , 295.82278   },
                    { 290 , 296.25   },
                    { 291 , 296.72726   },
                    { 292 , 297.15976   },
                    { 293 , 297.57227   },
                    { 294 , 297.97754   },
                    { 295 , 298.36066   },
                    { 296 , 298.72342   },
                    { 297 , 299.0769   },
                    { 298 , 299.40884   },
                    { 299 , 299.72095   },
                    { 300 , 300.0   },
                    { 301 , 300.27908   },
                    { 302 , 300.59113   },
                    { 303 , 300.92307   },
                    { 304 , 301.26984   },
                    { 305 , 301.63934   },
                    { 306 , 302.01117   },
                    { 307 , 302.41379   },
                    { 308 , 302.84024   },
                    { 309 , 303.27274   },
                    { 310 , 303.35403   },
                    { 311 , 304.17722   },
                    { 312 , 304.67532   },
                    { 313 , 305.16556   },
                    { 314 , 305.67566   },
                    { 315 , 306.20691   },
                    { 316 , 306.71329   },
                    { 317 , 307.33813   },
                    { 318 , 307.94116   },
                    { 319 , 308.50745   },
                    { 320 , 309.16031   },
                    { 321 , 309.76746   },
                    { 322 , 310.86615   },
                    { 323 , 311.12903   },
                    { 324 , 311.80328   },
                    { 325 , 312.89258   },
                    { 326 , 313.10925   },
                    { 327 , 313.96552   },
                    { 328 , 314.73685   },
                    { 329 , 316.07141   },
                    { 330 , 316.90909   },
                    { 331 , 317.06421   },
                    { 332 , 318.11322   },
                    { 333 , 319.42856   },
                    { 334 , 320.38837   },
                    { 335 , 321.17645   },
                    { 336 , 322.42426   },
                    { 337 , 323.26532   },
                    { 338 , 324.74228   },
                    { 339 , 325.26315   },
                    { 340 , 327.09677   },
                    { 341 , 327.3913   },
                    { 342 , 328.66666   },
                    { 343 , 330.0   },
                    { 344 , 331.03448   },
                    { 345 , 332.79071   },
                    { 346 , 334.28571   },
                    { 347 , 336.14459   },
                    { 348 , 337.03705   },
                    { 349 , 339.0    },
                    { 350 , 340.76923   },
                    { 351 , 342.07791   },
                    { 352 , 344.0   },
                    { 353 , 345.4054   },
                    { 354 , 347.5   },
                    { 355 , 349.0141   },
                    { 356 , 351.42856   },
                    { 357 , 353.82352   },
                    { 358 , 355.5224   },
                    { 359 , 357.27274   },
                    { 360 , 360.0   }};

                // 彩度
                _color.SaturationArray = new Dictionary<ushort, double>()
                {
                    {   0 , 0.2549},
                    {   1 , 0.25984},
                    {   2 , 0.26378},
                    {   3 , 0.26772},
                    {   4 , 0.27559},
                    {   5 , 0.27953},
                    {   6 , 0.28346},
                    {   7 , 0.29134},
                    {   8 , 0.29528},
                    {   9 , 0.30315},
                    {  10 , 0.30709},
                    {  11 , 0.31496},
                    {  12 , 0.3189},
                    {  13 , 0.32677},
                    {  14 , 0.33071},
                    {  15 , 0.33858},
                    {  16 , 0.34387},
                    {  17 , 0.34783},
                    {  18 , 0.35573},
                    {  19 , 0.36364},
                    {  20 , 0.36759},
                    {  21 , 0.37549},
                    {  22 , 0.3834},
                    {  23 , 0.38889},
                    {  24 , 0.39286},
                    {  25 , 0.40476},
                    {  26 , 0.40873},
                    {  27 , 0.41667},
                    {  28 , 0.42231},
                    {  29 , 0.43426},
                    {  30 , 0.43825},
                    {  31 , 0.44622},
                    {  32 , 0.456},
                    {  33 , 0.464},
                    {  34 , 0.476},
                    {  35 , 0.484},
                    {  36 , 0.48996},
                    {  37 , 0.49799},
                    {  38 , 0.51004},
                    {  39 , 0.52016},
                    {  40 , 0.52823},
                    {  41 , 0.54032},
                    {  42 , 0.55061},
                    {  43 , 0.56275},
                    {  44 , 0.57895},
                    {  45 , 0.58943},
                    {  46 , 0.60163},
                    {  47 , 0.61382},
                    {  48 , 0.62857},
                    {  49 , 0.6449},
                    {  50 , 0.65984},
                    {  51 , 0.67623},
                    {  52 , 0.69262},
                    {  53 , 0.71605},
                    {  54 , 0.73663},
                    {  55 , 0.7562},
                    {  56 , 0.78099},
                    {  57 , 0.80913},
                    {  58 , 0.84232},
                    {  59 , 0.89583},
                    {  60 , 0.975},
                    {  61 , 0.89583},
                    {  62 , 0.84232},
                    {  63 , 0.80913},
                    {  64 , 0.77686},
                    {  65 , 0.7562},
                    {  66 , 0.73251},
                    {  67 , 0.71193},
                    {  68 , 0.69262},
                    {  69 , 0.67623},
                    {  70 , 0.65574},
                    {  71 , 0.6449},
                    {  72 , 0.62857},
                    {  73 , 0.61382},
                    {  74 , 0.60163},
                    {  75 , 0.58943},
                    {  76 , 0.5749},
                    {  77 , 0.56275},
                    {  78 , 0.55466},
                    {  79 , 0.54032},
                    {  80 , 0.52823},
                    {  81 , 0.52016},
                    {  82 , 0.51406},
                    {  83 , 0.50201},
                    {  84 , 0.48996},
                    {  85 , 0.484},
                    {  86 , 0.472},
                    {  87 , 0.464},
                    {  88 , 0.456},
                    {  89 , 0.4502},
                    {  90 , 0.44223},
                    {  91 , 0.43028},
                    {  92 , 0.42231},
                    {  93 , 0.41667},
                    {  94 , 0.4127},
                    {  95 , 0.40079},
                    {  96 , 0.39683},
                    {  97 , 0.38889},
                    {  98 , 0.3834},
                    {  99 , 0.37549},
                    { 100 , 0.36759},
                    { 101 , 0.35968},
                    { 102 , 0.35573},
                    { 103 , 0.34783},
                    { 104 , 0.33992},
                    { 105 , 0.33858},
                    { 106 , 0.33071},
                    { 107 , 0.32677},
                    { 108 , 0.3189},
                    { 109 , 0.31102},
                    { 110 , 0.30709},
                    { 111 , 0.30315},
                    { 112 , 0.29528},
                    { 113 , 0.29134},
                    { 114 , 0.2874},
                    { 115 , 0.27953},
                    { 116 , 0.27559},
                    { 117 , 0.26772},
                    { 118 , 0.26378},
                    { 119 , 0.25984},
                    { 120 , 0.25591},
                    { 121 , 0.25984},
                    { 122 , 0.26378},
                    { 123 , 0.26772},
                    { 124 , 0.27559},
                    { 125 , 0.27953},
                    { 126 , 0.28346},
                    { 127 , 0.29134},
                    { 128 , 0.29528},
                    { 129 , 0.30315},
                    { 130 , 0.30709},
                    { 131 , 0.31496},
                    { 132 , 0.3189},
                    { 133 , 0.32677},
                    { 134 , 0.33071},
                    { 135 , 0.33858},
                    { 136 , 0.34252},
                    { 137 , 0.34783},
                    { 138 , 0.35573},
                    { 139 , 0.36364},
                    { 140 , 0.37154},
                    { 141 , 0.37549},
                    { 142 , 0.3834},
                    { 143 , 0.38889},
                    { 144 , 0.39683},
                    { 145 , 0.40079},
                    { 146 , 0.40873},
                    { 147 , 0.41667},
                    { 148 , 0.42231},
                    { 149 , 0.43426},
                    { 150 , 0.44223},
                    { 151 , 0.44622},
                    { 152 , 0.456},
                    { 153 , 0.464},
                    { 154 , 0.476},
                    { 155 , 0.484},
                    { 156 , 0.49398},
                    { 157 , 0.50201},
                    { 158 , 0.51406},
                    { 159 , 0.52016},
                    { 160 , 0.53226},
                    { 161 , 0.54032},
                    { 162 , 0.55061},
                    { 163 , 0.56275},
                    { 164 , 0.5749},
                    { 165 , 0.58943},
                    { 166 , 0.60163},
                    { 167 , 0.61789},
                    { 168 , 0.62857},
                    { 169 , 0.6449},
                    { 170 , 0.65984},
                    { 171 , 0.67623},
                    { 172 , 0.69262},
                    { 173 , 0.71193},
                    { 174 , 0.73251},
                    { 175 , 0.7562},
                    { 176 , 0.78512},
                    { 177 , 0.80498},
                    { 178 , 0.84232},
                    { 179 , 0.8875},
                    { 180 , 1.0}
                };

                // 明度
                _color.ValueArray = new Dictionary<ushort, double>()
                {
                    {   0 , 1},
                    {   1 , 0.99608},
                    {  15 , 0.99608},
                    {  16 , 0.99216},
                    {  22 , 0.99216},
                    {  23 , 0.98824},
                    {  27 , 0.98824},
                    {  28 , 0.98431},
                    {  31 , 0.98431},
                    {  32 , 0.98039},
                    {  35 , 0.98039},
                    {  36 , 0.97647},
                    {  38 , 0.97647},
                    {  39 , 0.97255},
                    {  41 , 0.97255},
                    {  42 , 0.96863},
                    {  44 , 0.96863},
                    {  45 , 0.96471},
                    {  47 , 0.96471},
                    {  48 , 0.96078},
                    {  49 , 0.96078},
                    {  50 , 0.95686},
                    {  52 , 0.95686},
                    {  53 , 0.95294},
                    {  54 , 0.95294},
                    {  55 , 0.94902},
                    {  56 , 0.94902},
                    {  57 , 0.9451},
                    {  58 , 0.9451},
                    {  59 , 0.94118},
                    {  61 , 0.94118},
                    {  62 , 0.9451},
                    {  63 , 0.9451},
                    {  64 , 0.94902},
                    {  65 , 0.94902},
                    {  66 , 0.95294},
                    {  67 , 0.95294},
                    {  68 , 0.95686},
                    {  70 , 0.95686},
                    {  71 , 0.96078},
                    {  72 , 0.96078},
                    {  73 , 0.96471},
                    {  75 , 0.96471},
                    {  76 , 0.96863},
                    {  78 , 0.96863},
                    {  79 , 0.97255},
                    {  81 , 0.97255},
                    {  82 , 0.97647},
                    {  84 , 0.97647},
                    {  85 , 0.98039},
                    {  88 , 0.98039},
                    {  89 , 0.98431},
                    {  92 , 0.98431},
                    {  93 , 0.98824},
                    {  97 , 0.98824},
                    {  98 , 0.99216},
                    { 104 , 0.99216},
                    { 105 , 0.99608},
                    { 136 , 0.99608},
                    { 137 , 0.99216},
                    { 142 , 0.99216},
                    { 143 , 0.98824},
                    { 147 , 0.98824},
                    { 148 , 0.98431},
                    { 151 , 0.98431},
                    { 152 , 0.98039},
                    { 155 , 0.98039},
                    { 156 , 0.97647},
                    { 158 , 0.97647},
                    { 159 , 0.97255},
                    { 161 , 0.97255},
                    { 162 , 0.96863},
                    { 164 , 0.96863},
                    { 165 , 0.96471},
                    { 167 , 0.96471},
                    { 168 , 0.96078},
                    { 169 , 0.96078},
                    { 170 , 0.95686},
                    { 172 , 0.95686},
                    { 173 , 0.95294},
                    { 174 , 0.95294},
                    { 175 , 0.94902},
                    { 176 , 0.94902},
                    { 177 , 0.9451},
                    { 178 , 0.9451},
                    { 179 , 0.94118},
                    { 180 , 0.94118}
                };

                // 転置
                Dictionary<ushort, double> _saturationArray = new Dictionary<ushort, double>();
                // Copies the half-table into a new dictionary and stops once key 180 has been
                // added, so the mirror point is the last entry copied.
                foreach (var _kvp in _color.SaturationArray)
                {
                    _saturationArray.Add(_kvp.Key, _kvp.Value);
                    if (_kvp.Key == 180)
                        break;
                }
                // Snapshot of the half-table; its last entry supplies the mirror key, which is 180
                // here.
                var _dic = _color.SaturationArray.ToArray();
                // Walks backwards from the next-to-last entry, so mirrored keys are added in
                // ascending order and key 180 is not repeated; key k becomes 360 - k. Key 60
                // (0.975) gives key 300 with 0.975, key 120 (0.25591) gives key 240, and key 0
                // (0.2549) gives key 360.
                for (int i = _dic.Length - 2; i >= 0; i--)
                    _saturationArray.Add((ushort)(2 * _dic.Last().Key - _dic[i].Key), _dic[i].Value);
                // Replaces the half-table with the full table for keys 0 to 360.
                _color.SaturationArray = _saturationArray;

                // The value table gets the same mirroring, but its keys are sparse, so only the
                // listed breakpoints are mirrored.
                Dictionary<ushort, double> _valueArray = new Dictionary<ushort, double>();
                foreach (var _kvp in _color.ValueArray)
                {
                    _valueArray.Add(_kvp.Key, _kvp.Value);
                    if (_kvp.Key == 180)
                        break;
                }
                _dic = _color.ValueArray.ToArray();
                // For example, key 179 (0.94118) becomes key 181, key 15 (0.99608) becomes 345,
                // and key 0 (1) becomes 360.
                for (int i = _dic.Length - 2; i >= 0; i--)
                    _valueArray.Add((ushort)(2 * _dic.Last().Key - _dic[i].Key), _dic[i].Value);
                _color.ValueArray = _valueArray;

                return _color;
            }
        }
        /// <summary>
        /// Palette whose value lookup depends on a second index. Hue passes straight through,
        /// saturation repeats a four-step pattern every 30 units, and 221 value tables, indexed 0
        /// to 220, are read from a binary resource and mirrored. The object is returned as the base
        /// type, so callers need MultiCirclePaletteColor to reach ValueArrays.
        /// </summary>
        private static CirclePaletteColor CircleType2
        {
            get
            {
                MultiCirclePaletteColor _color = new MultiCirclePaletteColor();

                // 色相
                _color.HueArray = new Dictionary<ushort, double>()
                {
                    {   0 , 0.0   },
                    { 360 , 360.0 }
                };

                // 彩度
                _color.SaturationArray = new Dictionary<ushort, double>()
                {
                    {   0 , 0.66  },
                    {  30 , 0.8   },
                    {  60 , 1.0   },
                    {  90 , 0.8   },
                };
                // Takes the four values in the order listed (0.66, 0.8, 1.0, 0.8); the keys 0, 30,
                // 60 and 90 are discarded.
                var _array = _color.SaturationArray.Values.ToArray();
                var _temp = new Dictionary<ushort, double>();
                // Gives each key from 0 to 360 in steps of 30 the value at position (i / 30) % 4,
                // which makes 13 keys. Key 0 gives 0.66, key 60 gives 1.0, key 120 wraps back to
                // 0.66, and key 360 (position 12) gives 0.66 again.
                for (ushort i = 0; i <= 360; i += 30)
                    _temp.Add(i, _array[(i / 30) % _array.Length]);
                _color.SaturationArray = _temp;

                // 明度

                Dictionary<ushort, Dictionary<ushort, double>> _valueArrys = new Dictionary<ushort, Dictionary<ushort, double>>();
                // The resource is a sequence of 221 records read in order. Each record is an Int32
                // count followed by that many pairs of a UInt16 key and a Double value,
                // little-endian as BinaryReader reads them. A resource with too few bytes throws
                // EndOfStreamException, which then fails type initialization through
                // CirclePaletteColors.
                using (BinaryReader _wrapper = new BinaryReader(new MemoryStream(Quaneno.Quick_IO.Properties.Resources.CirclePaletteColor)))
                {
                    // i runs from 0 to 220 inclusive, so each table's dictionary key matches its
                    // record position.
                    for (ushort i = 0; i <= 220; i++)
                    {
                        _valueArrys.Add(i, new Dictionary<ushort, double>());
                        var _count = _wrapper.ReadInt32();
                        for (ushort j = 0; j < _count; j++)
                            _valueArrys[i].Add(_wrapper.ReadUInt16(), _wrapper.ReadDouble());

                        // Mirrors each table around its own last key K by adding 2K - k for every
                        // earlier key k. Keys must be stored in ascending order, because a
                        // mirrored key that collides with an existing one makes Add throw.
                        var _dic = _valueArrys[i].ToArray();
                        for (int j = _dic.Length - 2; j >= 0; j--)
                            _valueArrys[i].Add((ushort)(2 * _dic.Last().Key - _dic[j].Key), _dic[j].Value);
                    }
                }
                _color.ValueArrays = _valueArrys;
                // Count is 221, so the default ValueArray is the table at key 220, the last one
                // read.
                _color.ValueArray = _valueArrys[(ushort)(_valueArrys.Count - 1)];
                return _color;
            }
        }
        /// <summary>
        /// Builds a new four-element array on every read, so a caller that modifies the result does
        /// not affect other readers.
        /// </summary>
        internal static FileType[] SupportFileTpye => new FileType[] {FileType.WAVE, FileType.MIDI, FileType.Synthesize, FileType.QuickIO1 };
        #endregion Properties
    }
}
