/*
 * Provides fixed lookups keyed by ChipSeries. GetChipSeries returns a ten-entry array of series,
 * GetVisualStudioEnable gives a yes/no flag for a series, and GetWindow maps a series to a new
 * editor window derived from MainWindowBase. The three lookups are independent of each other.
 * Several series that have a case in GetWindow are absent from GetChipSeries, so editing one list
 * leaves the others unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Gui.Wpf;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Core
{
    internal static class ChipSeriesWords
    {
        /// <summary>
        /// Expression-bodied, so each read allocates a fresh array; a caller can modify the result
        /// without affecting later reads.
        /// </summary>
        public static ChipSeries[] GetChipSeries => new[] {
            ChipSeries.NY3AD, ChipSeries.NY3AE, ChipSeries.NY3BC, ChipSeries.NY3CB, ChipSeries.NY3DB,
            ChipSeries.NY3PD, ChipSeries.NY3LA, ChipSeries.NY4AB, ChipSeries.NY4BB, ChipSeries.IxbeZo
        };

        /// <summary>
        /// Returns false only for NY3AA, NY3BA, NY3CA and NY3DA, and true for every other value,
        /// including one with no GetWindow case; for example, NY3AB gives true and NY3BA gives
        /// false.
        /// </summary>
        public static bool GetVisualStudioEnable(ChipSeries type) {
            return new List<ChipSeries> {
                ChipSeries.NY3AA, ChipSeries.NY3BA, ChipSeries.NY3CA, ChipSeries.NY3DA
            }.All(series => type != series);
        }

        /// <summary>
        /// The variants (NY3AD1, NY3AE1, NY3BD) share the editor window of their base series, and any series not
        /// listed gives null, so callers must check for null.
        /// </summary>
        public static MainWindowBase GetWindow(ChipSeries type) {
            // Each call constructs a new window, so two calls for the same series give two
            // separate instances.
            switch (type)
            {
                case ChipSeries.NY3AA:
                    return new NY3AAWindow();

                case ChipSeries.NY3AB:
                    return new NY3ABWindow();

                case ChipSeries.NY3AC:
                    return new NY3ACWindow();

                case ChipSeries.NY3AD:
                case ChipSeries.NY3AD1:
                    return new NY3ADWindow();

                case ChipSeries.NY3AE:
                case ChipSeries.NY3AE1:
                    return new NY3AEWindow();

                case ChipSeries.NY3BA:
                    return new NY3BAWindow();

                case ChipSeries.NY3BB:
                    return new NY3BBWindow();

                case ChipSeries.NY3BC:
                case ChipSeries.NY3BD:
                    return new NY3BCWindow();

                case ChipSeries.NY3CA:
                    return new NY3CAWindow();

                case ChipSeries.NY3CB:
                    return new NY3CBWindow();

                case ChipSeries.NY3PE:
                    return new NY3PEWindow();

                case ChipSeries.NY3DA:
                    return new NY3DAWindow();

                case ChipSeries.NY3DB:
                    return new NY3DBWindow();

                case ChipSeries.NY3PD:
                    return new NY3PDWindow();

                case ChipSeries.NY3LA:
                    return new NY3LAWindow();

                case ChipSeries.NY3MA:
                    return new NY3MAWindow();

                case ChipSeries.NY3WA:
                    return new NY3WAWindow();

                case ChipSeries.NY4AB:
                    return new NY4ABWindow();

                case ChipSeries.NY4BB:
                    return new NY4BBWindow();

                // IxbeZo maps to NY4PlusWindow rather than to a window class named after itself.
                case ChipSeries.IxbeZo:
                    return new NY4PlusWindow();

                default:
                    return null;
            }
        }
    }
}
