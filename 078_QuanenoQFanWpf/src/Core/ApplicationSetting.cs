using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Quaneno.Core;
using Quaneno.QFan.Wpf.Properties;

namespace Quaneno.QFan.Wpf.Core
{
    /// <summary>
    /// Static wrapper over Settings.Default. Setters only change the in-memory value; nothing is
    /// stored on disk until Save is called.
    /// </summary>
    public static class ApplicationSetting
    {
        /// <summary>
        /// Any exception while writing the settings file is swallowed.
        /// </summary>
        public static void Save()
        {
            try
            {
                Settings.Default.Save();
            }
            catch
            {
                // Save failed, ignore
            }
        }

        public static string ProjectDirectory
        {
            get => Settings.Default.ProjectDirectory;
            set => Settings.Default.ProjectDirectory = value;
        }

        public static string ImportDirectory
        {
            get => Settings.Default.ImportDirectory;
            set => Settings.Default.ImportDirectory = value;
        }

        /// <summary>
        /// The chip last chosen; a stored name no chip has gives Rom64k.
        /// </summary>
        public static MaskRomId DefaultChip
        {
            get => Enum.TryParse(Settings.Default.DefaultChip, out MaskRomId id) ? id : MaskRomId.Rom64k;
            set => Settings.Default.DefaultChip = value.ToString();
        }

        public static bool SingleColor
        {
            get => Settings.Default.SingleColor;
            set => Settings.Default.SingleColor = value;
        }

        /// <summary>
        /// Motor speed used for builds in engineer mode.
        /// </summary>
        public static int RPM
        {
            get => Settings.Default.RPM;
            set => Settings.Default.RPM = value;
        }

        /// <summary>
        /// Colour reduction of the last image import.
        /// </summary>
        public static ViewModel.ImportImage.ColorMode ColorMode
        {
            get => Enum.TryParse(Settings.Default.ColorMode, out ViewModel.ImportImage.ColorMode mode) ? mode : ViewModel.ImportImage.ColorMode.Full;
            set => Settings.Default.ColorMode = value.ToString();
        }

        /// <summary>
        /// Brightness threshold of the last mono image import.
        /// </summary>
        public static int Threshold
        {
            get => Settings.Default.Threshold;
            set => Settings.Default.Threshold = value;
        }

        /// <summary>
        /// Font of the text import; null until one is chosen.
        /// </summary>
        public static FontFamily TextFont
        {
            get => string.IsNullOrEmpty(Settings.Default.TextFont) ? null : new FontFamily(Settings.Default.TextFont);
            set => Settings.Default.TextFont = value?.Source ?? string.Empty;
        }

        public static int FontSize
        {
            get => Settings.Default.FontSize;
            set => Settings.Default.FontSize = value;
        }

        public static bool FontBold
        {
            get => Settings.Default.FontBold;
            set => Settings.Default.FontBold = value;
        }

        public static bool FontItalic
        {
            get => Settings.Default.FontItalic;
            set => Settings.Default.FontItalic = value;
        }

        public static Color FontColor
        {
            get
            {
                try
                {
                    return (Color)ColorConverter.ConvertFromString(Settings.Default.FontColor);
                }
                catch
                {
                    return Colors.White;
                }
            }
            set => Settings.Default.FontColor = value.ToString();
        }

        /// <summary>
        /// The chips offered in the chip dialog, by series tab: every chip of the chip database
        /// whose family Q-Fan builds for.
        /// </summary>
        public static IDictionary<MaskRomId, ChipFilter> Filter
        {
            get
            {
                var series = new Dictionary<ChipFamily, string>
                {
                    { ChipFamily.NY4A, "NY4" },
                    { ChipFamily.NY5A, "NY5" },
                    { ChipFamily.IxbeZo, "NY5Q" },
                    { ChipFamily.NY8A, "NY8" },
                    { ChipFamily.NY8, "NY8" },
                    { ChipFamily.NX1, "NX1" },
                    { ChipFamily.NX11, "NX1" },
                    { ChipFamily.NX12, "NX1" },
                    { ChipFamily.NX13, "NX1" },
                    { ChipFamily.NX1EF, "NX1EF" },
                };
                var filter = new Dictionary<MaskRomId, ChipFilter>();
                foreach (var body in MaskRomManager.GetBodies(new ChipFamily[0]).OfType<IMicronMaskRom>())
                {
                    if (series.TryGetValue(body.Family, out string name) && !filter.ContainsKey(body.Id))
                    {
                        filter[body.Id] = new ChipFilter() { Visible = true, Series = name, Background = "White" };
                    }
                }
                return filter;
            }
        }
    }

    /// <summary>
    /// How the chip dialog shows a chip: whether at all, on which series tab, on what colour.
    /// </summary>
    public class ChipFilter
    {
        public bool Visible { get; set; }

        public string Series { get; set; }

        public string Background { get; set; }
    }
}
