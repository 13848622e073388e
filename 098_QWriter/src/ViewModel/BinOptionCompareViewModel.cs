/*
 * Presents the result of comparing a bin file with the contents read back from an IC. The
 * constructor copies the checksum, rolling code and OCD flags. Compare then turns the identical or
 * different result for the program area and for the config area into one message text and one
 * brush each: blue for identical, red for different. All values are filled in during construction.
 * Each setter except DialogResult raises a notification only when the value actually differs.
 */
using System.Windows.Media;
using GalaSoft.MvvmLight;
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary;

namespace Q_Writer.ViewModel
{
    public class BinOptionCompareViewModel : ViewModelBase
    {
        private bool? _dialogResult;

        /// <summary>
        /// Unlike the other properties, this one raises a notification even when it is assigned its
        /// current value.
        /// </summary>
        public bool? DialogResult
        {
            get => _dialogResult;
            set
            {
                _dialogResult = value;
                RaisePropertyChanged(nameof(DialogResult));
            }
        }

        private string _title;

        public string Title
        {
            get => _title;
            set
            {
                if (_title == value)
                {
                    return;
                }

                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        private string _programCompareText;

        public string ProgramCompareText
        {
            get => _programCompareText;
            set
            {
                if (_programCompareText == value)
                {
                    return;
                }

                _programCompareText = value;
                RaisePropertyChanged(nameof(ProgramCompareText));
            }
        }

        private string _configCompareText;

        public string ConfigCompareText
        {
            get => _configCompareText;
            set
            {
                if (_configCompareText == value)
                {
                    return;
                }

                _configCompareText = value;
                RaisePropertyChanged(nameof(ConfigCompareText));
            }
        }

        /// <summary>
        /// Starts as the identical colour. Compare always assigns one of its two brushes, so this
        /// default is replaced during construction.
        /// </summary>
        private Brush _programCompareColor = Brushes.Blue;

        public Brush ProgramCompareColor
        {
            get => _programCompareColor;
            set
            {
                if (Equals(_programCompareColor, value))
                {
                    return;
                }

                _programCompareColor = value;
                RaisePropertyChanged(nameof(ProgramCompareColor));
            }
        }

        private Brush _configCompareColor = Brushes.Blue;

        public Brush ConfigCompareColor
        {
            get => _configCompareColor;
            set
            {
                if (Equals(_configCompareColor, value))
                {
                    return;
                }

                _configCompareColor = value;
                RaisePropertyChanged(nameof(ConfigCompareColor));
            }
        }

        private bool _skipCodeChecksum;

        public bool SkipCodeChecksum
        {
            get => _skipCodeChecksum;
            set
            {
                if (_skipCodeChecksum == value)
                {
                    return;
                }

                _skipCodeChecksum = value;
                RaisePropertyChanged(nameof(SkipCodeChecksum));
            }
        }

        private bool _skipRollingCode;

        public bool SkipRollingCode
        {
            get => _skipRollingCode;
            set
            {
                if (_skipRollingCode == value)
                {
                    return;
                }

                _skipRollingCode = value;
                RaisePropertyChanged(nameof(SkipRollingCode));
            }
        }

        private bool _containOCD;

        public bool ContainOCD
        {
            get => _containOCD;
            set
            {
                if (_containOCD == value)
                {
                    return;
                }

                _containOCD = value;
                RaisePropertyChanged(nameof(ContainOCD));
            }
        }

        public BinOptionCompareViewModel(BinVsOtpCompareResult compareResult, bool skipCodeChecksum)
        {
            Title = "Bin vs IC";

            // Only this flag comes from the caller. The rolling code and OCD flags are read from
            // compareResult, which must not be null because its members are read directly.
            SkipCodeChecksum = skipCodeChecksum;
            SkipRollingCode = compareResult.SkipRollingCode;
            ContainOCD = compareResult.HasOcdData;

            // Runs after the flags are set, so the texts and colours are in place before the
            // constructor returns.
            Compare(compareResult);
        }

        private void Compare(BinVsOtpCompareResult compareResult)
        {
            // Example: a result with ProgramIdentical true and ConfigIdentical false shows the
            // identical text in blue for the program row and the different text in red for the
            // config row.
            if (compareResult.CompareResult.ProgramIdentical)
            {
                ProgramCompareText = MessageTable.ContentIdentical;
                ProgramCompareColor = Brushes.Blue;
            }
            else
            {
                ProgramCompareText = MessageTable.ContentDifferent;
                ProgramCompareColor = Brushes.Red;
            }

            // This is checked independently of the program result, so each area gets its own text
            // and colour.
            if (compareResult.CompareResult.ConfigIdentical)
            {
                ConfigCompareText = MessageTable.ContentIdentical;
                ConfigCompareColor = Brushes.Blue;
            }
            else
            {
                ConfigCompareText = MessageTable.ContentDifferent;
                ConfigCompareColor = Brushes.Red;
            }
        }
    }
}
