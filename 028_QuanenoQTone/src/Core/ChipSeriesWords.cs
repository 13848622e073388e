using Quaneno.Gui.Wpf;
using Quaneno.QTone.Gui;
using System;

namespace Quaneno.QTone.Core
{
    internal static class ChipSeriesWords
    {
        /// <summary>
        /// A new array is returned on each access, so callers cannot change a shared list.
        /// </summary>
        public static ChipSeries[] GetChipSeries => new[]{ ChipSeries.A
                                                         , ChipSeries.B
                                                         , ChipSeries.C
                                                         , ChipSeries.D };

        /// <summary>
        /// Every series listed above returns true. Any other value returns false.
        /// </summary>
        public static Boolean GetVisualStudioEnable(ChipSeries type)
        {
            switch (type)
            {
                case ChipSeries.A:
                case ChipSeries.B:
                case ChipSeries.C:
                case ChipSeries.D:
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
                case ChipSeries.A:
                    return new NY2AAWindow();
                case ChipSeries.B:
                    return new NY2BAWindow();
                case ChipSeries.C:
                    return new NY2CAWindow();
                case ChipSeries.D:
                    return new NY2DAWindow();

                default:
                    return null;
            }
        }
    }
}
