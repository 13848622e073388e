/*
 * Backs the ISP option panel: an ISP switch and type, an SPI flash size chosen from a fixed list,
 * and a baud rate entered as text. Assigning TargetMaskRom drives the flash size controls. When
 * the mask defines a size, the matching list index is selected and further selection is locked;
 * otherwise selection is unlocked. SelectedSpiFlashSizeIndex refuses changes while locked, so the
 * order of steps in the TargetMaskRom setter matters.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;
using System.Collections.Generic;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.ViewModel.UserControls
{
    public class IspOptionViewModel : ViewModelBase
    {
        private Nx1MaskRom _targetMaskRom;

        public Nx1MaskRom TargetMaskRom
        {
            get => _targetMaskRom;
            set
            {
                if (_targetMaskRom == value)
                    return;

                // The value must not be null, since its SpiFlashRomSize is read next.
                _targetMaskRom = value;

                // 자동 설정
                if (_targetMaskRom.SpiFlashRomSize != 0)
                {
                    // SPI Flash Rom Size가 Mask가 알아서 지정해줌

                    int size = (int)(_targetMaskRom.SpiFlashRomSize / 1024 / 1024);

                    // Example: a SpiFlashRomSize of 16777216 gives 16777216/1024/1024 = 16, which
                    // maps to index 5, the "16 Mb" entry. A size with no mapping entry leaves the
                    // index unchanged but still locks selection.
                    if (_spiFlashSizeIndexMapping.TryGetValue(size, out int flashSizeIndex))
                    {
                        // Selection is unlocked first because SelectedSpiFlashSizeIndex ignores
                        // writes while it is locked, for instance after a previous mask set a
                        // size.
                        CanSelectSpiFlashSize = true;
                        SelectedSpiFlashSizeIndex = flashSizeIndex;
                    }
                }

                // Mask 별로 SPI Flash Rom Size 정해져 있으면, 입력 불가
                CanSelectSpiFlashSize = _targetMaskRom.SpiFlashRomSize == 0;
            }
        }

        public OptionSwitch IspOption
        {
            get { return _ispOption; }
            set
            {
                if (_ispOption == value)
                    return;

                _ispOption = value;
                RaisePropertyChanged(nameof(IspOption));
            }
        }

        public IspType IspType
        {
            get => _ispType;
            set
            {
                if (_ispType == value)
                    return;

                _ispType = value;
                RaisePropertyChanged(nameof(IspType));
            }
        }

        public string[] SpiFlashSizes { get; } =
        {
            "512 Mb",
            "256 Mb",
            "128 Mb",
            "64 Mb",
            "32 Mb",
            "16 Mb",
            "8 Mb",
            "4 Mb",
            "2 Mb",
            "Auto",
        };

        /// <summary>
        /// Index 9 is the last entry, "Auto", and fits the unlocked state where no size is set by
        /// the mask.
        /// </summary>
        private int _selectedSpiFlashSizeIndex = 9;

        public int SelectedSpiFlashSizeIndex
        {
            get => _selectedSpiFlashSizeIndex;
            set
            {
                if (_selectedSpiFlashSizeIndex == value || !CanSelectSpiFlashSize)
                    return;

                _selectedSpiFlashSizeIndex = value;
                RaisePropertyChanged(nameof(SelectedSpiFlashSizeIndex));
            }
        }

        /// <summary>
        /// Keys are SpiFlashRomSize divided by 1024 twice, and values are positions in
        /// SpiFlashSizes, so the two must stay in the same order.
        /// </summary>
        private static Dictionary<int, int> _spiFlashSizeIndexMapping = new Dictionary<int, int>()
        {
                {512, 0},
                {256, 1},
                {128, 2},
                {64, 3},
                {32, 4},
                {16, 5},
                {8, 6},
                {4, 7},
                {2, 8},
        };

        private bool _canSelectSpiFlashSize = true;
        public bool CanSelectSpiFlashSize
        {
            get => _canSelectSpiFlashSize;
            set
            {
                if (_canSelectSpiFlashSize == value)
                    return;

                _canSelectSpiFlashSize = value;
                RaisePropertyChanged(nameof(CanSelectSpiFlashSize));
            }
        }

        public int[] BaudRates
        {
            // A new array is built on every read.
            get => new int[]
            {
                9600,   14400,  19200,  38400,  57600,  115200,  1000000
            };
        }

        /// <summary>
        /// This is free text rather than an int, so it can hold values outside BaudRates. The
        /// default equals the last listed rate.
        /// </summary>
        private string _baudrateText = "1000000";
        public string BaudRateText
        {
            get => _baudrateText;
            set
            {
                if (_baudrateText == value)
                    return;

                _baudrateText = value;
                RaisePropertyChanged(nameof(BaudRateText));
            }
        }

        private OptionSwitch _ispOption;
        private IspType _ispType;
    }
}
