/*
 * Holds one named operand's parsed address, type and value, plus a success flag, for display
 * binding. Address and Value start at -1 and OperandType at an empty string until they are set.
 * Every setter raises a change notification even when the value is unchanged. Name is fixed by the
 * constructor.
 */
using GalaSoft.MvvmLight;

namespace Q_Writer.ViewModel
{
    public class OperandDataViewModel : ViewModelBase
    {
        public OperandDataViewModel(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// Starts at -1 rather than 0, so an address of 0 can be told apart from one that was never
        /// assigned.
        /// </summary>
        private int _address = -1;

        public int Address
        {
            get => _address;
            set
            {
                _address = value;
                RaisePropertyChanged(nameof(Address));
            }
        }

        private string _operandType = string.Empty;

        public string OperandType
        {
            get => _operandType;
            set
            {
                _operandType = value;
                RaisePropertyChanged(nameof(OperandType));
            }
        }

        private int _value = -1;

        public int Value
        {
            get => _value;
            set
            {
                _value = value;
                RaisePropertyChanged(nameof(Value));
            }
        }

        private bool _parseOk;

        public bool ParseOk
        {
            get => _parseOk;
            set
            {
                _parseOk = value;
                RaisePropertyChanged(nameof(ParseOk));
            }
        }
    }
}
