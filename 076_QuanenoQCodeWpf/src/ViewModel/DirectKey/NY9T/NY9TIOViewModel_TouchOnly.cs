/*
 * Per-pin view model for a NY9T pin that can only be a touch pin. It fixes the mode to Touch and
 * the direction to input, clears every other option list, and attaches no change handlers because
 * nothing here can change.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;


namespace Quaneno.QCode.Wpf.ViewModel.DirectKey.NY9T
{
    internal class NY9TIOViewModel_TouchOnly : IoDirectViewModel
    {
        public NY9TIOViewModel_TouchOnly(IoPin pin) : base(pin)
        {
            _mode.Options = new[] { IOPinUsedType.Touch };
            _direct.Options = new[] { IOPinUsedType.GpioInput };

            //connectのみ不要
            _connectType.Options = null;

            //AD等の場合当てはまらない
            _inputType.Options = null;
            _outputType.Options = null;
            _currentType.Options = null;
            _initial.Options = null;
            _busy.Options = null;
        }
    }
}
