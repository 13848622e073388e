/*
 * Turns a project's DataItem into a firmware build. It checks the settings, maps chip pins,
 * assembles a QFanModel of sentences, actions and pictures, and hands that model to QFanConverter.
 * Build runs these stages in order on a worker thread while a modal percentage dialog blocks the
 * UI thread. Each stage reports into its own PorgressInvoke range, and the first stage that fails
 * ends the build. CreateQFanModel resets the shared Factory and the two picture caches, which
 * CreateAction and CreatePicture then fill, so those two only work after it has run.
 */
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Core;
using Quaneno.QFan.Converter;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Service.Build;
using Quaneno.QFan.Wpf.Service.Build.IO;
using Quaneno.QFan.Wpf.ViewModel.Percentage;
using Quaneno.QFan.Wpf.View.Percentage;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using Quaneno.Util;

namespace Quaneno.QFan.Wpf.Service
{
    /// <summary>
    /// Factory, TempList and InvertPictureList are per-build state that is replaced on every
    /// CreateQFanModel call. The other properties keep build options between builds.
    /// </summary>
    public class BuildService
    {
        public bool SingleColor
        {
            get => ApplicationSetting.SingleColor;
            // Writes through to ApplicationSetting only when the value actually differs.
            set
            {
                if (ApplicationSetting.SingleColor != value)
                {
                    ApplicationSetting.SingleColor = value;
                }
            }
        }

        public int RPM
        {
            // Outside engineer mode the model always gets 3500, whatever is stored. The setter
            // still stores the value, so it applies once Engineer is turned on.
            get => Engineer ? ApplicationSetting.RPM : 3500;
            set
            {
                if (ApplicationSetting.RPM != value)
                {
                    ApplicationSetting.RPM = value;
                }
            }
        }

        public bool Engineer { get; set; }
        public bool GenerateKernel { get; set; }
        int _RomSize;
        public int RomSize
        {
            get => _RomSize;
            set
            {
                // The event fires on every set, even when the value is unchanged. BuilWork sets it
                // through the dispatcher, so the handlers run on the UI thread.
                _RomSize = value;
                RomSizeChanged?.Invoke(value);
            }
        }
        public event Action<int> RomSizeChanged;
        int _SpiSize;
        public int SpiSize
        {
            get => _SpiSize;
            set
            {
                _SpiSize = value;
                SpiSizeChanged?.Invoke(value);
            }
        }
        public event Action<int> SpiSizeChanged;
        ConverterFactory Factory { get; set; }
        /// <summary>
        /// Converted pictures keyed by their source Picture, so a graphic used by several actions
        /// is converted once per build. InvertPictureList does the same for inverted use.
        /// </summary>
        Dictionary<Picture, IPicture> TempList { get; set; }
        Dictionary<Picture, IPicture> InvertPictureList { get; set; }

