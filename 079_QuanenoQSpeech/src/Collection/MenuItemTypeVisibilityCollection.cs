using System.Collections.Generic;
using System.Windows;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Collection
{
    /// <summary>
    /// Menu items shown for some series only: per item, the visibility of the listed series and
    /// the default for the others.
    /// </summary>
    internal class MenuItemTypeVisibilityCollection : Dictionary<MenuItemType, MenuItemTypeVisibilityCollection.SeriesVisibility>
    {
        internal MenuItemTypeVisibilityCollection()
        {
            // The core has a demo build (a copy of the project for the NY4 player) for NY3LA only.
            this[MenuItemType.Demo] = new SeriesVisibility(Visibility.Collapsed) { [ChipSeries.NY3LA] = Visibility.Visible };
        }

        internal class SeriesVisibility : Dictionary<ChipSeries, Visibility>
        {
            internal SeriesVisibility(Visibility defaultValue)
            {
                DefaultValue = defaultValue;
            }

            internal Visibility DefaultValue { get; }
        }
    }
}
