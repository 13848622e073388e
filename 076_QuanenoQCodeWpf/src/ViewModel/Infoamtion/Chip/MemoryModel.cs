/*
 * Describes memory usage for display: used and maximum sizes in bytes or words, a percentage, and
 * brushes that turn red and orange when usage exceeds a positive maximum. It also builds formatted
 * texts with an optional k scale. Setting either size recomputes the derived values through the
 * virtual Initialize.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using System.Windows.Media;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Wpf.ViewModel.Infoamtion.Chip
{
    public class MemoryModel : ViewModelBase
    {
        /// <summary>
        /// -1 marks a size not yet set; with MaxSize at or below 0 the percentage stays 0.
        /// </summary>
        int _MaxSize = -1;
        int _UsedSize = -1;
        double _Percentage;

        public virtual bool IsWords { get; set; }

        /// <summary>
        /// When on, Text and the used part of PercentString show values of 1024 and up in k, and
        /// PercentString always shows the maximum in whole k.
        /// </summary>
        public bool KMode { get; set; }

        protected string Unit => IsWords ? "words" : "bytes";

        public int MaxSize
        {
            get { return _MaxSize; }
            set
            {
                if (_MaxSize != value)
                {
                    _MaxSize = value;
                    RaisePropertyChanged(nameof(PercentString));
                    Initialize();
                }
            }
        }

        public int UsedSize
        {
            get { return _UsedSize; }
            set
            {
                if (_UsedSize != value)
                {
                    _UsedSize = value;
                    // Initialize runs before the notifications so Text and PercentString are read
                    // with the new Percentage.
                    Initialize();
                    RaisePropertyChanged(nameof(Text));
                    RaisePropertyChanged(nameof(PercentString));
                }
            }
        }

        public string Text
        {
            get
            {
                // Example: UsedSize 1536 in KMode gives "1.50k bytes"; 1000 stays "1,000 bytes" in
                // a culture that groups with commas.
                if (KMode && UsedSize >= 1024)
                {
                    float s = (float)UsedSize / 1024;
                    return string.Format("{0:F2}k {1}", s, Unit);
                }
                else
                {
                    return string.Format("{0:N0} {1}", UsedSize, Unit);
                }
            }
        }

        protected virtual void Initialize()
        {
            // Example: UsedSize 1536 and MaxSize 8192 give 18.75; the double cast avoids integer
            // division, which would give 0.
            Percentage = MaxSize <= 0 ? 0 : (double)UsedSize / MaxSize * 100;
            // Colours change only when a positive maximum is exceeded, so an unset MaxSize never
            // shows red.
            Foreground = MaxSize > 0 && UsedSize > MaxSize ? Brushes.Red : Brushes.Black;
            ProgressForeground = MaxSize > 0 && UsedSize > MaxSize ? Brushes.Orange : Brushes.LimeGreen;
        }


        Brush _Foreground = Brushes.Black;
        public Brush Foreground
        {
            get { return _Foreground; }
            set
            {
                if (_Foreground != value)
                {
                    _Foreground = value;
                    RaisePropertyChanged(nameof(Foreground));
                }
            }
        }


        Brush _ProgressForeground = Brushes.LimeGreen;
        public Brush ProgressForeground
        {
            get { return _ProgressForeground; }
            set
            {
                if (_ProgressForeground != value)
                {
                    _ProgressForeground = value;
                    RaisePropertyChanged(nameof(ProgressForeground));
                }
            }
        }

        public double Percentage
        {
            get { return _Percentage; }
            set
            {
                if (_Percentage != value)
                {
                    _Percentage = value;
                    RaisePropertyChanged(nameof(Percentage));
                }
            }
        }

        public string PercentString
        {
            get
            {
                if (KMode)
                {
                    // Integer division truncates, so MaxSize 1500 shows as 1k.
                    int maxKSize = MaxSize / 1024;
                    if (UsedSize >= 1024)
                    {
                        float usedKSize = (float)UsedSize / 1024;
                        // Example: 1536 of 8192 gives "(18.75%) 1.50k / 8k bytes".
                        return string.Format("({0:F2}%) {1:F2}k / {2:N0}k {3}", Percentage, usedKSize, maxKSize, Unit);
                    }
                    else
                    {
                        return string.Format("({0:F2}%) {1:N0} / {2:N0}k {3}", Percentage, UsedSize, maxKSize, Unit);
                    }
                }
                else
                {
                    // Without KMode both sizes are shown in full, e.g. "(18.75%) 1,536 / 8,192
                    // bytes".
                    return string.Format("({0:F2}%) {1:N0} / {2:N0} {3}", Percentage, UsedSize, MaxSize, Unit);
                }
            }
        }

        bool _Visible = true;
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                if (_Visible != value)
                {
                    _Visible = value;
                    RaisePropertyChanged(nameof(Visible));
                }
            }
        }

    }
}
