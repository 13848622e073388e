/*
 * Builds and reads back the configuration block for the NY8 family of mask ROM bodies, as one part
 * of the NY8ConfigBlockConverter partial class. Convert looks at the Id of the shared _ny8MaskRom
 * field and hands the whole mask ROM to a generator for that body, so several IDs can share one
 * layout. ConvertBack works the other way: it fills the same field from a byte block, lays
 * configuration values over the result and returns that same instance. The private helpers are
 * used by generators outside this file. They pick analog-input register groups by body ID,
 * translate output-current settings to raw codes and back, set the iSavb and staticEn register
 * pair from the clock settings, and sort bodies into the all-one and flash groups.
 */
namespace Quaneno.Core
{
    using System;
    using System.Linq;

    internal partial class NY8ConfigBlockConverter : IConfigBlockConverter
    {
        /// <summary>
        /// Returns the block built by the generator that matches _ny8MaskRom.Id. IDs listed
        /// together share one generator; for example, NY8B062E, NY8B061E, NY8B062F and NY8B062F1
        /// all go through NY8B062ECbFileGenerator. Any ID not listed here falls to the default and
        /// gets a 32-byte array that is all zeros instead of an exception, so a new body added to
        /// MaskRomId without a case here still yields a block.
        /// </summary>
        public byte[] Convert()
        {
            switch (_ny8MaskRom.Id)
            {
                case MaskRomId.NY8A050D:
                case MaskRomId.NY8A050E:
                case MaskRomId.NY8A050E1:
                    return NY8A050DCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8A051A:
                    return NY8A051ACbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8A051B:
                case MaskRomId.NY8A051D:
                    return NY8A051BCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8A051C:
                    return NY8A051CCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8A051E:
                    return NY8A051ECbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8A051F:
                    return NY8A051FCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8A051G:
                case MaskRomId.NY8A051L:
                    return NY8A051GCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8A051H:
                case MaskRomId.NY8A051H1:
                    return NY8A051HCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8A051J:
                case MaskRomId.NY8A051K:
                    return NY8A051JCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8AE51D:
                    return NY8AE51DCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8AE51F:
                    return NY8AE51FCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8A053A:
                    return NY8A053ACbFileGenerater(_ny8MaskRom);
                case MaskRomId.NY8A053B:
                    return NY8A053BCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8A053D:
                    return NY8A053DCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8A053E:
                case MaskRomId.NY8A052E:
                    return NY8A053ECbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8A054A:
                    return NY8A054ACbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8A054D:
                    return NY8A054DCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8A054E:
                case MaskRomId.NY8A054E1:
                    return NY8A054ECbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8A056A:
                    return NY8A056ACbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8B060D:
                case MaskRomId.NY8B060E:
                    return NY8B060ECbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8B062A:
                    return NY8B062ACbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8B062B:
                    return NY8B062BCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8B062D:
                case MaskRomId.NY8B061D:
                    return NY8B062DCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8B061F:
                case MaskRomId.NY8B060F:
                    return NY8B061FCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8B062E:
                case MaskRomId.NY8B061E:
                case MaskRomId.NY8B062F:
                case MaskRomId.NY8B062F1:
                    return NY8B062ECbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8B071A:
                    return NY8B071ACbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8B072A:
                    return NY8B072ACbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8BE62D:
                    return NY8BE62DCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8BM62D:
                case MaskRomId.NY8BM61D:
                    return NY8BM62DCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8TM52D:
                case MaskRomId.NY8TM53D:
                    return NY8TM52DCbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8BM72A:
                    return NY8BM72ACbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8BE64A:
                case MaskRomId.NY8TE64A:
                case MaskRomId.NY8TM64A:
                    return NY8TE64ACbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8BM84A:
                case MaskRomId.NY8F2481:
                    return NY8BM84ACbFileGenerator(_ny8MaskRom);
                case MaskRomId.NY8F2241:
                case MaskRomId.NY8F1241:
                    return NY8F2241CbFileGenerator(_ny8MaskRom);
                // The block is an empty 32-byte buffer; a caller cannot tell it apart from a real
                // block whose bits are all zero.
                default:
                    return new byte[32];
            }
        }

