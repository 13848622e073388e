using System;
using Quaneno.Audio.Telrevan;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 可见的XAxis上的点集合转换器
    /// XACollection1[ViewXPointCollection], Two-Way Or One TV Binding VisibleXCollection[XAxis]
    /// </summary>
    internal class PointCollectionConverter : IValueConverter
    {
        /// <summary>
        /// 获取转变后的值
        /// </summary>
        /// <param name="value">来源数据，一个可被观察的点集合</param>
        /// <param name="targetType">需要的目的类型</param>
        /// <param name="parameter">参数</param>
        /// <param name="culture">国际化</param>
        /// <returns>转换的对象</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //获取的值合法
            if (value != null && value.GetType() == typeof(PointsObservableCollection) && targetType == typeof(PointCollection))
            {
                // Copies each point into a new PointCollection only when the target type is
                // exactly PointCollection.
                PointCollection result = new PointCollection();
                if (!(value is PointsObservableCollection dic))
                {
                    return result;
                }
                foreach (Point point in dic)
                {
                    result.Add(point);
                }
                return result;
            }
            // A non-matching input returns an empty PointsObservableCollection, not a
            // PointCollection.
            return new PointsObservableCollection();
        }
        /// <summary>
        /// 返回逆转换
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
