using System.ComponentModel;
using System.Windows;

namespace Quaneno.OTP_Writing_Times.Core
{
    /// <summary>
    /// 列項目クラス
    /// </summary>
    public class Column : NotifyData
    {
        /// <summary>
        /// 題名プロパティ
        /// </summary>
        public BaseOption<ColumnType> Title { get; private set; } = new BaseOption<ColumnType>(ColumnType.Filename, true);
        /// <summary>
        /// 表示状態プロパティ
        /// </summary>
        public BaseOption<Visibility> Visibility { get; private set; } = new BaseOption<Visibility>(System.Windows.Visibility.Collapsed, true);
        /// <summary>
        /// ツールチッププロパティ
        /// </summary>
        public BaseOption<string> ToolTip { get; private set; } = new BaseOption<string>(string.Empty, true);
        /// <summary>
        /// 昇順、降順表示値プロパティ
        /// </summary>
        public BaseOption<ListSortDirection?> SortDirection { get; private set; } = new BaseOption<ListSortDirection?>(null, true);
    }
}
