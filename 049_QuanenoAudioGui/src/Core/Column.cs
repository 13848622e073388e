/*
 * Holds a column's displayed type and its visibility as two option objects, starting as the
 * file-name column and collapsed; both properties are get-only, so the option objects cannot be
 * replaced.
 */
using System.Windows;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Core
{
    public class Column : NotifyData
    {
        public Column()
        {
            this.Title = new BaseOption<ColumnType>(ColumnType.FileName, true);
            this.Visibility = new BaseOption<Visibility>(System.Windows.Visibility.Collapsed, true);
        }

        public BaseOption<ColumnType> Title { get; }
        public BaseOption<Visibility> Visibility { get; }
    }
}