        /// <summary>
        /// Decodes block starting at index into _ny8MaskRom and returns that field itself, not a
        /// copy, so later calls on this converter work on the same object.
        /// </summary>
        public IMaskRom ConvertBack(byte[] block, int index, IConfigData config)
        {
            // The cast gives null when config is not an NY8ConfigBlockConvertConfig, and LoadFrom
            // receives that null as it is. LoadFrom runs before the overlay below, so the config
            // values replace anything LoadFrom wrote to those five properties.
            LoadFrom(block, index, config as NY8ConfigBlockConvertConfig);
            var convertConfig = config as NY8ConfigBlockConvertConfig;
            // Only an NY8ConfigBlockConvertConfig carries these settings. For any other config
            // type, or a null one, the properties keep whatever LoadFrom or earlier use left in
            // them.
            if (convertConfig != null)
            {
                _ny8MaskRom.HighXTFreq = convertConfig.ExternalOscillatorClock;
                _ny8MaskRom.CompatibleBodyHistory = convertConfig.CompatibleBodyHistory;
                _ny8MaskRom.PackageType = convertConfig.PackageType;
                // The two bool settings become OptionSwitch values: true gives On and false gives
                // Off.
                _ny8MaskRom.Use_TMx_HRC = convertConfig.UseTMxHRC ? OptionSwitch.On : OptionSwitch.Off;
                _ny8MaskRom.SpecialIVRCFreq = convertConfig.SpecialVHRCFreq ? OptionSwitch.On : OptionSwitch.Off;
            }
            return _ny8MaskRom;
        }

        /// <summary>
        /// Returns the register group for port A analog inputs on this body. The checks run in
        /// order and the first matching ID list wins. No ID appears in two lists, so the order does
        /// not change the result. Any body not listed gets portAAnalogInputRegGroup. For example,
        /// NY8TM53D matches the second list and gets portAAnalogInput72ARegGroup, while NY8A051A
        /// matches none and gets the default group.
        /// </summary>
        private Register[] GetPortAAnalogRegister(NY8MaskRom maskRom)
        {
            if (
                new[] { MaskRomId.NY8B062A, MaskRomId.NY8B062B, MaskRomId.NY8BE62D }.Any(
                    body => body == maskRom.Id))
            {
                return portAAnalogInput62ARegGroup;
            }
            if (
                new[]
                {
                    MaskRomId.NY8B072A, MaskRomId.NY8BM72A, MaskRomId.NY8TM52D, MaskRomId.NY8TM53D, MaskRomId.NY8BE64A,
                    MaskRomId.NY8TE64A, MaskRomId.NY8TM64A
                }.Any(body => body == maskRom.Id))
            {
                return portAAnalogInput72ARegGroup;
            }
            if (new[] { MaskRomId.NY8BM61D, MaskRomId.NY8BM62D }.Any(body => body == maskRom.Id))
            {
                return portAAnalogInputRegGroup_M62D;
            }
            if (new[] { MaskRomId.NY8BM84A, MaskRomId.NY8F1241, MaskRomId.NY8F2241, MaskRomId.NY8F2481 }.Any(
                body => body == maskRom.Id))
            {
                return portAAnalogInputM84ARegGroup;
            }
            if (new[] { MaskRomId.NY8B060F, MaskRomId.NY8B061F }.Any(body => body == maskRom.Id))
            {
                return portAAnalogInput61FRegGroup;
            }
            return portAAnalogInputRegGroup;
        }

        /// <summary>
        /// Only NY8BM84A and the three NY8F bodies use the M84A port C group; every other ID,
        /// including IDs with no generator in Convert, gets portCAnalogInputRegGroup.
        /// </summary>
        private Register[] GetPortCAnalogRegister(NY8MaskRom maskRom)
        {
            if (new[] { MaskRomId.NY8BM84A, MaskRomId.NY8F1241, MaskRomId.NY8F2241, MaskRomId.NY8F2481 }.Any(
                body => body == maskRom.Id))
            {
                return portCAnalogInputM84ARegGroup;
            }
            return portCAnalogInputRegGroup;
        }

        /// <summary>
        /// Turns an output-current setting into the raw field value written to the block.
        /// GetOutputCurrentEnumFromValue below is its inverse. A160000 has no case here, so it
        /// lands in the default and becomes 5, and 5 maps back to A160000. Any other type with no
        /// case also becomes 5, and so reads back as A160000.
        /// </summary>
        private uint GetOutputCurrentValueFromEnum(OutputCurrentType outputCurrent)
        {
            switch (outputCurrent)
            {
                case OutputCurrentType.A20000:
                    return 0;
                case OutputCurrentType.A80000:
                    return 1;
                case OutputCurrentType.A100000:
                    return 4;
                case OutputCurrentType.A180000:
                    return 6;
                case OutputCurrentType.A220000:
                    return 7;
                default:
                    return 5;
            }
        }