        /// <summary>
        /// Shows the progress dialog modally and runs the stages on a separate thread. ShowDialog
        /// returns only when the finally block closes the dialog, so Build returns after the build
        /// ends, whether it succeeded, stopped at a failed check or threw.
        /// </summary>
        public void Build(DataItem item)
        {
            var handle = new PercentageViewModel() { Work = PercentageViewModel.WorkType.Build };
            var dialog = new PercentageWindow() { Owner = Application.Current.MainWindow, DataContext = handle };
            var thread = new System.Threading.Thread(() =>
            {
                try
                {
                    // Validation reports into 0–9, a successful pin mapping sets the bar to 10,
                    // the model uses 11–30 and the conversion 31–100.
                    if (!IsValide(item, new PorgressInvoke() { Min = 0, Max = 9, Handle = handle }))
                    {
                        return;
                    }
                    if (!CreatPinMapping(item, out var mapping, out var detect))
                    {
                        return;
                    }
                    handle.ProgressChange(10);

                    if (!CreateQFanModel(item, mapping, detect, out var model, new PorgressInvoke() { Min = 11, Max = 30, Handle = handle }))
                    {
                        return;
                    }
                    BuilWork(item, model, new PorgressInvoke() { Min = 31, Max = 100, Handle = handle });

                }
                catch (Exception ex)
                {
                    // Exceptions from any stage land here. The message is marshalled to the UI
                    // thread because this code runs on the worker thread.
                    Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        MessageService.ShowDialog(ex.Message, MessageBoxButton.OK, MessageBoxImage.Error, Application.Current.MainWindow);
                    }));
                }
                finally
                {
                    // Runs on every exit path, including the early returns, so the modal dialog
                    // closes and the ShowDialog call below returns.
                    Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        dialog.Close();
                    }));
                }
            });
            // Start must come before ShowDialog, because ShowDialog blocks until the dialog is
            // closed.
            thread.Start();
            dialog.ShowDialog();
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, which shows its message and
        /// returns false. Progress 10 marks the end of the project-level checks; the per-sentence
        /// loop then climbs to 100.
        /// </summary>
        bool IsValide(DataItem item, IPorgressInvoke progress)
        {
            if (string.IsNullOrWhiteSpace(item.ClientName.Trim()))
            {
                MessageService.Show(Id.RequestProjectName);
                return false;
            }
            if (!item.Chip.SupportMode.Contains(item.Mode))
            {
                MessageService.Show(Id.ChipNotSupportMode, item.Chip.ChipType, item.Mode.GetDescription());
                return false;
            }
            if (item.ActionService.Sentences.Count > item.Chip.MAXSentenceCount)
            {
                MessageService.Show(Id.MaxSentenceCount, item.Chip.ChipType.ToString(), item.Chip.MAXSentenceCount);
                return false;
            }
            if (item.PicService.Count <= 0)
            {
                MessageService.Show(Id.RequestImage);
                return false;
            }
            if (item.ActionService.Sentences.Count <= 0)
            {
                MessageService.Show(Id.No_Action);
                return false;
            }
            // NY51M chips accept OSC values up to 2 only.
            if (item.OSC > 2 && item.Chip.Family == ChipFamily.NY51M)
            {
                MessageService.Show(Id.Fail_OSC);
                return false;
            }
            // Resolution 256 is refused on NY51M and otherwise needs an OSC of at least 2.
            if (item.PicService.Resolution == 256)
            {
                if (item.Chip.Family == ChipFamily.NY51M)
                {
                    MessageService.Show(Id.Fail_Resolution);
                    return false;
                }
                if (item.OSC < 2)
                {
                    MessageService.Show(Id.NS_117);
                    return false;
                }
            }
            // With power-on play enabled, the chosen sentence must be a valid index.
            if (item.ActionService.POP && !item.ActionService.ValidSentenceIndex(item.ActionService.POPSentence))
            {
                MessageService.Show(Id.NS_074);
                return false;
            }
            if (item.Chip.SupportPOP)
            {
                // On chips that support both POP and IR, at least one of IR receive or power-on
                // play must be on.
                if (item.Chip.SupportIR && !item.RX_Enabled && !item.ActionService.POP)
                {
                    MessageService.Show(Id.NS_090);
                    return false;
                }
            }
            progress?.ProgressChange(10);
            for (int index = 0; index < item.ActionService.Sentences.Count; index++)
            {
                Sentence sentence = item.ActionService.Sentences[index];
                if (sentence.Count < 1)
                {
                    MessageService.Show(Id.NS_081, index + 1);
                    return false;
                }

                // NX1 and NX1EF reject any sentence whose first action is Flowing.
                if ((item.Chip.Family == ChipFamily.NX1 || item.Chip.Family == ChipFamily.NX1EF) &&
                    sentence[0].ActionType == ActionType.Flowing)
                {
                    MessageService.Show(Id.NS_128, index + 1);
                    return false;
                }

                if (progress != null)
                {
                    // Example: with 3 sentences this reports 40, 70 and 100.
                    progress.ProgressChange((index + 1) * 90 / item.ActionService.Sentences.Count + 10);
                }
            }
            return true;
        }

        /// <summary>
        /// Picks the pin converter from the colour mode: Multicolor has its own converter, RGB has
        /// its own (with a separate one for NX1EF), and every other mode, Single included, uses the
        /// mono converter. The converter fills mapping and detect, and its result decides whether
        /// the build continues.
        /// </summary>
        bool CreatPinMapping(DataItem item, out IPinMapping mapping, out ChipPin detect)
        {
            if (item.Mode == ColorMode.Multicolor)
            {
                return new MulticolorPinConverter().Convert(item, out mapping, out detect);
            }
            else if (item.Mode == ColorMode.RGB)
            {
                if (item.Chip.Family == ChipFamily.NX1EF)
                {
                    return new LedStringPinConverter_NX1EF().Convert(item, out mapping, out detect);
                }
                else
                {
                    return new LedStringPinConverter().Convert(item, out mapping, out detect);
                }
            }
            else
            {
                return new MonoPinConverter().Convert(item, out mapping, out detect);
            }
        }

        bool CreateQFanModel(DataItem item, IPinMapping mapping, ChipPin detect, out QFanModel model, IPorgressInvoke progress)
        {
            if (!CreateModel(item, detect, out model))
            {
                return false;
            }

            if (progress != null)
            {
                progress.ProgressChange(10);
            }

            // Mono is the default scheme. Multicolor uses RGB8 at resolution 256 and RGB27
            // otherwise, and RGB mode uses the RGB scheme.
            ColorScheme scheme = ColorScheme.IXBEZO_MONO;
            if (item.Mode == ColorMode.Multicolor)
            {
                scheme = item.PicService.Resolution == 256 ? ColorScheme.IXBEZO_RGB8 : ColorScheme.IXBEZO_RGB27;
            }
            if (item.Mode == ColorMode.RGB)
            {
                scheme = ColorScheme.RGB;
            }

            model.PinMapping = mapping;
            model.ColorScheme = scheme;

            // Rebuilt for each build so pictures from an earlier build are not reused.
            // CreateAction and CreatePicture rely on these being set here first.
            Factory = new ConverterFactory(model);
            TempList = new Dictionary<Picture, IPicture>();
            InvertPictureList = new Dictionary<Picture, IPicture>();

            if (progress != null)
            {
                progress.ProgressChange(20);
            }

            for (int index = 0; index < item.ActionService.Sentences.Count; index++)
            {
                Sentence sentence = item.ActionService.Sentences[index];
                SubActionCollection collect = new SubActionCollection()
                {
                    Loop = sentence.Loop,
                };
                for (int subindex = 0; subindex < sentence.Count; subindex++)
                {
                    ActionItem subItem = sentence[subindex];
                    Quaneno.QFan.Converter.Action qfanAction;
                    // An unsupported action, or a non-delay action whose graphic is missing from
                    // the project's picture list, fails the whole model. The message names the
                    // 1-based sentence and action numbers.
                    if (!item.Chip.IsSupportAction(subItem.ActionType))
                    {
                        MessageService.Show(Id.Fail_Tag_ActionNotSupport, item.Chip.ChipType.ToString(), subItem.ActionType.GetDescription(), index + 1, subindex + 1);
                        return false;
                    }
                    if (subItem.ActionType != ActionType.Delay)
                    {
                        if (subItem.Graphic == null || !item.PicService.Items.Contains(subItem.Graphic))
                        {
                            MessageService.Show(Id.Fail_Tag_ImageNotSelect, index + 1, subindex + 1);
                            return false;
                        }
                    }
                    // Action types that CreateAction does not handle return false and are left out
                    // without a message.
                    if (CreateAction(item, subItem, out qfanAction))
                    {
                        collect.Add(qfanAction);
                    }
                }
                // Sentences with no built actions are not added, so ActionTable can hold fewer
                // entries than there are sentences.
                if (collect.Count > 0)
                {
                    model.ActionTable.Add(collect);
                }

                if (progress != null)
                {
                    // Example: with 2 sentences this reports 50 and 80.
                    progress.ProgressChange((index + 1) * 60 / item.ActionService.Sentences.Count + 20);
                }
            }

            // Every plain picture is added before any inverted one. A graphic used both plain and
            // inverted appears once in each list.
            foreach (var result in TempList)
            {
                model.Pictures.Add(result.Value);
            }
            foreach (var result in InvertPictureList)
            {
                model.Pictures.Add(result.Value);
            }

            if (progress != null)
            {
                progress.ProgressChange(100);
            }
            return true;
        }

        /// <summary>
        /// Copies project settings into a new QFanModel. Seconds become milliseconds by truncation,
        /// so a 1.25 s power-on delay becomes 1250. model is assigned before the IR checks, so it
        /// is non-null even when false is returned.
        /// </summary>
        private bool CreateModel(DataItem item, ChipPin detect, out QFanModel model)
        {
            model = new QFanModel()
            {
                ClientName = item.ClientName,
                Chip = item.Chip.MicronMaskRom,
                PowerOnDelayInMs = ((int)(item.PowerOnDelay * 1000)),
                LedCount = item.PicService.LedCount,
                Resolution = item.PicService.Resolution,
                OSC = item.OSC,
                LvrVoltage = item.LvrVoltage,
                RPM = RPM,
                EnabledPowerOnPlayTable = item.ActionService.POP,
                PowerOnPlayTable = item.ActionService.POPSentence,
                External_Path = item.Chip.SupportExternalPath && item.Enable_External_Path ? item.External_Path : string.Empty,
                BrightnessPercent = item.Brightness,
                ColorLEDType = GetRGB(item.RGB),
                IsRectangleImage = item.ImageType == ImageType.Rectangle,
                Nx1ColorLedData0 = GetLEDData(item.LEDData0),
                Nx1ColorLedData1 = GetLEDData(item.LEDData1),
                DetectPin = PinConverterBase.GetPinID(detect),
            };

            // When IR receive is on, the RX pin must exist in the pin manager and GetPinUsed must
            // return no entries for it. Both failures show the same RequestRxPin message.
            if (item.Chip.SupportIR && item.RX_Enabled)
            {
                if (item.RX_Pin == null || !item.PinManager.ContainsPin(item.RX_Pin))
                {
                    MessageService.Show(Id.RequestRxPin);
                    return false;
                }
                else if (item.PinManager.GetPinUsed(item.RX_Pin).Count > 0)
                {
                    MessageService.Show(Id.RequestRxPin);
                    return false;
                }
                model.RXPin = PinConverterBase.GetPinID(item.RX_Pin);
            }
            model.MotorDirection = GetDirection(item.MotorDirection);
            // RX is enabled in the model only when the chip supports IR, even if the project has
            // it switched on.
            model.RX_Enabled = item.Chip.SupportIR && item.RX_Enabled;
            model.RX_Bit = ((int)item.RX_Bit);
            model.RX_CRC_Bit = ((int)item.CRC);
            // Only V45 maps to V45; every other VDD value becomes V30.
            model.VDD = item.VDD == Quaneno.QFan.Wpf.NYEnum.VDDType.V45 ? Quaneno.QFan.Converter.VDDType.V45 : Quaneno.QFan.Converter.VDDType.V30;
            return true;
        }

        /// <summary>
        /// Builds one converter action through the shared Factory, turning seconds into
        /// milliseconds. Pictures come from CreatePicture, so they are cached. Returns false with a
        /// null action for types it does not handle.
        /// </summary>
        private bool CreateAction(DataItem data, ActionItem item, out Quaneno.QFan.Converter.Action action)
        {
            if (item.ActionType == ActionType.Delay)
            {
                action = Factory.CreateDelay((int)(item.Duration * 1000));
                return true;
            }
            if (item.ActionType == ActionType.Static)
            {
                IPicture file = CreatePicture(item, data);
                // Picture-file graphics take the action's Duration; other graphics take
                // VixenDuration.
                if (item.Graphic.PictureFile)
                {
                    action = Factory.CreateStaticAction(file, (int)(item.Duration * 1000));
                }
                else
                {
                    action = Factory.CreateStaticAction(file, (int)(item.VixenDuration * 1000));
                }
                return true;
            }
            if (item.ActionType == ActionType.Twinkle)
            {
                action = Factory.CreateTwinkleAction(CreatePicture(item, data), (int)(item.Duration * 1000), item.Frequency);
                return true;
            }
            if (item.ActionType == ActionType.Flowing)
            {
                action = Factory.CreateFlowingAction(CreatePicture(item, data), (int)(item.Duration * 1000), item.Speed, GetDirection(item.Direction), GetFlowingEffect(item.FlowingEffect));
                return true;
            }
            if (item.ActionType == ActionType.Rotational)
            {
                action = Factory.CreateRotationAction(CreatePicture(item, data), (int)(item.Duration * 1000), item.Speed, GetDirection(item.Direction), GetRotationEffect(item.RotationEffect));
                return true;
            }
            // Builds one mask per step from the rows of ControlMap: step i lists the LED indices j
            // whose flag is set. Example: Step 2, LedCount 4 and row 0 of true, false, true, false
            // give a first mask of {0, 2}.
            if (item.ActionType == ActionType.CircleStepping)
            {
                List<SteppingMask> list = new List<SteppingMask>();

                for (int i = 0; i < item.Step; i++)
                {
                    var step = new List<int>();
                    for (int j = 0; j < data.PicService.LedCount; j++)
                    {
                        if (item.ControlMap[i, j])
                        {
                            step.Add(j);
                        }
                    }
                    list.Add(new SteppingMask(step.ToArray()));
                }
                // Circle stepping times each step with StepDuration rather than Duration.
                action = Factory.CreateCircleSteppingAction(CreatePicture(item, data), (int)(item.StepDuration * 1000), list.ToArray());
                return true;
            }
            action = null;
            return false;
        }

        /// <summary>
        /// Runs the converter on the finished model, publishes the sizes, then reports the outcome.
        /// A ROM overflow is reported instead of the converter's own result.
        /// </summary>
        void BuilWork(DataItem item, QFanModel model, IPorgressInvoke progress)
        {
            QFanConverter con = new QFanConverter();

            // Resources are always generated outside engineer mode, and in engineer mode only when
            // GenerateKernel is set. Progress is null when the handle does not implement
            // IProgressHandler.
            var parameter = new ConvertConfig()
            {
                EngineerMode = Engineer,
                GenerateResource = !Engineer || GenerateKernel,
                SourceFileName = item.FilePath,
                Model = model,
                Progress = progress as Quaneno.Core.IProgressHandler,
                ToolName = "Q-Fan 3.30"
            };
            var result = con.Convert(parameter);

            // The sizes are set on the UI thread so their change-event handlers run there.
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                RomSize = result.TotalRomSize;
                SpiSize = result.TotalSpiSizeInByte;
            }));

            // The total plus 2 must fit in the chip's ROM. With a chip RomSize of 4096, a total of
            // 4095 fails and 4094 passes.
            if (RomSize + 2 > item.Chip.RomSize)
            {
                MessageService.Show(Id.Fail_ROM);
                return;
            }

            if (result.Ok)
            {
                MessageService.Show(Id.Success);
            }
            else
            {
                MessageService.ShowDialog(result.Message, MessageBoxButton.OK, MessageBoxImage.Error, null);
            }
        }

        /// <summary>
        /// Returns the converted picture for the action's graphic from the plain or the inverted
        /// cache, so each graphic is converted at most once per build in each form. The converter
        /// is still chosen on every call.
        /// </summary>
        IPicture CreatePicture(ActionItem action, DataItem item)
        {
            IPictureConverter converter;
            // NY5+ (IxbeZo) uses the colour converter only when the mode is not Mono. NX1 families always
            // use the colour converter, and all other families use mono.
            if (item.Chip.Family == ChipFamily.IxbeZo)
            {
                if (item.Mode == ColorMode.Single) converter = new MonoPictureConverter(Factory);
                else converter = new ColorPictureConverter_IxbeZo(Factory) { Resolution = item.PicService.Resolution };
            }
            else if (item.Chip.Family == ChipFamily.NX1 || item.Chip.Family == ChipFamily.NX1EF)
            {
                converter = new ColorPictureConverter(Factory);
            }
            else
            {
                converter = new MonoPictureConverter(Factory);
            }

            if (action.Invert)
            {
                if (!InvertPictureList.ContainsKey(action.Graphic))
                {
                    // Inversion also needs the project's resolution and LED count, which the plain
                    // conversion does not take.
                    InvertPictureList[action.Graphic] = converter.GetInvertPicture(action.Graphic, item.PicService.Resolution, item.PicService.LedCount);
                }
                return InvertPictureList[action.Graphic];
            }
            else
            {
                if (!TempList.ContainsKey(action.Graphic))
                {
                    TempList[action.Graphic] = converter.GetPicture(action.Graphic);
                }
                return TempList[action.Graphic];
            }
        }

        RotationDirection GetDirection(DirectionType type)
        {
            // Any direction other than Counterclockwise maps to clockwise.
            return type == DirectionType.Counterclockwise ? RotationDirection.COUNTER_CLOCKWISE : RotationDirection.CLOCKWISE;
        }

        /// <summary>
        /// Maps the project's channel order to the converter's. Any unlisted value throws
        /// ArgumentOutOfRangeException, which Build's catch shows as an error dialog.
        /// </summary>
        ColorLEDType GetRGB(RGBType rgb)
        {
            switch (rgb)
            {
                case RGBType.RGB:
                    return ColorLEDType.R_G_B;
                case RGBType.RBG:
                    return ColorLEDType.R_B_G;
                case RGBType.BRG:
                    return ColorLEDType.B_R_G;
                case RGBType.BGR:
                    return ColorLEDType.B_G_R;
                case RGBType.GBR:
                    return ColorLEDType.G_B_R;
                case RGBType.GRB:
                    return ColorLEDType.G_R_B;
                default:
                    throw new ArgumentOutOfRangeException(nameof(rgb));
            }
        }
        /// <summary>
        /// Maps each LED timing option to the converter value of the same name. Unlisted values
        /// throw, as in GetRGB.
        /// </summary>
        LedType GetLEDData(LEDDataType data)
        {
            switch (data)
            {
                case LEDDataType.T0H300L900:
                    return LedType.T0H300L900;
                case LEDDataType.T0H400L800:
                    return LedType.T0H400L800;
                case LEDDataType.T0H500L700:
                    return LedType.T0H500L700;
                case LEDDataType.T0H600L600:
                    return LedType.T0H600L600;
                case LEDDataType.T1H600L600:
                    return LedType.T1H600L600;
                case LEDDataType.T1H700L500:
                    return LedType.T1H700L500;
                case LEDDataType.T1H800L400:
                    return LedType.T1H800L400;
                case LEDDataType.T1H900L300:
                    return LedType.T1H900L300;
                default:
                    throw new ArgumentOutOfRangeException(nameof(data));
            }
        }

        /// <summary>
        /// RotaryAppearing and any unlisted value both map to ROTATE_APPEAR, so this never throws.
        /// </summary>
        RotateEffect GetRotationEffect(RotationEffectType type)
        {
            switch (type)
            {
                case RotationEffectType.RotaryDisppearing: return RotateEffect.ROTATE_DISAPPEAR;
                case RotationEffectType.StaticAppearing: return RotateEffect.STATIC_APPEAR;
                case RotationEffectType.StaticDisppearing: return RotateEffect.STATIC_DISAPPEAR;
                case RotationEffectType.Rotary: return RotateEffect.ROTATE;
                case RotationEffectType.RotaryAppearing:
                default:
                    return RotateEffect.ROTATE_APPEAR;
            }
        }

        /// <summary>
        /// RotaryAppearingRotary and any unlisted value fall back to ROTARY_APPEARING_ROTARY.
        /// </summary>
        FlowingEffect GetFlowingEffect(FlowingEffectType type)
        {
            switch (type)
            {
                case FlowingEffectType.RotaryAppearingStatic: return FlowingEffect.ROTARY_APPEARING_STATIC;
                case FlowingEffectType.StaticAppearingRotary: return FlowingEffect.STATIC_APPEARING_ROTARY;
                case FlowingEffectType.StaticAppearingStatic: return FlowingEffect.STATIC_APPEARING_STATIC;
                case FlowingEffectType.RotaryAppearingRotary:
                default:
                    return FlowingEffect.ROTARY_APPEARING_ROTARY;
            }
        }
    }
}
