/*
 * Takes an int and a short array from a two-value multi-binding and returns true unless the int
 * equals the array's last index. Any invalid input or exception gives false.
 */
using System;
using System.Globalization;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 解析Double为Boolean
    /// </summary>
    internal class DoubleToBooleanConverter : IMultiValueConverters<bool>
    {
        /// <summary>
        /// 音频样本数据
        /// </summary>
        protected short[] SampleDatas { get; private set; }

        /// <summary>
        /// 区域
        /// </summary>
        protected int Range { get; private set; }

        /// <summary>
        /// 创建 <see cref="DoubleToBooleanConverter" /> 的新实例
        /// </summary>
        public DoubleToBooleanConverter()
            : base(2, false)
        {
        }

        /// <summary>
        /// [IMultiValueConverters]获取转变后的值
        /// </summary>
        /// <param name="values">来源数据，ShortArray和Double和double两个间隔值</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>ShortArray转换的点Converter</returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The first value must be exactly an int and the second exactly a short array, so
                // a bound double here returns false.
                if (!VerifyValues(values) || values[0].GetType() != typeof(int) || values[1].GetType() != typeof(short[]))
                {
                    return DefaultValue;
                }

                Range = (int)values[0];
                SampleDatas = (short[])values[1];

                // With 100 samples the last index is 99, so Range 99 gives false and any other
                // Range gives true. An empty array gives -1, so only Range -1 yields false. Both
                // inputs stay in the properties until the next call.
                return Range != SampleDatas.Length - 1;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
