using Quaneno.CALVAVO.Device;
using Quaneno.USBClassLibrary;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 連線裝置是否與程式匹配轉可視化轉換器
    /// </summary>
    internal class ProgramToVisibilityConverter : IValueConverters<Visibility>
    {
        /// <summary>
        /// 連線裝置是否與程式匹配轉可視化轉換器
        /// </summary>
        public ProgramToVisibilityConverter() : base(Visibility.Collapsed)
        {
        }

        /// <summary>
        /// 判斷連線裝置是否與程式匹配
        /// </summary>
        /// <param name="value">連線裝置</param>
        /// <param name="targetType">目標類型</param>
        /// <param name="parameter">參數清單</param>
        /// <param name="culture">語系</param>
        /// <returns>顯示</returns>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The device must be exactly QuanenoConnectionDevice, and the parameter must be a
            // DeviceType[].
            if (!VerifyValue(value) || value == null || value.GetType() != typeof(QuanenoConnectionDevice) || parameter == null || parameter.GetType() != typeof(DeviceType[])) { return DefaultValue; }
            DeviceType[] deviceType = parameter as DeviceType[];
            QuanenoConnectionDevice device = value as QuanenoConnectionDevice;
            // A device with no Device or Type yields null, which matches no entry, so the control
            // is collapsed.
            return new BooleanToVisibilityConverter().Convert(deviceType.Any(item => item == device?.Device?.Type), targetType, parameter, culture);
        }
    }
}
