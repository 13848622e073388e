/*
 * Two single-value multi-binding converters test whether the integer written in the
 * ConverterParameter appears in a bound ObservableCollection<int>. The first returns a black brush
 * when it does and the gray default when it does not. The second returns Visible or Collapsed, and
 * IsReversed flips its test. Both store the collection and the parsed index in properties, and any
 * failure, including a missing or unparsable parameter, ends in the default.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 筛选对应索引值的转换器
    /// </summary>
    internal class SelectSyncIndexsToForegroundConverter : IMultiValueConverters<SolidColorBrush>
    {
        /// <summary>
        /// 索引值
        /// </summary>
        protected int Index { get; private set; }

        /// <summary>
        /// 索引值的集合
        /// </summary>
        protected System.Collections.ObjectModel.ObservableCollection<int> Collection { get; private set; }

        /// <summary>
        /// 创建 <see cref="SelectSyncIndexsToForegroundConverter" /> 的新实例
        /// </summary>
        public SelectSyncIndexsToForegroundConverter()
            : base(1, Brushes.Gray)
        {
        }

        /// <summary>
        /// [IMultiValueConverters]获取转变后的值
        /// </summary>
        /// <param name="values">来源数据，索引值的集合</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A null parameter throws on GetType and is caught, giving the gray default, so
                // the parameter must be the index written as a string.
                if (!VerifyValues(values) || values[0].GetType() != typeof(System.Collections.ObjectModel.ObservableCollection<int>) || parameter.GetType() != typeof(string))
                {
                    return DefaultValue;
                }

                //使用值初始化集合和索引
                Collection = (System.Collections.ObjectModel.ObservableCollection<int>)values[0];
                // The index is parsed with the fixed en-US culture and NumberStyles.Any, so the
                // binding's culture argument has no effect and "1,000" reads as 1000. Text that
                // still fails to parse throws and lands in the catch.
                Index = int.Parse((string)parameter, NumberStyles.Any, new CultureInfo("en-US"));

                // IndexOf only checks membership, so with a collection {1, 3}, parameter "3" gives
                // black and "2" gives gray.
                return Collection.IndexOf(Index) != -1 ? Brushes.Black : DefaultValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// 筛选对应索引值的转换器
    /// </summary>
    internal class SelectSyncIndexsToVisibilityConverter : IMultiValueConverters<Visibility>
    {
        /// <summary>
        /// 反向索引值的集合
        /// </summary>
        public bool IsReversed { get; set; }

        /// <summary>
        /// 索引值
        /// </summary>
        protected int Index { get; private set; }

        /// <summary>
        /// 索引值的集合
        /// </summary>
        protected System.Collections.ObjectModel.ObservableCollection<int> Collection { get; private set; }

        /// <summary>
        /// 创建 <see cref="SelectSyncIndexsToVisibilityConverter" /> 的新实例
        /// </summary>
        public SelectSyncIndexsToVisibilityConverter()
            : base(1, Visibility.Collapsed)
        {
        }

        /// <summary>
        /// [IMultiValueConverters]获取转变后的值
        /// </summary>
        /// <param name="values">来源数据，索引值的集合</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values) || values[0].GetType() != typeof(System.Collections.ObjectModel.ObservableCollection<int>) || parameter.GetType() != typeof(string))
                {
                    return DefaultValue;
                }

                //使用值初始化集合和索引
                Collection = (System.Collections.ObjectModel.ObservableCollection<int>)values[0];
                Index = int.Parse((string)parameter, NumberStyles.Any, new CultureInfo("en-US"));

                // With IsReversed set, a collection {1, 3} makes parameter "2" Visible and "3"
                // Collapsed; without it the results swap.
                return IsReversed
                    ? Collection.IndexOf(Index) == -1 ? Visibility.Visible : DefaultValue
                    : Collection.IndexOf(Index) != -1 ? Visibility.Visible : DefaultValue;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
