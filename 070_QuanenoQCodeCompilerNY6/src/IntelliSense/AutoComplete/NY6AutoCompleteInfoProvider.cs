/*
 * Supplies QCode auto-complete words for an NY6 target, one list per source section. The base
 * class asks GetAvailableItemBySection for a section id, and each helper returns words as
 * AutoCompleteItem texts made by QcText. Option words come from the OptionId enum, filtered by
 * each value's OptionAttribute section and by whether the value supports the target body. Io words
 * are a fixed list. Path words are a fixed list trimmed by two hardware capability checks on the
 * body, which is the only state and is read on each request.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.Options;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.IntelliSense.AutoComplete
{
    class NY6AutoCompleteInfoProvider : AutoCompleteInfoProviderBase
    {
        /// <summary>
        /// Mask ROM body whose capabilities decide which option and path words appear; set once by
        /// the constructor.
        /// </summary>
        private IMaskRom targetBody;

        /// <summary>
        /// The body is stored without a null check and is read only when Option or Path words are
        /// requested.
        /// </summary>
        public NY6AutoCompleteInfoProvider(IMaskRom body)
        {
            this.targetBody = body;
        }

        /// <summary>
        /// Sections other than Option, Io and Path get an empty array, so callers receive an empty
        /// list rather than null.
        /// </summary>
        protected override IEnumerable<AutoCompleteItem> GetAvailableItemBySection(SectionId sectionId)
        {
            switch (sectionId)
            {
                // Option words come from the OptionId enum, not a fixed list, so a new enum value
                // with an Option-section OptionAttribute appears here when its Supports check
                // passes for the body.
                case SectionId.Option: return collectOption();
                case SectionId.Io: return collectIo();
                // Path covers event names, timing and setting words and their value keywords, all
                // in one flat list.
                case SectionId.Path: return collectPath();
                default: return new AutoCompleteItem[0];
            }
        }

        /// <summary>
        /// Calls QcText eagerly while filling a list, then wraps the list in a lazy Select, so
        /// AutoCompleteItem objects are created anew each time the result is enumerated.
        /// </summary>
        private IEnumerable<AutoCompleteItem> collectOption()
        {
            var textSet = new List<string>();
            foreach (OptionId id in Enum.GetValues(typeof(OptionId)).OfType<OptionId>())
            {
                // None is skipped before the attribute lookup, so it never becomes a word,
                // whatever attribute it carries.
                if (id == OptionId.None) continue;

                // Reflection reads the OptionAttribute on the enum field named by id.ToString();
                // FirstOrDefault gives null when the field has none.
                var attr = id.GetType().GetMember(id.ToString()).First().GetCustomAttributes(false).OfType<OptionAttribute>().FirstOrDefault();
                // Values without the attribute, or tagged for another section, are left out; an id
                // whose attribute Section is Io, for example, is not offered here.
                if (attr == null || attr.Section != SectionId.Option) continue;

                // Supports is checked last, for each value, against the body given to the
                // constructor.
                if (id.Supports(targetBody))
                {
                    textSet.Add(id.QcText());
                }
            }
            // Duplicates are not removed: two ids with the same QcText would give two items.
            return textSet.Select(txt => new AutoCompleteItem { Text = txt });
        }

        /// <summary>
        /// Io words are the same for every body, since none is filtered by capability, and the
        /// Select is lazy, so QcText runs each time the result is enumerated.
        /// </summary>
        private IEnumerable<AutoCompleteItem> collectIo()
        {
            // Holds port names PortA to PortH plus pin mode, pull, trigger and oscillator words;
            // OFF here and Off in the Path list are different ids.
            return new ReservedWordId[]
            {
                ReservedWordId.Oscillator,
                ReservedWordId.PortA,
                ReservedWordId.PortB,
                ReservedWordId.PortC,
                ReservedWordId.PortD,
                ReservedWordId.PortE,
                ReservedWordId.PortF,
                ReservedWordId.PortG,
                ReservedWordId.PortH,
                ReservedWordId.DirectInputMode,
                ReservedWordId.DirectOutputMode,
                ReservedWordId.Reset,
                ReservedWordId.IrTx,
                ReservedWordId.OscInMode,
                ReservedWordId.OscOutMode,
                ReservedWordId.PullHigh,
                ReservedWordId.PullLow,
                ReservedWordId.Floating,
                ReservedWordId.Flash,
                ReservedWordId.Push,
                ReservedWordId.Disable,
                ReservedWordId.OFF,
                ReservedWordId.Booster,
            }
            .Select(id => new AutoCompleteItem { Text = id.QcText() });
        }

        /// <summary>
        /// Path words start from one master array, and whole groups are then removed for
        /// capabilities the body lacks.
        /// </summary>
        private IEnumerable<AutoCompleteItem> collectPath()
        {
            // Items are returned in this order. An id leaves the list for a body only if it is
            // also named in one of the Except arrays below, so a new capability-dependent word
            // must be added in both places.
            var ids = new ReservedWordId[]
                {
                    ReservedWordId.Init,
                    ReservedWordId.Start,
                    ReservedWordId.HookBack,
                    ReservedWordId.HookBackColdBoot,
                    ReservedWordId.Trigger,
                    ReservedWordId.WarmBootTrigger,
                    ReservedWordId.ColdBootTrigger,
                    ReservedWordId.Le0Trigger,
                    ReservedWordId.BatteryProtect,
                    ReservedWordId.ReleaseBatteryProtect,
                    ReservedWordId.PreMelody,
                    ReservedWordId.Exit,
                    ReservedWordId.IrTxPlayEvent,
                    ReservedWordId.IrTxPlayEnd,
                    ReservedWordId.__IrTxConnectionPreevent__,
                    ReservedWordId.__IrTxPowerOffEvent__,
                    ReservedWordId.StandbyToSleep,
                    ReservedWordId.SleepToStandby,
                    ReservedWordId.PeriodicWakeup,

                    ReservedWordId.VioDuration,
                    ReservedWordId.VioReleaseTime,
                    ReservedWordId.VioAdjustment,
                    ReservedWordId.KeyReleaseTime,
                    ReservedWordId.KeyFineAdjustment,
                    ReservedWordId.ScanFourPass,
                    ReservedWordId.SampleRate,
                    ReservedWordId.Interpolation,
                    ReservedWordId.COLD,
                    ReservedWordId.WARM,

                    ReservedWordId.Signal,
                    ReservedWordId.ConnectorState,
                    ReservedWordId.ConnectorInOut,
                    ReservedWordId.ConnectorOnAt,
                    ReservedWordId.NaviLed,
                    ReservedWordId.All,
                    ReservedWordId.Input,
                    ReservedWordId.Output,
                    ReservedWordId.On,
                    ReservedWordId.Indeterminate,
                    ReservedWordId.Low,
                    ReservedWordId.Charge,
                    ReservedWordId.ConnectedAt,
                    ReservedWordId.m_AC,
                    ReservedWordId.m_USB,
                    ReservedWordId.Zero,
                    ReservedWordId.One,
                    ReservedWordId.Off,
                    ReservedWordId.Blink_5Hz,
                    ReservedWordId.Blink_2DotHz,
                    ReservedWordId.Bright,
                    ReservedWordId.Middle,
                    ReservedWordId.Dark,
                    ReservedWordId.Both,
                    ReservedWordId.Success,
                    ReservedWordId.Fail,
                    ReservedWordId.RedLed,

                    ReservedWordId.RefreshRate,
                    ReservedWordId.At_120Hz,
                    ReservedWordId.At_30Hz,
                    ReservedWordId.At_60Hz,
                    ReservedWordId.At_72Hz,
                    ReservedWordId.At_80Hz,
                    ReservedWordId.At_90Hz,
                    ReservedWordId.At_90Hz_with_120Hz_flicker_free,
                    ReservedWordId.At_96Hz,
                    ReservedWordId.Density,
                    ReservedWordId.Point,
                    ReservedWordId.Datum,
                    ReservedWordId.LightSensorInit,
                    ReservedWordId.LightSensorWAIT,
                    ReservedWordId.SensorReadBack,
                    ReservedWordId.Al,
                    ReservedWordId.Command,
                    ReservedWordId.LongDigitInput,
                    ReservedWordId.DirectInput,
                    ReservedWordId.Wait_Gate_ae,
                    ReservedWordId.Wait_tB,
                    ReservedWordId.Wait_tV,
                    ReservedWordId.Wait_StartLow,
                    ReservedWordId.Wait_StartHigh,

                    ReservedWordId.Transmission,
                    ReservedWordId.Mode2,
                    ReservedWordId.Mode3,
                    ReservedWordId.TurboTimer,
                    ReservedWordId.SoundVolumeLevel,
                    ReservedWordId.ContrastLevel,
                    ReservedWordId.ChromaLevel,
                    ReservedWordId.Shc,

                    ReservedWordId.DirectInputTriggerTable,
                    ReservedWordId.DirectInputLevelKeyDetection,
                    ReservedWordId.DirectInputMultiEntryDetection,
                    ReservedWordId.DirectInputMatrixWakeupDetection,
                    ReservedWordId.DirectInputWakeupDetection,
                    ReservedWordId.DirectInputWakeupDetectionPlus,
                    ReservedWordId.DirectInputShifting,
                    ReservedWordId.DirectInputBinaryShifting,
                    ReservedWordId.DirectInputBinaryShifting_PlusMask,
                    ReservedWordId.DirectInputBinaryShifting_WithShortcut,
                    ReservedWordId.DirectInputNoBounce,
                    ReservedWordId.DirectInputNoBounce_Fixed,
                    ReservedWordId.DirectInputNoBounce_PlusMask,
                    ReservedWordId.DirectInputSporadic,
                    ReservedWordId.DirectInputNoBonkDetection,
                    ReservedWordId.DirectInputKeepMapping,
                    ReservedWordId.DirectInputPowerOnIr,
                    ReservedWordId.DirectInputPowerOnIr_Toshiba,
                    ReservedWordId.DirectInputPowerOnIr_NecOnly,
                    ReservedWordId.DirectInputPowerOnIr_TvOnly,
                    ReservedWordId.DirectInputPowerOnIr_Sony_15bit_12bit,
                    ReservedWordId.DirectInputPowerOnIr_Sony_20bit_12bit,
                    ReservedWordId.DirectInputPowerOnIr_Sony_20bit_13bit,
                    ReservedWordId.DirectInputLongCodeMatching,

                    ReservedWordId.DirectInputWakeupDetectionMultiMode,
                    ReservedWordId.DirectInputWakeupSamePregroup,
                    ReservedWordId.DirectInputComputeKeyDetection,
                    ReservedWordId.DirectInputMemoryMappingCheck,
                    ReservedWordId.StrictKeyDetection,

                    ReservedWordId.MatrixInput,
                    ReservedWordId.Wait_From_Scan_High_to_Sense_Output_Low,
                    ReservedWordId.Wait_From_Sense_Output_Low_to_Sense_Input_Scan_Processing,
                    ReservedWordId.MatrixGroup0,
                    ReservedWordId.MatrixGroup1,
                    ReservedWordId.MatrixGroup2,
                    ReservedWordId.MatrixGroup3,
                    ReservedWordId.Scan_H,
                    ReservedWordId.Sense_O,
                    ReservedWordId.Sense_I,

                    ReservedWordId.BinaryOut,

                    ReservedWordId.IrReception,
                    ReservedWordId.Player,
                    ReservedWordId.Tm,
                    ReservedWordId.Tml,
                    ReservedWordId.Tts,
                    ReservedWordId.Scene,
                    ReservedWordId.NoteValue,

                    ReservedWordId.ExitScene,

                    ReservedWordId.PowerOperation,
                    ReservedWordId.PowerState,
                    ReservedWordId.PowerState_1byte,
                    ReservedWordId.PowerState_1_5byte,
                    ReservedWordId.PowerState_2byte,
                    ReservedWordId.PowerState_4byte,
                    ReservedWordId.Command_2byte,
                    ReservedWordId.Command_4byte,
                    ReservedWordId.UseLowVoltageBattery,
 
                    ReservedWordId.SleepWakeup,
                    ReservedWordId.StandbyState,

                    ReservedWordId.VioPin,
                    ReservedWordId.VioPinAndQio,
                };

            // Without BinaryOutputSwitch, the 24 DirectInput ids listed below are removed.
            // DirectInput itself stays, as do DirectInputWakeupDetectionMultiMode,
            // DirectInputWakeupSamePregroup, DirectInputComputeKeyDetection,
            // DirectInputMemoryMappingCheck and StrictKeyDetection.
            if (!targetBody.Supports(HardwareFunction.BinaryOutputSwitch))
            {
                // Except keeps the remaining ids in their first order but yields each value only
                // once, and ToArray materializes the result before the next check runs on it.
                ids = ids.Except(new ReservedWordId[]
                    {
                        ReservedWordId.DirectInputTriggerTable,
                        ReservedWordId.DirectInputLevelKeyDetection,
                        ReservedWordId.DirectInputMultiEntryDetection,
                        ReservedWordId.DirectInputMatrixWakeupDetection,
                        ReservedWordId.DirectInputWakeupDetection,
                        ReservedWordId.DirectInputWakeupDetectionPlus,
                        ReservedWordId.DirectInputShifting,
                        ReservedWordId.DirectInputBinaryShifting,
                        ReservedWordId.DirectInputBinaryShifting_PlusMask,
                        ReservedWordId.DirectInputBinaryShifting_WithShortcut,
                        ReservedWordId.DirectInputNoBounce,
                        ReservedWordId.DirectInputNoBounce_Fixed,
                        ReservedWordId.DirectInputNoBounce_PlusMask,
                        ReservedWordId.DirectInputSporadic,
                        ReservedWordId.DirectInputNoBonkDetection,
                        ReservedWordId.DirectInputKeepMapping,
                        ReservedWordId.DirectInputPowerOnIr,
                        ReservedWordId.DirectInputPowerOnIr_Toshiba,
                        ReservedWordId.DirectInputPowerOnIr_NecOnly,
                        ReservedWordId.DirectInputPowerOnIr_TvOnly,
                        ReservedWordId.DirectInputPowerOnIr_Sony_15bit_12bit,
                        ReservedWordId.DirectInputPowerOnIr_Sony_20bit_12bit,
                        ReservedWordId.DirectInputPowerOnIr_Sony_20bit_13bit,
                        ReservedWordId.DirectInputLongCodeMatching,
                    }).ToArray();
            }
            // Without BatteryProtect, WarmBootTrigger, ColdBootTrigger, Le0Trigger, BatteryProtect
            // and ReleaseBatteryProtect are dropped. The two checks are independent: a body
            // lacking only BatteryProtect keeps every DirectInput word and loses these 5, while a
            // body lacking both capabilities loses all 29 ids.
            if (!targetBody.Supports(HardwareFunction.BatteryProtect))
            {
                ids = ids.Except(new ReservedWordId[]
                    {
                        ReservedWordId.WarmBootTrigger,
                        ReservedWordId.ColdBootTrigger,
                        ReservedWordId.Le0Trigger,
                        ReservedWordId.BatteryProtect,
                        ReservedWordId.ReleaseBatteryProtect,
                    }).ToArray();
            }

            // Each remaining id becomes one item with its QcText, built lazily on enumeration as
            // in collectIo.
            return ids.Select(id => new AutoCompleteItem { Text = id.QcText() });
        }
    }
}
