/*
 * Turns a chip body (an IMicronMaskRom) into either an editing control or a configure file,
 * choosing the path from body.Family and, for some families, from body.Id. CreateWindow wraps the
 * UserControl picked by CreateOptionControl, whose per-family helpers check the body's concrete
 * type before building a control; SwitchEngineerMode later flips a flag on a window's view model.
 * CreateConfigureFile filters by family, builds the file through CreateConfigure and hands it to
 * ConfigureFileManager.Write. CreateConfigure fills each family's configure file from
 * ConfigBlockConverter plus family-specific settings, using the private converters to map body
 * enums onto configure-side enums. A body that does not fit its family ends in an
 * ArgumentException with the message "Invalid Body".
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Chips.Gui.MaskOptionWindows.Common;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.View;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY4.View;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy4Plus.View;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY5.View;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsIxbeZo.View;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNy6.View;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsVALRATRA.View;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.View;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9S.View;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9T.View;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY9UB.View;
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNX1.View;
using Quaneno.Configure;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using TrimOffset = Quaneno.Bin.Core.Options.TrimOffset;

namespace Quaneno.Chips.Gui.Microns
{
    public partial class MaskOptionWindowManager
    {
        /// <summary>
        /// Builds the option control first, so an unsupported or mistyped body throws
        /// ArgumentException before any window is constructed. projectName, bodyRename and forceOk
        /// go only to HwOptionDefaultWindow, while the two engineer flags go only to the control.
        /// </summary>
        public static System.Windows.Window CreateWindow(IMicronMaskRom body, MaskOptionWindowConfig config, bool isEngineerMode = false, 
            bool isQuanenoEngineerMode = false, string projectName = "", string bodyRename = "", bool forceOk = false)
        {
            // The window receives a finished control; none of the window arguments reach
            // CreateOptionControl.
            return new HwOptionDefaultWindow(CreateOptionControl(body, config, isEngineerMode, isQuanenoEngineerMode), projectName, bodyRename, forceOk);
        }

        /// <summary>
        /// Dispatches on body.Family alone; each Get*UserControl helper then checks the concrete
        /// body type, and the NY8 and NY9UB helpers also choose a control by body.Id. A family
        /// without a case here, NY8F9 among them, reaches the default and throws. Example: a body
        /// with Family NY8B and Id NY8_TE64A_MaskRomId0x8101 goes to GetNy8UserControl, passes the
        /// NY8MaskRom check and returns HwOptionNy8TE64AControl.
        /// </summary>
        public static System.Windows.Controls.UserControl CreateOptionControl(IMicronMaskRom body, MaskOptionWindowConfig config, bool isEngineerMode = false,
            bool isQuanenoEngineerMode = false)
        {
            switch (body.Family)
            {
                case ChipFamily.NY4:
                    return GetNy4UserControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case ChipFamily.NY4Plus:
                    return GetNy4PlusUserControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case ChipFamily.NY5:
                    return GetNy5UserControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case ChipFamily.IxbeZo:
                    return GetIxbeZoUserControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case ChipFamily.NY6:
                    return GetNy6UserControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                // VALRATRA bodies are served by the NY7 helper, which accepts only an NY7MaskRom.
                case ChipFamily.VALRATRA:
                    return GetNy7UserControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                // NY8A and NY8B share one helper, which picks the control from body.Id and never
                // looks at which of the two families the body belongs to.
                case ChipFamily.NY8A:
                case ChipFamily.NY8B:
                    return GetNy8UserControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case ChipFamily.TELTENIX:
                    return GetTelteNixUserControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case ChipFamily.NY9T:
                    return GetNy9TUserControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case ChipFamily.NY9UB:
                    return GetNy9UBUserControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case ChipFamily.NX1:
                    return GetNx1UserControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case ChipFamily.NX1EF:
                    return GetNx1EFUserControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                // Reached by any family value not listed above.
                default:
                    throw NewInvalidBodyException();
            }
        }

        /// <summary>
        /// Changes the flag only when the window's DataContext is an AbstractHwOptionViewModel.
        /// targetWindow must not be null, because its DataContext is read directly.
        /// </summary>
        public static void SwitchEngineerMode(System.Windows.Window targetWindow, bool isOpenEngineerMode)
        {
            var vm = targetWindow.DataContext as AbstractHwOptionViewModel;
            // Any other DataContext, null included, makes the call a silent no-op rather than an
            // error.
            if (vm == null)
            {
                return;
            }
            // The window itself is untouched; only the view model's IsEngineerMode property is
            // set.
            vm.IsEngineerMode = isOpenEngineerMode;
        }

        /// <summary>
        /// Writes the configure file for body to the path fileParh. The family switch admits the
        /// thirteen families listed; any other family leaves configure null and throws
        /// ArgumentException before anything is written.
        /// </summary>
        public static void CreateConfigureFile(string fileParh, IMicronMaskRom body)
        {
            var hasResult = false;
            AbstractConfigureFile configure = null;
            switch (body.Family)
            {
                case ChipFamily.NY4:
                case ChipFamily.NY4Plus:
                case ChipFamily.NY5:
                case ChipFamily.IxbeZo:
                case ChipFamily.NY6:
                case ChipFamily.VALRATRA:
                case ChipFamily.NY8A:
                case ChipFamily.NY8B:
                case ChipFamily.NY9T:
                case ChipFamily.TELTENIX:
                case ChipFamily.NY9UB:
                case ChipFamily.NX1:
                case ChipFamily.NX1EF:
                    // For a listed family CreateConfigure either returns a new file object or
                    // throws, so configure is non-null whenever this line completes.
                    configure = CreateConfigure(body);
                    break;
            }
            // Only an unlisted family gets here with configure still null.
            if (configure == null && !hasResult)
            {
                throw new ArgumentException("Invalid Body");
            }
            if(!hasResult)
            {
                // The write comes after the whole configure object is built, so a body that fails
                // conversion throws before this method writes anything.
                ConfigureFileManager.Write(fileParh, configure);
            }
        }

        /// <summary>
        /// Maps each family to its configure file type, seeding it with the body's Id and a
        /// ConvertFrom of the body. The families that need a concrete body type (NY9T, NY8A, NY8B,
        /// NY9UB, NX1, NX1EF) break out of the switch when the pattern match fails. Those bodies,
        /// and any family without a case, fall through to the ArgumentException at the end. NY8F9
        /// has a case here but none in CreateOptionControl or CreateConfigureFile, so it can be
        /// built through this method only.
        /// </summary>
        public static AbstractConfigureFile CreateConfigure(IMicronMaskRom body)
        {
            switch (body.Family)
            {
                case ChipFamily.NY4:
                    // NY4 needs no concrete body type check; the converted block and Id are all it
                    // carries.
                    return new NY4ConfigureFile(body.Id, ConfigBlockConverter.ConvertFrom(body));
                case ChipFamily.NY4Plus:
                    // NY4Plus writes a IxbeZoVirtual configure file. This matches
                    // GetNy4PlusUserControl, which accepts only IxbeZoVirtualMaskRom bodies.
                    return new IxbeZoVirtualConfigureFile(body.Id, ConfigBlockConverter.ConvertFrom(body));
                case ChipFamily.NY5:
                    // Starts as Invalid and is replaced only when body.Id equals one of the listed
                    // raw values. The tests are independent ifs rather than else-ifs, but the
                    // values are distinct, so at most one matches. Example: Id 0x5045 fails the
                    // first test, matches the second and yields NY5_USmartPLusN055A03. An NY5 id
                    // that is not listed is passed on as Invalid.
                    MaskRomId usmartPlus = MaskRomId.Invalid;
                    if (body.Id == (MaskRomId)0x5047 || body.Id == (MaskRomId)0x5044)
                        usmartPlus = MaskRomId.NY5_USmartPLusA057ND02;
                    if (body.Id == (MaskRomId)0x5048 || body.Id == (MaskRomId)0x5045)
                        usmartPlus = MaskRomId.NY5_USmartPLusN055A03;
                    if (body.Id == (MaskRomId)0x5049 || body.Id == (MaskRomId)0x5046)
                        usmartPlus = MaskRomId.NY5_USmartPLusN055ND03;
                    if (body.Id == (MaskRomId)0x504A || body.Id == (MaskRomId)0x504B)
                        usmartPlus = MaskRomId.NY5_USmartPLusN058A02;
                    if (body.Id == (MaskRomId)0x504C)
                        usmartPlus = MaskRomId.NY5_USmartPLusN072A03;
                    if (body.Id == (MaskRomId)0x504D)
                        usmartPlus = MaskRomId.NY5_USmartPLusN072A03_ND04;
                    if (body.Id == (MaskRomId)0x504E)
                        usmartPlus = MaskRomId.NY5_USmartPLusN072A03_ND05;
                    // The result is passed as the fourth constructor argument, after the converted
                    // block and a null third argument.
                    return new NY5ConfigureFile(body.Id, ConfigBlockConverter.ConvertFrom(body), null, usmartPlus);
                case ChipFamily.IxbeZo:
                    return new IxbeZoConfigureFile(body.Id, ConfigBlockConverter.ConvertFrom(body));
                case ChipFamily.VALRATRA:
                    // VALRATRA writes an NY7ConfigureFile, matching the NY7 control and NY7MaskRom
                    // check used for it in CreateOptionControl.
                    return new NY7ConfigureFile(body.Id, ConfigBlockConverter.ConvertFrom(body));
                case ChipFamily.NY9T:
                    // NY9TSinkTypeConvert needs the NY9TMaskRom type, so a body of another type
                    // breaks out of the switch and ends at the final throw.
                    if (body is NY9TMaskRom ny9TBody)
                    {
                        // The nested ConfigBlockInfo initializer assigns OutputSinkType on the
                        // object the constructor created rather than replacing that object.
                        return new NY9TConfigureFile(body.Id, ConfigBlockConverter.ConvertFrom(body))
                        {
                            ConfigBlockInfo = { OutputSinkType = NY9TSinkTypeConvert(ny9TBody) }
                        };
                    }
                    break;
                case ChipFamily.NY8A:
                    // NY8A carries one extra RIFF entry holding the converted trim offset, and its
                    // ConfigBlockInfo receives clock, package, history and switch settings copied
                    // from the NY8 body.
                    if (body is NY8MaskRom ny8Body)
                    {
                        var id = body.Id;
                        var configBlock = ConfigBlockConverter.ConvertFrom(ny8Body);
                        // TrimOffsetConvert maps the body's trim setting onto the configure-side
                        // enum; a value outside its table becomes Offset_0 rather than throwing.
                        var riffInfos = new List<IExternalRiffSerializable> { new QuanenoRiffQWriterInfo { TrimOffset = TrimOffsetConvert(ny8Body.TrimSetting)} };
                        // As with NY9T, ConfigBlockInfo is a nested initializer that sets members
                        // on the constructor's object. CompatibleBodyHistory becomes one pair of
                        // description strings per history entry, and each OptionSwitch setting
                        // becomes true only when it is ON, so any other switch value reads as
                        // false.
                        return new NY8ConfigureFile(id, configBlock, riffInfos)
                        {
                            ConfigBlockInfo =
                            {
                                ExternalOscillatorClock = ExternalOscillatorClockConvert(ny8Body.HighXTFreq),
                                PackageType = ny8Body.PackageType,
                                NY8CodeConverterUseOnly = ny8Body.NY8CodeConverterUseOnly,
                                CompatibleBodyHistory = ny8Body.CompatibleBodyHistory.Select(item=>Tuple.Create(item.Item1.GetDescription(), item.Item2.GetDescription())).ToList(),
                                NewFunction = UseNY8NewFunction(ny8Body),
                                IspFunction = ny8Body.IspFunciton == OptionSwitch.ON,
                                UseTMxHRC = ny8Body.Use_TMx_HRC == OptionSwitch.ON,
                                SpecialVHRCFreq = ny8Body.SpecialIVRCFreq == OptionSwitch.ON
                            }
                        };
                    }
                    break;
                case ChipFamily.NY8B:
                    // NY8B writes an NY8TConfigureFile and sets only the clock, new-function and
                    // ISP settings, leaving package type and body history unset here.
                    if (body is NY8MaskRom ny8BBody)
                    {
                        var mods = new List<IExternalRiffSerializable>();
                        // The same single trim-offset RIFF entry as NY8A and NY9UB.
                        mods.Add(new QuanenoRiffQWriterInfo { TrimOffset = TrimOffsetConvert(ny8BBody.TrimSetting)});
                        var ny8TBody = new NY8TConfigureFile(body.Id, ConfigBlockConverter.ConvertFrom(ny8BBody), mods);
                        ny8TBody.ConfigBlockInfo.ExternalOscillatorClock = ExternalOscillatorClockConvert(ny8BBody.HighXTFreq);
                        // NewFunction needs both the TE64A id and the version C flag, so the flag
                        // on any other NY8B id gives false. NY8A instead tests the flag alone
                        // through UseNY8NewFunction, so an NY8A body with the flag set gets true
                        // whatever its id.
                        ny8TBody.ConfigBlockInfo.NewFunction = ny8BBody.Id == MaskRomId.NY8_TE64A_MaskRomId0x8101 && ny8BBody.IsNY8TE64AVersionC;
                        // True only for OptionSwitch.ON.
                        ny8TBody.ConfigBlockInfo.IspFunction = ny8BBody.IspFunciton == OptionSwitch.ON;
                        return ny8TBody;
                    }
                    break;
                case ChipFamily.NY8F9:
                    // No concrete body type is required; any body of this family is accepted.
                    return new NY8F9ConfigureFile(body.Id, ConfigBlockConverter.ConvertFrom(body));
                case ChipFamily.NY6:
                    // Same scheme as NY5: each listed raw id selects one named variant, and every
                    // other NY6 id stays Invalid. Example: Id 0x6024 matches only the third test
                    // and gives NY6_USmartPLusA067A03.
                    MaskRomId ny6USmartPlus = MaskRomId.Invalid;
                    if (body.Id == (MaskRomId)0x6022)
                        ny6USmartPlus = MaskRomId.NY6_USmartPLusA067A01;
                    if (body.Id == (MaskRomId)0x6023)
                        ny6USmartPlus = MaskRomId.NY6_USmartPLusA067A02;
                    if (body.Id == (MaskRomId)0x6024)
                        ny6USmartPlus = MaskRomId.NY6_USmartPLusA067A03;
                    if (body.Id == (MaskRomId)0x6025)
                        ny6USmartPlus = MaskRomId.NY6_USmartPLusA067F01;
                    if (body.Id == (MaskRomId)0x6026)
                        ny6USmartPlus = MaskRomId.NY6_USmartPLusA067F02;
                    return new NY6ConfigureFile(body.Id, ConfigBlockConverter.ConvertFrom(body), null, ny6USmartPlus);
                case ChipFamily.NY9UB:
                    // A body that is not an NY9UBMaskRom breaks out and ends at the final throw.
                    if (body is NY9UBMaskRom ny9UBBody)
                    {
                        // NY9UB's only extra content is the trim-offset RIFF entry, built as for
                        // NY8.
                        return new NY9UBConfigureFile(body.Id, ConfigBlockConverter.ConvertFrom(body), new List<IExternalRiffSerializable> { new QuanenoRiffQWriterInfo { TrimOffset = TrimOffsetConvert(ny9UBBody.TrimSetting)} });
                    }
                    break;
                case ChipFamily.TELTENIX:
                    return new TELTENIXConfigureFile(body.Id, ConfigBlockConverter.ConvertFrom(body));
                case ChipFamily.NX1:
                    // NX1 sets the oscillator clock from SystemClock, the LVR voltage through
                    // VoltageTypeConvert, and copies CyberonVREnable, CyberonVRType, VrRamSaving
                    // and VrAdapt unchanged.
                    if (body is Nx1MaskRom maskRom)
                    {
                        return new NX1ConfigureFile(body.Id, ConfigBlockConverter.ConvertFrom(maskRom))
                        {
                            ConfigBlockInfo =
                            {
                                ExternalOscillatorClock = ExternalOscillatorClockConvertNX1(maskRom.SystemClock),
                                CyberonVREnable = maskRom.CyberonVREnable,
                                CyberonVRType = maskRom.CyberonVRType,
                                VrRamSaving = maskRom.VrRamSaving,
                                VrAdapt = maskRom.VrAdapt,
                                LVR = VoltageTypeConvert(maskRom.LvrVoltage)
                            }
                        };
                    }
                    break;
                case ChipFamily.NX1EF:
                    // NX1EF uses the same Nx1MaskRom type but builds an NX1FConfigureFile. It
                    // copies the ISP type, SPI flash size index and UART baud rate, and does not
                    // set the oscillator clock or LVR.
                    if (body is Nx1MaskRom maskRomEF)
                    {
                        return new NX1FConfigureFile(body.Id, ConfigBlockConverter.ConvertFrom(maskRomEF))
                        {
                            ConfigBlockInfo =
                            {
                                CyberonVREnable = maskRomEF.CyberonVREnable,
                                CyberonVRType = maskRomEF.CyberonVRType,
                                VrRamSaving = maskRomEF.VrRamSaving,
                                VrAdapt = maskRomEF.VrAdapt,
                                ISPType = maskRomEF.ISPType,
                                SpiFlashSizeIndex = maskRomEF.SpiFlashSizeIndex,
                                UARTBaudRate = maskRomEF.UARTBaudRate
                            }
                        };
                    }
                    break;
            }
            // Reached by families without a case and by bodies whose concrete type failed one of
            // the pattern matches above.
            throw new ArgumentException("Invalid Body");
        }

        /// <summary>
        /// Maps name for name, in steps of 5 from -100 to +100; the unqualified TrimOffset is the
        /// Options enum from the alias at the top of the file, and Core.TrimOffset is the body-side
        /// enum. Any value without a case falls to Offset_0. Example:
        /// Core.TrimOffset.Offset_Negative_35 returns TrimOffset.Offset_Negative_35.
        /// </summary>
        private static TrimOffset TrimOffsetConvert(Core.TrimOffset trimOffset)
        {
            switch (trimOffset)
            {
                case Core.TrimOffset.Offset_5:
                    return TrimOffset.Offset_5;
                case Core.TrimOffset.Offset_10:
                    return TrimOffset.Offset_10;
                case Core.TrimOffset.Offset_15:
                    return TrimOffset.Offset_15;
                case Core.TrimOffset.Offset_20:
                    return TrimOffset.Offset_20;
                case Core.TrimOffset.Offset_25:
                    return TrimOffset.Offset_25;
                case Core.TrimOffset.Offset_30:
                    return TrimOffset.Offset_30;
                case Core.TrimOffset.Offset_35:
                    return TrimOffset.Offset_35;
                case Core.TrimOffset.Offset_40:
                    return TrimOffset.Offset_40;
                case Core.TrimOffset.Offset_45:
                    return TrimOffset.Offset_45;
                case Core.TrimOffset.Offset_50:
                    return TrimOffset.Offset_50;
                case Core.TrimOffset.Offset_55:
                    return TrimOffset.Offset_55;
                case Core.TrimOffset.Offset_60:
                    return TrimOffset.Offset_60;
                case Core.TrimOffset.Offset_65:
                    return TrimOffset.Offset_65;
                case Core.TrimOffset.Offset_70:
                    return TrimOffset.Offset_70;
                case Core.TrimOffset.Offset_75:
                    return TrimOffset.Offset_75;
                case Core.TrimOffset.Offset_80:
                    return TrimOffset.Offset_80;
                case Core.TrimOffset.Offset_85:
                    return TrimOffset.Offset_85;
                case Core.TrimOffset.Offset_90:
                    return TrimOffset.Offset_90;
                case Core.TrimOffset.Offset_95:
                    return TrimOffset.Offset_95;
                case Core.TrimOffset.Offset_100:
                    return TrimOffset.Offset_100;
                case Core.TrimOffset.Offset_Negative_5:
                    return TrimOffset.Offset_Negative_5;
                case Core.TrimOffset.Offset_Negative_10:
                    return TrimOffset.Offset_Negative_10;
                case Core.TrimOffset.Offset_Negative_15:
                    return TrimOffset.Offset_Negative_15;
                case Core.TrimOffset.Offset_Negative_20:
                    return TrimOffset.Offset_Negative_20;
                case Core.TrimOffset.Offset_Negative_25:
                    return TrimOffset.Offset_Negative_25;
                case Core.TrimOffset.Offset_Negative_30:
                    return TrimOffset.Offset_Negative_30;
                case Core.TrimOffset.Offset_Negative_35:
                    return TrimOffset.Offset_Negative_35;
                case Core.TrimOffset.Offset_Negative_40:
                    return TrimOffset.Offset_Negative_40;
                case Core.TrimOffset.Offset_Negative_45:
                    return TrimOffset.Offset_Negative_45;
                case Core.TrimOffset.Offset_Negative_50:
                    return TrimOffset.Offset_Negative_50;
                case Core.TrimOffset.Offset_Negative_55:
                    return TrimOffset.Offset_Negative_55;
                case Core.TrimOffset.Offset_Negative_60:
                    return TrimOffset.Offset_Negative_60;
                case Core.TrimOffset.Offset_Negative_65:
                    return TrimOffset.Offset_Negative_65;
                case Core.TrimOffset.Offset_Negative_70:
                    return TrimOffset.Offset_Negative_70;
                case Core.TrimOffset.Offset_Negative_75:
                    return TrimOffset.Offset_Negative_75;
                case Core.TrimOffset.Offset_Negative_80:
                    return TrimOffset.Offset_Negative_80;
                case Core.TrimOffset.Offset_Negative_85:
                    return TrimOffset.Offset_Negative_85;
                case Core.TrimOffset.Offset_Negative_90:
                    return TrimOffset.Offset_Negative_90;
                case Core.TrimOffset.Offset_Negative_95:
                    return TrimOffset.Offset_Negative_95;
                case Core.TrimOffset.Offset_Negative_100:
                    return TrimOffset.Offset_Negative_100;
                default:
                    return TrimOffset.Offset_0;
            }
        }

        /// <summary>
        /// Whether an NY8A configure file marks the body as using the new function set. As for
        /// NY8B, only a body flagged as the version C silicon uses it; every other body keeps the
        /// configure file's default, false.
        /// </summary>
        private static bool UseNY8NewFunction(NY8MaskRom body)
        {
            return body.IsNY8TE64AVersionC;
        }

        /// <summary>
        /// Maps the body's IrcFreq to an external oscillator setting. _32Mhz shares the default
        /// branch, so it and every unlisted value give OC_External_8M. The labels written after
        /// default still match by value, since C# does not test case labels by position. Example:
        /// _73728Mhz gives OC_External_12M.
        /// </summary>
        private static OscillatorClockType ExternalOscillatorClockConvert(IrcFreq oscillatorClock)
        {
            switch (oscillatorClock)
            {
                case IrcFreq._1_109Mhz:
                    return OscillatorClockType.OC_External_0_455M;
                case IrcFreq._24Mhz:
                    return OscillatorClockType.OC_External_6M;
                case IrcFreq._32Mhz:
                default:
                    return OscillatorClockType.OC_External_8M;
                case IrcFreq._65Mhz:
                    return OscillatorClockType.OC_External_10M;
                case IrcFreq._73728Mhz:
                    return OscillatorClockType.OC_External_12M;
                case IrcFreq._90112Mhz:
                    return OscillatorClockType.OC_External_16M;
                case IrcFreq._131072Mhz:
                    return OscillatorClockType.OC_External_20M;
            }
        }

        /// <summary>
        /// Same pattern for NX1: _32Mhz and every unlisted SystemClock give OC_External_32M.
        /// Example: _40Mhz gives OC_External_40M.
        /// </summary>
        private static OscillatorClockType ExternalOscillatorClockConvertNX1(SystemClock clock)
        {
            switch (clock)
            {
                case SystemClock._12Mhz:
                    return OscillatorClockType.OC_External_12M;
                case SystemClock._16Mhz:
                    return OscillatorClockType.OC_External_16M;
                case SystemClock._24Mhz:
                    return OscillatorClockType.OC_External_24M;
                case SystemClock._40Mhz:
                    return OscillatorClockType.OC_External_40M;
                case SystemClock._48Mhz:
                    return OscillatorClockType.OC_External_48M;
                case SystemClock._32Mhz:
                default:
                    return OscillatorClockType.OC_External_32M;
            }
        }

        /// <summary>
        /// Builds one entry per NY9TMicronPin; pins of any other type are skipped, so a body with
        /// no such pins yields an empty dictionary.
        /// </summary>
        private static Dictionary<PinType, SinkCurrentType> NY9TSinkTypeConvert(NY9TMaskRom maskRom)
        {
            var result = new Dictionary<PinType, SinkCurrentType>();
            foreach (var pin in maskRom.Pins)
            {
                if (pin is NY9TMicronPin ny9TMicronPin)
                {
                    // The key comes from GetPinName's string looked up with
                    // GetValueFromDescription against typeof(PinType) and cast to PinType.
                    // Example: port A with feet 3 gives the string "PA3".
                    var pinType = (PinType)GetPinName(ny9TMicronPin.Port, ny9TMicronPin.Feet).GetValueFromDescription(typeof(PinType));
                    // IsNormalSink true gives Normal, false gives Strong.
                    var sinkType = ny9TMicronPin.IsNormalSink ? SinkCurrentType.Normal : SinkCurrentType.Strong;
                    // Dictionary.Add throws ArgumentException on a repeated key, so two pins that
                    // resolve to the same PinType make the whole conversion fail.
                    result.Add(pinType, sinkType);
                }
            }
            return result;
        }

        /// <summary>
        /// Name-for-name mapping of the listed LVR voltages. Any other LvrVoltage returns
        /// VoltageType.Invalid, which is what an NX1 configure file's LVR receives for such a body.
        /// </summary>
        private static VoltageType VoltageTypeConvert(LvrVoltage lvrVoltage)
        {
            switch (lvrVoltage)
            {
                case LvrVoltage.V2r0:
                    return VoltageType.V2r0;
                case LvrVoltage.V2r2:
                    return VoltageType.V2r2;
                case LvrVoltage.V2r3:
                    return VoltageType.V2r3;
                case LvrVoltage.V2r4:
                    return VoltageType.V2r4;
                case LvrVoltage.V2r5:
                    return VoltageType.V2r5;
                case LvrVoltage.V3r2:
                    return VoltageType.V3r2;
                case LvrVoltage.V3r3:
                    return VoltageType.V3r3;
                case LvrVoltage.V3r4:
                    return VoltageType.V3r4;
                case LvrVoltage.V3r5:
                    return VoltageType.V3r5;
                case LvrVoltage.V3r6:
                    return VoltageType.V3r6;
                case LvrVoltage.V3r7:
                    return VoltageType.V3r7;
                case LvrVoltage.V3r8:
                    return VoltageType.V3r8;
                case LvrVoltage.V3r9:
                    return VoltageType.V3r9;
                case LvrVoltage.V4r0:
                    return VoltageType.V4r0;
                case LvrVoltage.V4r1:
                    return VoltageType.V4r1;
                case LvrVoltage.V4r8:
                    return VoltageType.V4r8;
                case LvrVoltage.V5r0:
                    return VoltageType.V5r0;
                case LvrVoltage.V5r1:
                    return VoltageType.V5r1;
                case LvrVoltage.V5r3:
                    return VoltageType.V5r3;
                case LvrVoltage.V5r4:
                    return VoltageType.V5r4;
                case LvrVoltage.V6r6:
                    return VoltageType.V6r6;
            }
            return VoltageType.Invalid;
        }

        /// <summary>
        /// Builds the name as "P", the port letter and the feet number, so port C with feet 12
        /// gives "PC12". A port outside A to F gives an empty string.
        /// </summary>
        private static string GetPinName(MicronPort port, int feet)
        {
            switch (port)
            {
                case MicronPort.A:
                    return $"PA{feet}";
                case MicronPort.B:
                    return $"PB{feet}";
                case MicronPort.C:
                    return $"PC{feet}";
                case MicronPort.D:
                    return $"PD{feet}";
                case MicronPort.E:
                    return $"PE{feet}";
                case MicronPort.F:
                    return $"PF{feet}";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Like the other single-control helpers (IxbeZo, NY6, NY7, NY9T, NX1, NX1EF), checks the
        /// concrete type and throws the shared ArgumentException for a mismatched body.
        /// </summary>
        private static UserControl GetNy4UserControl(IMicronMaskRom body, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            if (!(body is NY4MaskRom))
            {
                throw NewInvalidBodyException();
            }
            return new HwOptionNy4Control(body, config, isEngineerMode, isQuanenoEngineerMode);
        }

        private static UserControl GetNy4PlusUserControl(IMicronMaskRom body, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            // NY4Plus bodies are represented by IxbeZoVirtualMaskRom, not by a dedicated NY4Plus
            // type.
            if (!(body is IxbeZoVirtualMaskRom))
            {
                throw NewInvalidBodyException();
            }
            return new HwOptionNy4PlusControl(body, config, isEngineerMode, isQuanenoEngineerMode);
        }

        /// <summary>
        /// Picks the IR variant when at least one pin supports MicronPinFunction.IRDetection. Any
        /// stops at the first match, and a body with no such pin, or no pins at all, gets
        /// HwOptionNy5NoIRControl.
        /// </summary>
        private static UserControl GetNy5UserControl(IMicronMaskRom body, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            if (!(body is NY5MaskRom))
            {
                throw NewInvalidBodyException();
            }
            if (body.Pins.Any(i => i.Supports(MicronPinFunction.IRDetection)))
            {
                return new HwOptionNy5Control(body, config, isEngineerMode, isQuanenoEngineerMode);
            }
            return new HwOptionNy5NoIRControl(body, config, isEngineerMode, isQuanenoEngineerMode);
        }

        private static UserControl GetIxbeZoUserControl(IMicronMaskRom body, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            if (!(body is IxbeZoMaskRom))
            {
                throw NewInvalidBodyException();
            }
            return new HwOptionIxbeZoControl(body, config, isEngineerMode, isQuanenoEngineerMode);
        }

        private static UserControl GetNy6UserControl(IMicronMaskRom body, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            if (!(body is NY6MaskRom))
            {
                throw NewInvalidBodyException();
            }
            return new HwOptionNy6Control(body, config, isEngineerMode, isQuanenoEngineerMode);
        }

        private static UserControl GetNy7UserControl(IMicronMaskRom body, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            if (!(body is NY7MaskRom))
            {
                throw NewInvalidBodyException();
            }
            return new HwOptionNy7Control(body, config, isEngineerMode, isQuanenoEngineerMode);
        }

        /// <summary>
        /// Checks the type, then picks the control from body.Id alone. Several ids share one
        /// control; for example 0x8025 and 0x802D both give HwOptionNy8A051HControl. An NY8MaskRom
        /// whose id has no case throws, so each new NY8 id needs a case here before its window can
        /// open.
        /// </summary>
        private static UserControl GetNy8UserControl(IMicronMaskRom body, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            if (!(body is NY8MaskRom))
            {
                throw NewInvalidBodyException();
            }
            switch (body.Id)
            {
                case MaskRomId.NY8_A051_53A_MaskRom_MaskRomId0x8000:
                case MaskRomId.NY8_A051_53B_MaskRom_MaskRomId0x8001:
                    return new HwOptionNy8A051_053AControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_A051BCDEF_MaskRom_MaskRomId0x8004:
                case MaskRomId.NY8_A051BCDEF_MaskRom_MaskRomId0x8006:
                case MaskRomId.NY8_A051BCDEF_MaskRom_MaskRomId0x800D:
                    return new HwOptionNy8A051BCDControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_A050C_MaskRomId0x8017:
                case MaskRomId.NY8_A050D_MaskRomId0x8021:
                case MaskRomId.NY8_A050DE_MaskRomId0x8035:
                    return new HwOptionNy8A050DControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_A051F_MaskRomId0x8014:
                    return new HwOptionNy8A051FControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_AE51DE_MaskRom_MaskRomId0x8019:
                    return new HwOptionNy8AE51DControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_AE51F_MaskRomId0x8007:
                    return new HwOptionNy8AE51FControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_A051DE_MaskRomId0x8013:
                    return new HwOptionNy8A051EControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_A051G_MaskRom_MaskRomId0x801A:
                    return new HwOptionNy8A051GControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_A051H_MaskRomId0x8025:
                case MaskRomId.NY8_A051HM_MaskRomId0x802D:
                    return new HwOptionNy8A051HControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_A051JK_MaskRomId0x802E:
                case MaskRomId.NY8_A051JJ_MaskRomId0x802F:
                case MaskRomId.NY8_A051JJ1_MaskRomId0x8030:
                    return new HwOptionNy8A051JControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_A053BDE_MaskRom_MaskRomId0x8005:
                case MaskRomId.NY8_A053ADE_MaskRomId0x800E:
                    return new HwOptionNy8A053BDControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_A052FCFX_MaskRomId0x802A:
                    return new HwOptionNy8A052EControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_A053EF_MaskRom_MaskRomId0x8015:
                    return new HwOptionNy8A053EControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_A054AB_MaskRom_MaskRomId0x800F:
                    return new HwOptionNy8A054AControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_A054D_MaskRom_MaskRomId0x8011:
                    return new HwOptionNy8A054DControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_A054E_MaskRomId0x801E:
                case MaskRomId.NY8_A054EM_MaskRomId0x8033:
                    return new HwOptionNy8A054EControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_A056A_MaskRom_MaskRomId0x8002:
                    return new HwOptionNy8A056AControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_B_MaskRom_MaskRomId0x8009:
                    return new HwOptionNy8BControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_B072A_MaskRom_MaskRomId0x800A:
                    return new HwOptionNy8B072AControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_B060CD_MaskRomId0x801F:
                case MaskRomId.NY8_B060DE_MaskRomId0x8024:
                    return new HwOptionNy8B060DControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_B061DF_MaskRomId0x801C:
                    return new HwOptionNy8B061DControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_B062DFK_MaskRomId0x8012:
                    return new HwOptionNy8B062DControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_B062AB_MaskRom_MaskRomId0x8016:
                    return new HwOptionNy8B062AControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_B062B_MaskRom_MaskRomId0x8018:
                    return new HwOptionNy8B062BControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                // Six ids from differently named groups share HwOptionNy8B062EControl.
                case MaskRomId.NY8_B062EGH_MaskRomId0x8003:
                case MaskRomId.NY8_B062EJ_MaskRomId0x800C:
                case MaskRomId.NY8_NY8_B062ENK_MaskRom_MaskRomId0x8031:
                case MaskRomId.NY8_B062ENKM_MaskRomId0x8036:
                case MaskRomId.NY8_B064N_MaskRomId0x8038:
                case MaskRomId.NY8_B066B_MaskRom_MaskRomId0x8029:
                    return new HwOptionNy8B062EControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_BE62D_MaskRom_MaskRomId0x8020:
                    return new HwOptionNy8BE62DControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_BM62DF_MaskRomId0x801D:
                case MaskRomId.NY8_BM62DFK_MaskRomId0x802B:
                    return new HwOptionNy8BM62DControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_BM72A_MaskRom_MaskRomId0x801B:
                    return new HwOptionNy8BM72AControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_TM52DF_MaskRomId0x8100:
                case MaskRomId.NY8_TM52DPF_MaskRomId0x8104:
                    return new HwOptionNy8TM52DControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                // Both TE64 ids share one control.
                case MaskRomId.NY8_TE64_MaskRomId0x8027:
                case MaskRomId.NY8_TE64A_MaskRomId0x8101:
                    return new HwOptionNy8TE64AControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_BM84AF_MaskRom_MaskRomId0x802C:
                    return new HwOptionNy8BM84AControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_BF2241AB_MaskRom_MaskRomId0x8034:
                case MaskRomId.NY8_BF2241E_MaskRom_MaskRomId0x8037:
                    return new HwOptionNy8BF2241Control(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_BF2481A_MaskRom_MaskRomId0x8032:
                    return new HwOptionNy8BF2481Control(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY8_TM64AF_MaskRom_MaskRomId0x8103:
                    return new HwOptionNy8TM64AControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                // An NY8 body with an unlisted id fails here even though CreateConfigure would
                // still build a file for it.
                default:
                    throw NewInvalidBodyException();
            }
        }

        private static UserControl GetTelteNixUserControl(IMicronMaskRom body, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            // The TELTENIX editors (HWOptionsTELTENIX/View) are left out of the library: their view
            // model is not in the source (see the part's README). A TELTENIX body is therefore
            // refused with the same "Invalid Body" as a body of an unknown family.
            throw NewInvalidBodyException();
        }

        private static UserControl GetNy9TUserControl(IMicronMaskRom body, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            if (!(body is NY9TMaskRom))
            {
                throw NewInvalidBodyException();
            }
            return new HwOptionNy9TControl(body, config, isEngineerMode, isQuanenoEngineerMode);
        }

        /// <summary>
        /// Only the two named ids get dedicated controls, P132 the NY9S one and P128B1 the UP02A
        /// one. Every other NY9UBMaskRom id falls back to HwOptionNy9UbControl rather than
        /// throwing, unlike the NY8 helper.
        /// </summary>
        private static UserControl GetNy9UBUserControl(IMicronMaskRom body, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            if (!(body is NY9UBMaskRom))
            {
                throw NewInvalidBodyException();
            }
            switch (body.Id)
            {
                case MaskRomId.NY9_P132:
                    return new HwOptionNy9SControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                case MaskRomId.NY9_P128B1:
                    return new HwOptionNy9UP02AControl(body, config, isEngineerMode, isQuanenoEngineerMode);
                default:
                    return new HwOptionNy9UbControl(body, config, isEngineerMode, isQuanenoEngineerMode);
            }
        }

        /// <summary>
        /// NX1 and NX1EF share the Nx1MaskRom type check and differ only in the control they build.
        /// </summary>
        private static UserControl GetNx1UserControl(IMicronMaskRom body, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            if (!(body is Nx1MaskRom))
            {
                throw NewInvalidBodyException();
            }
            return new HwOptionNx1Control(body, config, isEngineerMode, isQuanenoEngineerMode);
        }

        /// <summary>
        /// Same type check as NX1; the NX1EF choice comes from the family value, not from the body
        /// type.
        /// </summary>
        private static UserControl GetNx1EFUserControl(IMicronMaskRom body, MaskOptionWindowConfig config, bool isEngineerMode, bool isQuanenoEngineerMode)
        {
            if (!(body is Nx1MaskRom))
            {
                throw NewInvalidBodyException();
            }
            return new HwOptionNx1FControl(body, config, isEngineerMode, isQuanenoEngineerMode);
        }
        
        /// <summary>
        /// Returns the exception instead of throwing it, so each caller writes throw
        /// NewInvalidBodyException() and the stack trace starts in the calling method. The message
        /// matches the literal thrown directly by CreateConfigure and CreateConfigureFile, so
        /// callers see one message for every refused body.
        /// </summary>
        private static ArgumentException NewInvalidBodyException()
        {
            return new ArgumentException("Invalid Body");
        }
    }
}
