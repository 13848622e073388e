using System;
using System.Collections.Generic;
using Quaneno.Audio.Telrevan;
using System.Windows.Data;
using Quaneno.Util;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 可见的XAxis上的点集合转换器
    /// XACollection1[ViewXPointCollection], Two-Way Or One TV Binding VisibleXCollection[XAxis]
    /// </summary>
    internal class SyncsCollectionConverter : IValueConverter
    {
        /// <summary>
        /// 获取转变后的值
        /// </summary>
        /// <param name="value">来源数据，一个可被观察的同步集合</param>
        /// <param name="targetType">需要的目的类型</param>
        /// <param name="parameter">参数</param>
        /// <param name="culture">国际化</param>
        /// <returns>转换的对象</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //获取的值合法
            if (value != null && value.GetType() == typeof(ObservableDictionary<int, TelrevanSync>) && targetType == typeof(Dictionary<int, List<TelrevanNode>>))
            {
                // Builds a new dictionary from each key to its TelrevanSync's DataTurningPoints.
                Dictionary<int, List<TelrevanNode>> result = new Dictionary<int, List<TelrevanNode>>();
                if (!(value is ObservableDictionary<int, TelrevanSync> dic))
                {
                    return result;
                }
                foreach (KeyValuePair<int, TelrevanSync> pair in dic)
                {
                    // The list reference is stored, not copied, so changes through the result
                    // reach the sync objects.
                    result.Add(pair.Key, pair.Value.DataTurningPoints);
                }
                return result;
            }
            // Unmatched input gets an empty dictionary, so consumers never receive null.
            return new Dictionary<int, List<TelrevanNode>>();
        }
        /// <summary>
        /// 逆转换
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
