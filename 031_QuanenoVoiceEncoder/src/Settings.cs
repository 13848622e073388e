/*
 * Holds application-wide UI settings as statics: the embedded logo, an open-file dialog set up for
 * voice files with localized labels, the main window wrapped as a Windows Forms owner, the
 * registry key path, brushes and fonts. Labels come from the XmlLanguageDataProvider application
 * resource, so the dialog property reads them anew and builds a new dialog on each get.
 */
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Gui;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Quaneno.VoiceEncoder
{
    internal class Settings
    {
        /// <summary>
        /// Each get decodes a new bitmap; null when no "Logo" resource exists.
        /// </summary>
        public static ImageSource Logo { get { return StringToBitmapImage("Logo"); } }

        private static BitmapImage StringToBitmapImage(string data, int? decodePixelHeight = null, int? decodePixelWidth = null)
        {
            UnmanagedMemoryStream stream = Properties.Resources.ResourceManager.GetStream(data);
            if (stream == null) return null;
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = stream;
            if (decodePixelHeight.HasValue) image.DecodePixelHeight = decodePixelHeight.Value;
            if (decodePixelWidth.HasValue) image.DecodePixelWidth = decodePixelWidth.Value;
            image.EndInit();
            return image;
        }

        internal static readonly List<string> VoiceFileExtensions = new List<string>() { "*.wav", "*.telrevan", "*.nyw" };
        internal static InvokeOpenFileDialog VoiceFileDialog { get {
                // The first filter lists every extension together. For example, with the
                // "VoiceFile" text as label, it reads
                // "label(*.wav,*.telrevan,*.nyw)|*.wav;*.telrevan;*.nyw".
                var dialogFilter = $"{((System.Windows.Data.XmlDataProvider)Application.Current.Resources["XmlLanguageDataProvider"]).GetXmlDataProviderString("//VoiceFile")}({string.Join(",", VoiceFileExtensions)})|{string.Join(";", VoiceFileExtensions)}";
                // Each pattern then adds its own filter: "*.wav" gives extension ".wav", the dots
                // are stripped and the rest upper-cased, producing "|WAV label(*.wav)|*.wav".
                foreach (string item in VoiceFileExtensions)
                {
                    var extension = Path.GetExtension(item);
                    if (extension != default) dialogFilter += $"|{Regex.Replace(extension, @"[.]*", string.Empty).ToUpper()} {((System.Windows.Data.XmlDataProvider)Application.Current.Resources["XmlLanguageDataProvider"]).GetXmlDataProviderString("//File")}({item})|{item}";
                }
                return new InvokeOpenFileDialog() { DefaultExt = string.Join("|", VoiceFileExtensions), Filter = dialogFilter };
            } }
        /// <summary>
        /// Null when there is no current application or it has no main window yet.
        /// </summary>
        internal static System.Windows.Forms.IWin32Window GetWpf32Window { get { return Application.Current != default && Application.Current.MainWindow != default ? new Wpf32Window(Application.Current.MainWindow) : default; } }

        /// <summary>
        /// 5e-324 is the smallest positive double, the value of double.Epsilon.
        /// </summary>
        internal static double TOLERANCE = 5e-324;
        public const string KEYNAME_VOICENCODER = @"Software\Quaneno\Voice_Encoder";
        public const double FontSize = 12;
        /// <summary>
        /// Colors are ARGB hex; the leading FF makes each brush fully opaque.
        /// </summary>
        public static SolidColorBrush BackgroundBrush = new SolidColorBrush(GuiFactory.StringToColor("#FFF0F0F0"));
        public static SolidColorBrush DisabledBrush = new SolidColorBrush(GuiFactory.StringToColor("#FFAFAFAF"));
        public static SolidColorBrush ComboBoxForegroundBrush = new SolidColorBrush(GuiFactory.StringToColor("#FFFF8048"));
        /// <summary>
        /// The comma-separated names form a fallback chain: glyphs missing from the first font are
        /// taken from the next.
        /// </summary>
        public static FontFamily FontFamily = new FontFamily("Arial, 微軟正黑體, Arial Unicode MS");
        public static Typeface StepFilePathTypeface = new Typeface(FontFamily, FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
    }
}
