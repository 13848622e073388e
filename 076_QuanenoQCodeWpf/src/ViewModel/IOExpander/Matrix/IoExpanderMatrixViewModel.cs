using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.MatrixKey;

namespace Quaneno.QCode.Wpf.ViewModel.IOExpander.Matrix
{
    /// <summary>
    /// The key matrix of one expander chip, chosen by Index (0 to 3); the pad starts from the
    /// matrix the chip holds. It opens on the first enabled chip.
    /// </summary>
    class IoExpanderMatrixViewModel : ViewModelBase
    {
        private readonly IOExpanderChip[] _chips;
        private int _index = -1;

        public IoExpanderMatrixViewModel(IOExpanderManage manager)
        {
            _chips = new[] { manager.EXP0, manager.EXP1, manager.EXP2, manager.EXP3 };
            Index = manager.EXP0.Enable ? 0 : manager.EXP1.Enable ? 1 : manager.EXP2.Enable ? 2 : 3;
        }

        public MatrixPadViewModel Pad { get; private set; }

        public int Index
        {
            get => _index;
            set
            {
                if (_index != value)
                {
                    _index = value;
                    Pad = new MatrixPadViewModel();
                    Pad.Initialize(_chips[value].MatirxInputs, _chips[value].MatirxOutputs);
                    RaisePropertyChanged(nameof(Index));
                    RaisePropertyChanged(nameof(Pad));
                }
            }
        }
    }
}
