/*
 * Maps each chip series to what the program offers for it. GetChipSeries lists the four series
 * NY2A to NY2D, GetVisualStudioEnable returns true only for those four, and GetWindow builds a new
 * window of the matching type on each call, or null for any other value.
 */
using Quaneno.Gui.Wpf;
using Quaneno.QTone.Gui;
using System;

namespace Quaneno.QTone.Core
{
    internal static class ChipSeriesWords
    {
        /// <summary>
        /// Expression-bodied, so every read builds a fresh array; a caller changing its copy does
        /// not affect later reads.
        /// </summary>
        public static ChipSeries[] GetChipSeries => new[]{ ChipSeries.NY2A
                                                         , ChipSeries.NY2B
                                                         , ChipSeries.NY2C
                                                         , ChipSeries.NY2D };

        /// <summary>
        /// Its cases repeat the list in GetChipSeries, so a series added to one must be added here
        /// too for the two to agree.
        /// </summary>
        public static Boolean GetVisualStudioEnable(ChipSeries type)
        {
            switch (type)
            {
                case ChipSeries.NY2A:
                case ChipSeries.NY2B:
                case ChipSeries.NY2C:
                case ChipSeries.NY2D:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// 獲得視窗
        /// </summary>
        /// <param name="type"></param>
        public static MainWindowBase GetWindow(ChipSeries type)
        {
            switch (type)
            {
                case ChipSeries.NY2A:
                    return new NY2AAWindow();
                case ChipSeries.NY2B:
                    return new NY2BAWindow();
                case ChipSeries.NY2C:
                    return new NY2CAWindow();
                case ChipSeries.NY2D:
                    return new NY2DAWindow();

                // Callers receive null for a series outside the four and must check before showing
                // the window.
                default:
                    return null;
            }
        }
    }
}
