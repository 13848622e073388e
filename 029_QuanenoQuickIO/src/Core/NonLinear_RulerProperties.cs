/*
 * Derives a non-linear ruler's bounds from its list of scale values, each read scanning
 * ValueScales again. Maximum and Minimum fall back to 0 when the list is empty, so Range is 0
 * then; scales 5, 20 and 12 give a Range of 20 - 5 = 15.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 非線性標尺屬性
    /// </summary>
    internal class NonLinear_RulerProperties : Abstract_RulerProperties
    {
        /// <summary>
        /// 標準值
        /// </summary>
        public BaseOption<ObservableCollection<int>> ValueScales { get; }=new BaseOption<ObservableCollection<int>>(new ObservableCollection<int>(), true);

        /// <summary>
        /// 最大值
        /// </summary>
        public int Maximum
        {
            get
            {
                // The empty check avoids Max throwing on an empty sequence.
                if (ValueScales.Value.Count != 0)
                {
                    return ValueScales.Value.Max();
                }

                return 0;
            }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        public int Minimum
        {
            get
            {
                // The same guard keeps Min from throwing when no scales exist.
                if (ValueScales.Value.Count != 0)
                {
                    return ValueScales.Value.Min();
                }

                return 0;
            }
        }

        /// <summary>
        /// 區間
        /// </summary>
        public int Range
        {
            get
            {
                // A single scale value gives 0, the same as an empty list.
                return Maximum - Minimum;
            }
        }

    }

}
