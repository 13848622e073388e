/*
 * Presents the NY9UB mask ROM's hardware options for editing. Load fills the sub view models and
 * one IO row per NY9UBMicronPin, taking them from either the held mask ROM or a configuration
 * file. Save writes them back into the held mask ROM and, given a path, creates a configuration
 * file. Each pin stores PinType, InputType and OutputInitial, and each row folds these into a
 * single IoType. CreateIoModelGroup and SaveIoModelGroup are inverse mappings that both walk Pins
 * in the same order. OnCellChanged turns grid clicks into IoType or T-Scan changes by reading the
 * clicked column's header text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9S.Model;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9S.ViewModel.UserControls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.Service;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9S.ViewModel
{
    /// <summary>
    ///     NY9 ハードウェアオプションのビューモデルです.
    /// </summary>
    public class HwOptionNy9SViewModel : AbstractHwOptionViewModel
    {
        #region member

        /// <summary>
        /// The constructor's mask ROM cast with as, so it is null when the argument is another
        /// type. Save writes every option and pin setting into this object, and Load never
        /// reassigns it.
        /// </summary>
        private readonly NY9UBMaskRom _maskRom;
        /// <summary>
        /// The four sub view models are created once and only exposed through getters, so bindings
        /// never see a new instance. Load and Save copy values into and out of them.
        /// </summary>
        private readonly TxOptionViewModel _txOptionVm = new TxOptionViewModel();
        private readonly KeyScanFreqViewModel _keyScanFreqVm = new KeyScanFreqViewModel();
        private readonly LvrVoltageViewModel _lvrVoltageVm = new LvrVoltageViewModel();
        private readonly TrimOscViewModel _trimOscVm = new TrimOscViewModel();
        /// <summary>
        /// Display texts for the trim choices: 41 entries from "+ 10%" down to "- 10%" in 0.5%
        /// steps. Position i pairs with position i of TrimOffsetEnumList, so "+ 0%" at index 20
        /// matches Percent0.
        /// </summary>
        protected static readonly List<TrimOffsetItem> TrimOffsetStrings = new List<TrimOffsetItem>
        {
            new TrimOffsetItem("+ 10%"),
            new TrimOffsetItem("+ 9.5%"),
            new TrimOffsetItem("+ 9.0%"),
            new TrimOffsetItem("+ 8.5%"),
            new TrimOffsetItem("+ 8.0%"),
            new TrimOffsetItem("+ 7.5%"),
            new TrimOffsetItem("+ 7.0%"),
            new TrimOffsetItem("+ 6.5%"),
            new TrimOffsetItem("+ 6.0%"),
            new TrimOffsetItem("+ 5.5%"),
            new TrimOffsetItem("+ 5.0%"),
            new TrimOffsetItem("+ 4.5%"),
            new TrimOffsetItem("+ 4.0%"),
            new TrimOffsetItem("+ 3.5%"),
            new TrimOffsetItem("+ 3.0%"),
            new TrimOffsetItem("+ 2.5%"),
            new TrimOffsetItem("+ 2.0%"),
            new TrimOffsetItem("+ 1.5%"),
            new TrimOffsetItem("+ 1.0%"),
            new TrimOffsetItem("+ 0.5%"),
            new TrimOffsetItem("+ 0%", true),
            new TrimOffsetItem("- 0.5%"),
            new TrimOffsetItem("- 1.0%"),
            new TrimOffsetItem("- 1.5%"),
            new TrimOffsetItem("- 2.0%"),
            new TrimOffsetItem("- 2.5%"),
            new TrimOffsetItem("- 3.0%"),
            new TrimOffsetItem("- 3.5%"),
            new TrimOffsetItem("- 4.0%"),
            new TrimOffsetItem("- 4.5%"),
            new TrimOffsetItem("- 5.0%"),
            new TrimOffsetItem("- 5.5%"),
            new TrimOffsetItem("- 6.0%"),
            new TrimOffsetItem("- 6.5%"),
            new TrimOffsetItem("- 7.0%"),
            new TrimOffsetItem("- 7.5%"),
            new TrimOffsetItem("- 8.0%"),
            new TrimOffsetItem("- 8.5%"),
            new TrimOffsetItem("- 9.0%"),
            new TrimOffsetItem("- 9.5%"),
            new TrimOffsetItem("- 10%")
        };
        /// <summary>
        /// Trim settings in the same order as TrimOffsetStrings. Load turns a setting into a list
        /// position with IndexOf, and Save turns the selected position back into a setting, so both
        /// lists must keep the same length and order. Example: index 0 is "+ 10%" and Percent100.
        /// </summary>
        protected static readonly List<TrimOffset> TrimOffsetEnumList = new List<TrimOffset>
        {
            TrimOffset.Percent100,
            TrimOffset.Percent95,
            TrimOffset.Percent90,
            TrimOffset.Percent85,
            TrimOffset.Percent80,
            TrimOffset.Percent75,
            TrimOffset.Percent70,
            TrimOffset.Percent65,
            TrimOffset.Percent60,
            TrimOffset.Percent55,
            TrimOffset.Percent50,
            TrimOffset.Percent45,
            TrimOffset.Percent40,
            TrimOffset.Percent35,
            TrimOffset.Percent30,
            TrimOffset.Percent25,
            TrimOffset.Percent20,
            TrimOffset.Percent15,
            TrimOffset.Percent10,
            TrimOffset.Percent5,
            TrimOffset.Percent0,
            TrimOffset.MinusPercent5,
            TrimOffset.MinusPercent10,
            TrimOffset.MinusPercent15,
            TrimOffset.MinusPercent20,
            TrimOffset.MinusPercent25,
            TrimOffset.MinusPercent30,
            TrimOffset.MinusPercent35,
            TrimOffset.MinusPercent40,
            TrimOffset.MinusPercent45,
            TrimOffset.MinusPercent50,
            TrimOffset.MinusPercent55,
            TrimOffset.MinusPercent60,
            TrimOffset.MinusPercent65,
            TrimOffset.MinusPercent70,
            TrimOffset.MinusPercent75,
            TrimOffset.MinusPercent80,
            TrimOffset.MinusPercent85,
            TrimOffset.MinusPercent90,
            TrimOffset.MinusPercent95,
            TrimOffset.MinusPercent100
        };
        private const string SystemClock8M = "1 MHz";
        private const string SystemClock16M = "2 MHz";
        /// <summary>
        /// Grid rows, one per NY9UBMicronPin, in Pins order. SaveIoModelGroup pairs rows with pins
        /// by that order and by pin name.
        /// </summary>
        private readonly ObservableCollection<IoModel> _ioModelGroup;
        private Visibility _trimOscVisibility;
        #endregion

        #region properties

        public TxOptionViewModel TxOptionVm
        {
            get { return _txOptionVm; }
        }

        public KeyScanFreqViewModel KeyScanFreqVm
        {
            get { return _keyScanFreqVm; }
        }

        // ##Q/MaskROM-005
        public LvrVoltageViewModel LvrVoltageVm
        {
            get { return _lvrVoltageVm; }
        }

        public TrimOscViewModel TrimOscVm
        {
            get { return _trimOscVm; }
        }

        public ObservableCollection<IoModel> IoModelGroup
        {
            get { return _ioModelGroup; }
        }

        /// <summary>
        /// Raises PropertyChanged only when the new value differs from the stored one.
        /// </summary>
        public Visibility TrimOscVisibility
        {
            get { return _trimOscVisibility; }
            set
            {
                if (_trimOscVisibility != value)
                {
                    _trimOscVisibility = value;
                    RaisePropertyChanged();
                }
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// The cast mask ROM and an empty row collection are stored before Initialize runs, so
        /// anything it reaches on this object already finds both.
        /// </summary>
        public HwOptionNy9SViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config)
            : base(maskRom, config)
        {
            _maskRom = maskRom as NY9UBMaskRom;
            _ioModelGroup = new ObservableCollection<IoModel>();
            Initialize(config);
        }
        #endregion

        #region override method

        /// <summary>
        /// NY9 のコンフィギュレーションファイルを読み込みます.
        /// </summary>
        protected override void Load(string filePath)
        {
            // Starts from the held mask ROM. With no file path, this instance supplies the rows
            // and option values as they are.
            NY9UBMaskRom maskRom = _maskRom;

            // すでにファイルパスが設定されているとき
            if (!string.IsNullOrEmpty(filePath))
            {
                // The file must hold an NY9UBConfigureFile; any other content ends the load with
                // message E0000 before any row is touched.
                var fileData = ConfigureFileManager.Read(filePath);
                var config = fileData.ConfigureFile as NY9UBConfigureFile;
                // configを読み込めないとき
                if (config == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }

                // MaskRomを読み込んだ設定情報に差し替え
                IMicronMaskRom body = (IMicronMaskRom)MaskRomManager.GetBody(_maskRom.Id);
                // The body registered under the held mask ROM's Id must belong to the same chip
                // family as the file. A mismatch raises E0001, formatted with the NY9UB name.
                if (body.Family != config.ChipFamily)
                {
                    throw new ArgumentException(string.Format(MessageService.GetMessageString("E0001"), MessageService.Replace("NY9UB")));
                }

                // 設定を開いたファイルより取得
                if (!ConfigBlockConverter.LoadFrom(config.Data, ref body, 0))
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }
                // LoadFrom received body by ref and filled it from the file's data starting at
                // offset 0. Whatever it left there must still be an NY9UBMaskRom.
                maskRom = body as NY9UBMaskRom;
                if (maskRom == null)
                {
                    throw new ArgumentException(MessageService.GetMessageString("E0000"));
                }
                // CreateIoModelGroup appends, so the previous rows are removed before rows for the
                // loaded pins are built.
                _ioModelGroup.Clear();
            }

            CreateIoModelGroup(maskRom);

            // メンバーの値を反映
            TxOptionVm.TxOption = maskRom.TxOption;
            // Option values come from whichever mask ROM was chosen above, except the LVR voltage.
            // That is fixed to V2_4 here and again in Save.
            KeyScanFreqVm.KeyScanFreq = maskRom.KeyScanFreq;
            // ##Q/MaskROM-005
            LvrVoltageVm.LvrVoltage = LvrVoltage.V2_4;

            // TrimOsc
            TrimOscVm.TrimOptions = TrimOffsetStrings;
            // IndexOf gives the setting's position in TrimOffsetEnumList, which is also the
            // position of its text in TrimOffsetStrings. A setting absent from the list gives -1.
            TrimOscVm.SelectedTrimIndex = TrimOffsetEnumList.IndexOf(maskRom.TrimSetting);
        }

        /// <summary>
        /// NY9 のコンフィギュレーションファイルを保存します.
        /// </summary>
        protected override void Save(string filePath)
        {
            // Pin rows and then the options are written into _maskRom before the file is created,
            // so the file reflects the current edits. SelectedTrimIndex must lie in 0..40 to
            // address TrimOffsetEnumList.
            SaveIoModelGroup();

            // 値を反映させます.
            _maskRom.TxOption = TxOptionVm.TxOption;
            _maskRom.KeyScanFreq = KeyScanFreqVm.KeyScanFreq;
            // ##Q/MaskROM-005
            _maskRom.LvrVoltage = LvrVoltage.V2_4;
            // trim
            _maskRom.TrimSetting = TrimOffsetEnumList[TrimOscVm.SelectedTrimIndex];

            // ファイル保存時
            if (!string.IsNullOrEmpty(filePath))
            {
                // コンフィグレーションファイルを作成
                MaskOptionWindowManager.CreateConfigureFile(filePath, _maskRom);
            }
        }
        #endregion

        /// <summary>
        /// Builds one row per NY9UBMicronPin, named as the port string, a dot, then Feet, with
        /// every option column visible. backgroundIndex counts only added rows, so brushes
        /// alternate per row even when other pins are skipped: rows 0, 1 and 2 get
        /// BackgroundBrushList entries 0, 1 and 0.
        /// </summary>
        private void CreateIoModelGroup(NY9UBMaskRom maskRom)
        {
            int backgroundIndex = 0;
            foreach (var pin in maskRom.Pins)
            {
                var micronPin = pin as NY9UBMicronPin;
                if (micronPin == null)
                {
                    continue;
                }
                // InputPullHigh is only a default. The branches below replace it for Input and
                // Output pins, and any other pin type keeps it.
                var ioModel = new IoModel
                {
                    PinName = $"{ConvertUtility.GetPortString(pin.Port)}.{pin.Feet}",
                    IoType = IoType.InputPullHigh,
                    TScanEnable = micronPin.TScanEnable,
                    BackgroundBrush = BackgroundBrushList[backgroundIndex % 2],
                    OpenDrainVisibility = Visibility.Visible,
                    OutputLowVisibility = Visibility.Visible,
                    OutputHighVisibility = Visibility.Visible,
                    FloatingVisibility = Visibility.Visible,
                    PullHighVisibility = Visibility.Visible,
                    IoTypeChangeAction = IoTypeChanged
                };
                // IO初期値・ポート種別状態判断
                if (micronPin.PinType == MicronPinType.Input && micronPin.OutputInitial == OutputInitial.Low)
                {
                    // 入力時
                    ioModel.IoType = (micronPin.InputType == MicronPinInputType.Strong)
                        ? IoType.IoPullHigh
                        : IoType.IoOpenDrain;
                }
                else if (micronPin.PinType == MicronPinType.Input)
                {
                    // Input pins whose OutputInitial is Low became I/O rows in the branch above.
                    // The rest are pure input rows: Strong gives InputPullHigh, otherwise
                    // InputFloating.
                    ioModel.IoType = (micronPin.InputType == MicronPinInputType.Strong)
                        ? IoType.InputPullHigh
                        : IoType.InputFloating;
                }
                else if (micronPin.PinType == MicronPinType.Output)
                {
                    // Output pins map on the initial level alone; InputType is not consulted.
                    ioModel.IoType = (micronPin.OutputInitial == OutputInitial.Low)
                        ? IoType.InitialOutputLow
                        : IoType.InitialOutputHigh;
                }
                _ioModelGroup.Add(ioModel);
                ++backgroundIndex;
            }
        }

        /// <summary>
        /// Walks Pins in the same order and with the same skips as CreateIoModelGroup, pairing each
        /// pin with the next unconsumed row. A row is written only when its PinName equals the
        /// pin's name string. On a mismatch, the pin is left unchanged and the same row is tried
        /// against the next pin.
        /// </summary>
        private void SaveIoModelGroup()
        {
            var initDataIndex = 0;
            foreach (var pin in _maskRom.Pins)
            {
                var micronPin = pin as NY9UBMicronPin;
                if (micronPin == null)
                {
                    continue;
                }

                var ioModel = IoModelGroup[initDataIndex];
                var pinString = $"{ConvertUtility.GetPortString(pin.Port)}.{pin.Feet}";
                if (ioModel.PinName == pinString)
                {
                    switch (ioModel.IoType)
                    {
                        // Each case sets all three pin fields so the pin loads back into the same
                        // IoType. IoPullHigh and IoOpenDrain store OutputInitial Low to mark an
                        // I/O row, the two input types store Floating, and the output types store
                        // InputType None.
                        case IoType.IoPullHigh:
                            micronPin.OutputInitial = OutputInitial.Low;
                            micronPin.PinType = MicronPinType.Input;
                            micronPin.InputType = MicronPinInputType.Strong;
                            break;
                        case IoType.IoOpenDrain:
                            micronPin.OutputInitial = OutputInitial.Low;
                            micronPin.PinType = MicronPinType.Input;
                            micronPin.InputType = MicronPinInputType.WeakPullHigh;
                            break;
                        case IoType.InitialOutputLow:
                            //  OUTPUT_LOW : 出力(初期値:Lo) InputTypeはnullを設定する
                            micronPin.OutputInitial = OutputInitial.Low;
                            micronPin.PinType = MicronPinType.Output;
                            micronPin.InputType = MicronPinInputType.None;
                            break;
                        case IoType.InitialOutputHigh:
                            //  OUTPUT_HIGH :出力（初期値:Hi）　InputTypeはnullを設定する
                            micronPin.OutputInitial = OutputInitial.High;
                            micronPin.PinType = MicronPinType.Output;
                            micronPin.InputType = MicronPinInputType.None;
                            break;

                        case IoType.InputFloating:
                            micronPin.OutputInitial = OutputInitial.Floating;
                            micronPin.PinType = MicronPinType.Input;
                            micronPin.InputType = MicronPinInputType.WeakPullHigh;
                            break;
                        case IoType.InputPullHigh:
                            micronPin.OutputInitial = OutputInitial.Floating;
                            micronPin.PinType = MicronPinType.Input;
                            micronPin.InputType = MicronPinInputType.Strong;
                            break;
                    }
                    // T-Scan is copied for every matched row, whatever its IoType.
                    micronPin.TScanEnable = ioModel.TScanEnable;
                    // The index advances only after a match. For example, with 3 rows the third
                    // match makes it 3 and ends the walk, leaving any later pins untouched.
                    if (++initDataIndex == IoModelGroup.Count)
                    {
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// GridCellのチェンジイベント
        /// </summary>
        /// <param name="cellInfo"></param>
        public override void OnCellChanged(DataGridCellInfo cellInfo)
        {
            // Clicks on items that are not IoModel rows, or on cells with no column, are ignored.
            // Every other case is decided by the column header's text.
            var selectedModel = cellInfo.Item as IoModel;
            var column = cellInfo.Column;

            if (selectedModel == null)
            {
                return;
            }
            if (column == null)
            {
                return;
            }
            var str = column.Header.ToString();
            // A header containing "T-Scan" only toggles TScanEnable between Enable and Disable;
            // IoType stays as it is.
            var isTScan = str.Contains("T-Scan");
            if (isTScan)
            {
                selectedModel.TScanEnable = selectedModel.TScanEnable == OptionSwitch.Enable
                    ? OptionSwitch.Disable
                    : OptionSwitch.Enable;
            }
            else
            {
                // Rows whose open-drain column is Hidden are forced to IoPullHigh by any click
                // outside the T-Scan column.
                if (selectedModel.OpenDrainVisibility == Visibility.Hidden)
                {
                    // 操作不可の場合
                    selectedModel.IoType = IoType.IoPullHigh;
                }
                else if (str.Contains("I/O"))
                {
                    // "I/O" is tested before the final branch, so an I/O Pull-High header sets
                    // IoPullHigh instead of reaching the input Pull-High toggle. This choice only
                    // sets the type, while Open Drain toggles against IoPullHigh.
                    if (str.Contains("Pull-High"))
                    {
                        selectedModel.IoType = IoType.IoPullHigh;
                    }
                    else if (str.Contains("Open Drain"))
                    {
                        selectedModel.IoType = (selectedModel.IoType == IoType.IoOpenDrain)
                            ? IoType.IoPullHigh
                            : IoType.IoOpenDrain;
                    }
                }
                else if (str.Contains("Initial"))
                {
                    if (str.Contains("Low"))
                    {
                        // The remaining choices toggle against IoPullHigh as the fallback.
                        // Clicking Initial Low on a row already InitialOutputLow returns it to
                        // IoPullHigh, and a second click sets InitialOutputLow again.
                        selectedModel.IoType = (selectedModel.IoType == IoType.InitialOutputLow)
                            ? IoType.IoPullHigh
                            : IoType.InitialOutputLow;
                    }
                    else if (str.Contains("High"))
                    {
                        selectedModel.IoType = (selectedModel.IoType == IoType.InitialOutputHigh)
                            ? IoType.IoPullHigh
                            : IoType.InitialOutputHigh;
                    }
                }
                else
                {
                    if (str.Contains("Pull-High"))
                    {
                        selectedModel.IoType = (selectedModel.IoType == IoType.InputPullHigh)
                            ? IoType.IoPullHigh
                            : IoType.InputPullHigh;
                    }
                    else
                    {
                        // Any header not matched above toggles InputFloating, so every other
                        // column title still changes the row.
                        selectedModel.IoType = (selectedModel.IoType == IoType.InputFloating)
                            ? IoType.IoPullHigh
                            : IoType.InputFloating;
                    }
                }
            }
        }

        private void IoTypeChanged(string pinName)
        {
        }
    }
}
