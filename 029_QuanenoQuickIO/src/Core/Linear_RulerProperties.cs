/*
 * Holds a linear ruler's integer Minimum and Maximum, a derived Range, scroll bounds and a step
 * size, and raises property-change notices as they move. When RangeLock is set, moving either
 * bound shifts the other by the same amount, so Range stays fixed. SampleCahnge writes both bounds
 * and the step without any notice, and the parameterless OnPropertyChanged raises only "Range".
 */
namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 線性標尺屬性
    /// </summary>
    internal class Linear_RulerProperties : Abstract_RulerProperties
    {
        /// <summary>
        /// 最大值
        /// </summary>
        private int _maximum;

        /// <summary>
        /// 最小值
        /// </summary>
        private int _minimum;

        /// <summary>
        /// 捲軸最小值
        /// </summary>
        private double _scrollMin;

        /// <summary>
        /// 捲軸最大值
        /// </summary>
        private double _scrollMax;

        /// <summary>
        /// 最大值
        /// </summary>
        public int Maximum
        {
            get
            {
                return _maximum;
            }

            set
            {
                // Setting the current value raises nothing.
                if (_maximum != value)
                {
                    // Under RangeLock the minimum moves by the same delta; with 10 to 50 locked,
                    // setting Maximum to 60 gives 20 to 60 and keeps Range at 40.
                    if (RangeLock)
                    {
                        _minimum += value - _maximum;
                    }
                    _maximum = value;
                    OnPropertyChanged("Maximum");
                    // Minimum is announced only when the lock actually moved it, and Range is
                    // announced after both bounds are final.
                    if (RangeLock)
                    {
                        OnPropertyChanged("Minimum");
                    }
                    OnPropertyChanged("Range");
                }
            }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        public int Minimum
        {
            get
            {
                return _minimum;
            }

            set
            {
                // Unchanged values are ignored, so no notice is raised.
                if (_minimum != value)
                {
                    // Under RangeLock the maximum follows; 10 to 50 locked with Minimum set to 5
                    // becomes 5 to 45.
                    if (RangeLock)
                    {
                        _maximum += value - _minimum;
                    }
                    _minimum = value;
                    OnPropertyChanged("Minimum");
                    if (RangeLock)
                    {
                        OnPropertyChanged("Maximum");
                    }
                    OnPropertyChanged("Range");
                }
            }
        }

        /// <summary>
        /// 區間
        /// </summary>
        public int Range
        {
            get
            {
                // Derived on each read; the setters do not keep Minimum at or below Maximum, so
                // this can be negative.
                return Maximum - Minimum;
            }
        }

        /// <summary>
        /// 區間鎖定
        /// </summary>
        public bool RangeLock { get; set; }

        /// <summary>
        /// 捲軸最小值
        /// </summary>
        public double ScrollMin
        {
            get
            {
                return _scrollMin;
            }

            set
            {
                // Unlike the bound setters, this notifies even when the value is unchanged.
                _scrollMin = value;
                OnPropertyChanged("ScrollMin");
            }
        }

        /// <summary>
        /// 捲軸最大值
        /// </summary>
        public double ScrollMax
        {
            get
            {
                return _scrollMax;
            }

            set
            {
                _scrollMax = value;
                OnPropertyChanged("ScrollMax");
            }
        }

        /// <summary>
        /// 增量
        /// </summary>
        public int Incremental { get; set; } = 1;

        /// <summary>
        /// 改變取樣範圍與增量 (不發出屬性變動通知)
        /// </summary>
        /// <param name="minimum">最小值</param>
        /// <param name="maximum">最大值</param>
        /// <param name="incremental">增量</param>
        public void SampleCahnge(int minimum, int maximum, int incremental)
        {
            // Writes the backing fields directly, bypassing the RangeLock shift and all notices;
            // callers that need the view updated must raise them afterward.
            _maximum = maximum;
            _minimum = minimum;
            Incremental = incremental;
        }

        /// <summary>
        /// 區間屬性變動通知
        /// </summary>
        public void OnPropertyChanged()
        {
            // Announces only "Range"; bindings on Maximum, Minimum or Incremental are not told of
            // a SampleCahnge update.
            OnPropertyChanged("Range");
        }

    }

}