        /// <summary>
        /// Reverse of the mapping above. Only 0, 1, 4, 6 and 7 have their own cases. Every other
        /// value, including the 5 written for A160000 and the unused 2 and 3, reads back as
        /// A160000.
        /// </summary>
        private OutputCurrentType GetOutputCurrentEnumFromValue(uint value)
        {
            switch (value)
            {
                case 0:
                    return OutputCurrentType.A20000;
                case 1:
                    return OutputCurrentType.A80000;
                case 4:
                    return OutputCurrentType.A100000;
                case 6:
                    return OutputCurrentType.A180000;
                case 7:
                    return OutputCurrentType.A220000;
                default:
                    return OutputCurrentType.A160000;
            }
        }

        /// <summary>
        /// Sets the iSavbH and staticEnH registers through helper, but only for bodies running on
        /// the IRC high oscillator or belonging to the BE64A/TE64A/TM64A group. Otherwise the
        /// method writes nothing. The steps below run in order, and each later step overwrites the
        /// pair for the bodies it covers. The general IrcFreq table comes first, then a second
        /// table for BE62D/BM61D/BM62D, then the TM52D/TM53D rule, and last the 64A-group rule.
        /// </summary>
        private void SetISavbAndStaticEn(NY8MaskRom maskRom, RegisterHelper helper)
        {
            if (maskRom.HighOsc == OscMode.IRC ||
                (new[] { MaskRomId.NY8BE64A, MaskRomId.NY8TE64A, MaskRomId.NY8TM64A }.Any(id => id == maskRom.Id)))
            {
                Register iSavbReg = iSavbHReg;
                Register staticEnReg = staticEnHReg;
                // General table. For the 13.6, 14.4 and 16 settings, Div16, or Div8 with Clock4,
                // gives 0/0. Div8 with Clock2, Div2 with Clock4, or any Div4 gives 0/1. Pairs that
                // match neither branch, such as Div2 with Clock2, and IrcFreq values with no case
                // here, leave both registers as helper already held them.
                switch (maskRom.IrcFreq)
                {
                    case IrcFreq.FREQ_13_6:
                        if (maskRom.FreqDivider == FrequencyDivider.Div16 ||
                            (maskRom.FreqDivider == FrequencyDivider.Div8 &&
                             maskRom.InstructionClock == InstructionClockSelection.Clock4))
                        {
                            helper.Set(iSavbReg, 0);
                            helper.Set(staticEnReg, 0);
                        }
                        else if ((maskRom.FreqDivider == FrequencyDivider.Div8 &&
                                  maskRom.InstructionClock == InstructionClockSelection.Clock2) ||
                                 (maskRom.FreqDivider == FrequencyDivider.Div2 &&
                                  maskRom.InstructionClock == InstructionClockSelection.Clock4) ||
                                 maskRom.FreqDivider == FrequencyDivider.Div4)
                        {
                            helper.Set(iSavbReg, 0);
                            helper.Set(staticEnReg, 1);
                        }
                        break;
                    case IrcFreq.FREQ_14_4:
                        if (maskRom.FreqDivider == FrequencyDivider.Div16 ||
                            (maskRom.FreqDivider == FrequencyDivider.Div8 &&
                             maskRom.InstructionClock == InstructionClockSelection.Clock4))
                        {
                            helper.Set(iSavbReg, 0);
                            helper.Set(staticEnReg, 0);
                        }
                        else if ((maskRom.FreqDivider == FrequencyDivider.Div8 &&
                                  maskRom.InstructionClock == InstructionClockSelection.Clock2) ||
                                 (maskRom.FreqDivider == FrequencyDivider.Div2 &&
                                  maskRom.InstructionClock == InstructionClockSelection.Clock4) ||
                                 maskRom.FreqDivider == FrequencyDivider.Div4)
                        {
                            helper.Set(iSavbReg, 0);
                            helper.Set(staticEnReg, 1);
                        }
                        break;
                    case IrcFreq.FREQ_16:
                        if (maskRom.FreqDivider == FrequencyDivider.Div16 ||
                            (maskRom.FreqDivider == FrequencyDivider.Div8 &&
                             maskRom.InstructionClock == InstructionClockSelection.Clock4))
                        {
                            helper.Set(iSavbReg, 0);
                            helper.Set(staticEnReg, 0);
                        }
                        else if ((maskRom.FreqDivider == FrequencyDivider.Div8 &&
                                  maskRom.InstructionClock == InstructionClockSelection.Clock2) ||
                                 (maskRom.FreqDivider == FrequencyDivider.Div2 &&
                                  maskRom.InstructionClock == InstructionClockSelection.Clock4) ||
                                 maskRom.FreqDivider == FrequencyDivider.Div4)
                        {
                            helper.Set(iSavbReg, 0);
                            helper.Set(staticEnReg, 1);
                        }
                        break;
                    // For 19.2 the 0/0 case narrows to Div16 with Clock4 only. Div16 with Clock2,
                    // any Div8, any Div4, or Div2 with Clock4 gives 0/1.
                    case IrcFreq.FREQ_19_2:
                        if (maskRom.FreqDivider == FrequencyDivider.Div16 &&
                            maskRom.InstructionClock == InstructionClockSelection.Clock4)
                        {
                            helper.Set(iSavbReg, 0);
                            helper.Set(staticEnReg, 0);
                        }
                        else if ((maskRom.FreqDivider == FrequencyDivider.Div16 &&
                                  maskRom.InstructionClock == InstructionClockSelection.Clock2) ||
                                 (maskRom.FreqDivider == FrequencyDivider.Div8 ||
                                  maskRom.FreqDivider == FrequencyDivider.Div4 ||
                                  (maskRom.FreqDivider == FrequencyDivider.Div2 &&
                                   maskRom.InstructionClock == InstructionClockSelection.Clock4)))
                        {
                            helper.Set(iSavbReg, 0);
                            helper.Set(staticEnReg, 1);
                        }
                        break;
                    case IrcFreq.FREQ_20_8:
                        // This case matches 19.2. Because && binds tighter than ||, the ungrouped
                        // Div2 && Clock4 in the else-if means the same as the grouped form in the
                        // 19.2 case.
                        if (maskRom.FreqDivider == FrequencyDivider.Div16 &&
                            maskRom.InstructionClock == InstructionClockSelection.Clock4)
                        {
                            helper.Set(iSavbReg, 0);
                            helper.Set(staticEnReg, 0);
                        }
                        else if ((maskRom.FreqDivider == FrequencyDivider.Div16 &&
                                  maskRom.InstructionClock == InstructionClockSelection.Clock2) ||
                                 (maskRom.FreqDivider == FrequencyDivider.Div8 ||
                                  maskRom.FreqDivider == FrequencyDivider.Div4 ||
                                  maskRom.FreqDivider == FrequencyDivider.Div2 &&
                                  maskRom.InstructionClock == InstructionClockSelection.Clock4))
                        {
                            helper.Set(iSavbReg, 0);
                            helper.Set(staticEnReg, 1);
                        }
                        break;
                }

                // These three bodies first get 1/1 and then run a stricter table, so any setting
                // that matches neither branch ends at 1/1 instead of keeping the general result.
                // For example, take BM62D at 16 with Div4 and Clock2. The general table gives 0/1.
                // Here Div4 counts only with Clock4, so the pair stays at 1/1.
                if (new[]
                    {
                        MaskRomId.NY8BE62D, MaskRomId.NY8BM61D, MaskRomId.NY8BM62D
                    }.Any(
                    body => body == maskRom.Id))
                {
                    helper.Set(iSavbReg, 1);
                    helper.Set(staticEnReg, 1);
                    switch (maskRom.IrcFreq)
                    {
                        case IrcFreq.FREQ_13_6:
                            if (maskRom.FreqDivider == FrequencyDivider.Div16 ||
                                (maskRom.FreqDivider == FrequencyDivider.Div8 &&
                                 maskRom.InstructionClock == InstructionClockSelection.Clock4))
                            {
                                helper.Set(iSavbReg, 0);
                                helper.Set(staticEnReg, 0);
                            }
                            else if ((maskRom.FreqDivider == FrequencyDivider.Div8 &&
                                      maskRom.InstructionClock == InstructionClockSelection.Clock2) ||
                                     (maskRom.FreqDivider == FrequencyDivider.Div2 &&
                                      maskRom.InstructionClock == InstructionClockSelection.Clock4) ||
                                     maskRom.FreqDivider == FrequencyDivider.Div4)
                            {
                                helper.Set(iSavbReg, 0);
                                helper.Set(staticEnReg, 1);
                            }
                            break;
                        case IrcFreq.FREQ_14_4:
                            if (maskRom.FreqDivider == FrequencyDivider.Div16 ||
                                (maskRom.FreqDivider == FrequencyDivider.Div8 &&
                                 maskRom.InstructionClock == InstructionClockSelection.Clock4))
                            {
                                helper.Set(iSavbReg, 0);
                                helper.Set(staticEnReg, 0);
                            }
                            else if ((maskRom.FreqDivider == FrequencyDivider.Div8 &&
                                      maskRom.InstructionClock == InstructionClockSelection.Clock2) ||
                                     (maskRom.FreqDivider == FrequencyDivider.Div2 &&
                                      maskRom.InstructionClock == InstructionClockSelection.Clock4) ||
                                     maskRom.FreqDivider == FrequencyDivider.Div4)
                            {
                                helper.Set(iSavbReg, 0);
                                helper.Set(staticEnReg, 1);
                            }
                            break;
                        // Unlike the general table, 16 here drops the Div2 with Clock4 case and
                        // needs Clock4 for Div4.
                        case IrcFreq.FREQ_16:
                            if (maskRom.FreqDivider == FrequencyDivider.Div16 ||
                                (maskRom.FreqDivider == FrequencyDivider.Div8 &&
                                 maskRom.InstructionClock == InstructionClockSelection.Clock4))
                            {
                                helper.Set(iSavbReg, 0);
                                helper.Set(staticEnReg, 0);
                            }
                            else if ((maskRom.FreqDivider == FrequencyDivider.Div8 &&
                                      maskRom.InstructionClock == InstructionClockSelection.Clock2) ||
                                     (maskRom.FreqDivider == FrequencyDivider.Div4 &&
                                      maskRom.InstructionClock == InstructionClockSelection.Clock4))
                            {
                                helper.Set(iSavbReg, 0);
                                helper.Set(staticEnReg, 1);
                            }
                            break;
                        // For 19.2 and 20.8 the 0/1 branch here covers Div16 with Clock2, Div4
                        // with Clock4, and any Div8. Div2 with Clock4 is not in it, so that pair
                        // stays at 1/1.
                        case IrcFreq.FREQ_19_2:
                            if (maskRom.FreqDivider == FrequencyDivider.Div16 &&
                                maskRom.InstructionClock == InstructionClockSelection.Clock4)
                            {
                                helper.Set(iSavbReg, 0);
                                helper.Set(staticEnReg, 0);
                            }
                            else if ((maskRom.FreqDivider == FrequencyDivider.Div16 &&
                                      maskRom.InstructionClock == InstructionClockSelection.Clock2) ||
                                     (maskRom.FreqDivider == FrequencyDivider.Div4 &&
                                      maskRom.InstructionClock == InstructionClockSelection.Clock4) ||
                                     maskRom.FreqDivider == FrequencyDivider.Div8)
                            {
                                helper.Set(iSavbReg, 0);
                                helper.Set(staticEnReg, 1);
                            }
                            break;
                        case IrcFreq.FREQ_20_8:
                            if (maskRom.FreqDivider == FrequencyDivider.Div16 &&
                                maskRom.InstructionClock == InstructionClockSelection.Clock4)
                            {
                                helper.Set(iSavbReg, 0);
                                helper.Set(staticEnReg, 0);
                            }
                            else if ((maskRom.FreqDivider == FrequencyDivider.Div16 &&
                                      maskRom.InstructionClock == InstructionClockSelection.Clock2) ||
                                     (maskRom.FreqDivider == FrequencyDivider.Div4 &&
                                      maskRom.InstructionClock == InstructionClockSelection.Clock4) ||
                                     maskRom.FreqDivider == FrequencyDivider.Div8)
                            {
                                helper.Set(iSavbReg, 0);
                                helper.Set(staticEnReg, 1);
                            }
                            break;
                    }
                }

                // TM52D and TM53D replace the table results with a rule based on IrcFreq and the
                // instruction clock alone, and the else branch means they always end with an
                // explicit value. && binds tighter than ||, so Clock2 limits only the FREQ_4 term.
                // For example, 20, 16 or 8 with either clock gives 1/1, 4 with Clock4 gives 0/1,
                // and 2 with Clock4 gives 0/0.
                switch (maskRom.Id)
                {
                    case MaskRomId.NY8TM52D:
                    case MaskRomId.NY8TM53D:
                        if (maskRom.IrcFreq == IrcFreq.FREQ_20 || maskRom.IrcFreq == IrcFreq.FREQ_16 ||
                            maskRom.IrcFreq == IrcFreq.FREQ_8 ||
                            maskRom.IrcFreq == IrcFreq.FREQ_4 &&
                            maskRom.InstructionClock == InstructionClockSelection.Clock2)
                        {
                            helper.Set(iSavbReg, 1);
                            helper.Set(staticEnReg, 1);
                        }
                        else if ((maskRom.IrcFreq == IrcFreq.FREQ_4 &&
                                  maskRom.InstructionClock == InstructionClockSelection.Clock4) ||
                                 (maskRom.IrcFreq == IrcFreq.FREQ_2 &&
                                  maskRom.InstructionClock == InstructionClockSelection.Clock2))
                        {
                            helper.Set(iSavbReg, 0);
                            helper.Set(staticEnReg, 1);
                        }
                        else
                        {
                            helper.Set(iSavbReg, 0);
                            helper.Set(staticEnReg, 0);
                        }
                        break;
                }

                // Last step for the 64A group, which also reaches this method without IRC through
                // the outer condition. It gives 1/1 only with Clock2 and one of these: an IRC
                // setting of 20 or 16, or HighXTFreq of 20, 16 or 12. Any other combination gives
                // 0/0, whatever the tables above produced.
                if (new[] { MaskRomId.NY8BE64A, MaskRomId.NY8TE64A, MaskRomId.NY8TM64A }.Any(id => id == maskRom.Id))
                {
                    if ((maskRom.IrcFreq == IrcFreq.FREQ_20 || maskRom.IrcFreq == IrcFreq.FREQ_16 ||
                         maskRom.HighXTFreq == IrcFreq.FREQ_20 || maskRom.HighXTFreq == IrcFreq.FREQ_16 ||
                         maskRom.HighXTFreq == IrcFreq.FREQ_12) &&
                        maskRom.InstructionClock == InstructionClockSelection.Clock2)
                    {
                        helper.Set(iSavbReg, 1);
                        helper.Set(staticEnReg, 1);
                    }
                    else
                    {
                        helper.Set(iSavbReg, 0);
                        helper.Set(staticEnReg, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for the 21 IDs listed and false for every other ID, including IDs that
        /// Convert handles. NY8B060F and NY8B061F share one generator, but only NY8B061F is listed
        /// here, so test by ID and not by generator group.
        /// </summary>
        private bool IsSetAllOneBody(NY8MaskRom maskRom)
        {
            switch (maskRom.Id)
            {
                case MaskRomId.NY8B062E:
                case MaskRomId.NY8B061E:
                case MaskRomId.NY8A053E:
                case MaskRomId.NY8BM62D:
                case MaskRomId.NY8B060D:
                case MaskRomId.NY8BE62D:
                case MaskRomId.NY8B060E:
                case MaskRomId.NY8BE64A:
                case MaskRomId.NY8B062F:
                case MaskRomId.NY8A052E:
                case MaskRomId.NY8BM61D:
                case MaskRomId.NY8BM84A:
                case MaskRomId.NY8B062F1:
                case MaskRomId.NY8B061F:
                case MaskRomId.NY8F2481:
                case MaskRomId.NY8F2241:
                case MaskRomId.NY8F1241:
                case MaskRomId.NY8TM52D:
                case MaskRomId.NY8TM53D:
                case MaskRomId.NY8TE64A:
                case MaskRomId.NY8TM64A:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True only for NY8F1241, NY8F2241 and NY8F2481. All three are also in the IsSetAllOneBody
        /// list and get the M84A register groups for both port A and port C above.
        /// </summary>
        private bool IsFlashTypeBody(NY8MaskRom maskRom)
        {
            return
                new[]
                {MaskRomId.NY8F1241, MaskRomId.NY8F2241, MaskRomId.NY8F2481}.Any(
                    body => body == maskRom.Id);
        }
    }
}
