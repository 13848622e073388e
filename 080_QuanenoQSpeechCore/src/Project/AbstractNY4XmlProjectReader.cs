/*
 * Reads the NY4 chip family's settings and per-pin options out of a project XML document and
 * checks that the document holds the option nodes the current chip series expects. SetPin fills an
 * existing pin object from its Pin element. The ModifyOption property and ModifyPin walk the
 * series' option list (OptionList[GetSerie]) and look up the matching Option node for each item
 * that list contains. Both report false at the first item whose node XmlDoc.VerifyNode rejects,
 * and true once every check passes. Concrete readers derive from this class and supply the
 * series-specific SetOption.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System.Xml;

namespace Quaneno.QSpeech.Core.Project
{
    /// <summary>
    /// Shared NY4 base over AbstractXmlProjectReader; every member here overrides a base hook, so
    /// the base class decides when each one runs.
    /// </summary>
    abstract class AbstractNY4XmlProjectReader : AbstractXmlProjectReader
    {
        /// <summary>
        /// Fills the pin object for one pin from that pin's Pin element: primary input options, a
        /// second "_2nd" input set, and the output type. The element is read but never created or
        /// checked here, since validation belongs to ModifyPin.
        /// </summary>
        protected override void SetPin(PinType key)
        {
            NY4Pin pin;
            // A pin missing from the project's Pins collection is skipped silently, so a series
            // without that pin leaves the document untouched.
            if (!OptionFactory.TryGetPin(this.QSpeechProject.Pins, key, out pin))
            {
                return;
            }

            // The pin element is located by the enum name of the key, because string.Format("{0}",
            // key) on an enum yields its member name (for example the element for a key named PA0
            // is matched by "PA0").
            XmlElement pinXml = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, XmlElementNodeNameConstants.Pin,
               string.Format("{0}", key), true);

            // Each SetValue call pairs one field of the pin with the Option node name and an
            // option name under pinXml; the generic argument is the enum type that option is
            // handled as.
            XmlDoc.SetValue<PinIoModeType>(pin.IO, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.IO, pinXml);

            // Trigger mode is held as three separate parts (EL, UH, RI), each with its own enum
            // type and its own option name.
            XmlDoc.SetValue<PinTriggerMode1>(pin.InputOption.TriggerMode.EL, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.EL, pinXml);
            XmlDoc.SetValue<PinTriggerMode2>(pin.InputOption.TriggerMode.UH, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.UH, pinXml);
            XmlDoc.SetValue<PinTriggerMode3>(pin.InputOption.TriggerMode.RI, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.RI, pinXml);

            // Debounce, input type and toggle complete the basic input configuration of the
            // primary input set.
            XmlDoc.SetValue<DebounceType>(pin.InputOption.Debounce, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.Debounce, pinXml);
            XmlDoc.SetValue<PinInputType>(pin.InputOption.InputType, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.InputType, pinXml);
            XmlDoc.SetValue<SwitchType>(pin.InputOption.Toggle, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.ToggleOnOff, pinXml);

            // Trigger function and the reset switch are stored under TriggerFunction and
            // OkyResetOnOff, so the option name differs from the field name for Reset.
            XmlDoc.SetValue<PinTriggerFunciton>(pin.InputOption.TriggerFunction, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.TriggerFunction, pinXml);
            XmlDoc.SetValue<SwitchType>(pin.InputOption.Reset, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.OkyResetOnOff, pinXml);

            // SentenceSeq is stored under the LevelSequential option name, not under its own field
            // name.
            XmlDoc.SetValue<SwitchType>(pin.InputOption.SentenceSeq, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.LevelSequential, pinXml);

            // The three loop switches (EdgeLoop, LoopOnOff, LoopEnd) are independent SwitchType
            // options.
            XmlDoc.SetValue<SwitchType>(pin.InputOption.EdgeLoop, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.EdgeLoop, pinXml);
            XmlDoc.SetValue<SwitchType>(pin.InputOption.LoopOnOff, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.LoopOnOff, pinXml);
            XmlDoc.SetValue<SwitchType>(pin.InputOption.LoopEnd, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.LoopEnd, pinXml);


            //NY4 2nd
            XmlDoc.SetValue<PinTriggerMode1>(pin.InputOption_2nd.TriggerMode.EL, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.EL_2nd, pinXml);
            // The second input set mirrors the first field for field, with every option name
            // carrying a "_2nd" suffix. Debounce and InputType have no "_2nd" counterpart.
            XmlDoc.SetValue<PinTriggerMode2>(pin.InputOption_2nd.TriggerMode.UH, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.UH_2nd, pinXml);
            XmlDoc.SetValue<PinTriggerMode3>(pin.InputOption_2nd.TriggerMode.RI, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.RI_2nd, pinXml);

            // From here the "_2nd" names are literal strings rather than constants, so renaming a
            // constant does not carry over to these options.
            XmlDoc.SetValue<SwitchType>(pin.InputOption_2nd.Toggle, XmlElementNodeNameConstants.Option, "ToggleOnOff_2nd", pinXml);
            XmlDoc.SetValue<PinTriggerFunciton>(pin.InputOption_2nd.TriggerFunction, XmlElementNodeNameConstants.Option, "TriggerFunction_2nd", pinXml);
            XmlDoc.SetValue<SwitchType>(pin.InputOption_2nd.Reset, XmlElementNodeNameConstants.Option, "OkyResetOnOff_2nd", pinXml);

            XmlDoc.SetValue<SwitchType>(pin.InputOption_2nd.SentenceSeq, XmlElementNodeNameConstants.Option, "LevelSequential_2nd", pinXml);
            XmlDoc.SetValue<SwitchType>(pin.InputOption_2nd.EdgeLoop, XmlElementNodeNameConstants.Option, "EdgeLoop_2nd", pinXml);
            XmlDoc.SetValue<SwitchType>(pin.InputOption_2nd.LoopOnOff, XmlElementNodeNameConstants.Option, "LoopOnOff_2nd", pinXml);
            XmlDoc.SetValue<SwitchType>(pin.InputOption_2nd.LoopEnd, XmlElementNodeNameConstants.Option, "LoopEnd_2nd", pinXml);


            // Output type is read once per pin; there is no second output set.
            XmlDoc.SetValue<PinOutputType>(pin.OutputOption.OutputType, XmlElementNodeNameConstants.Option, "OutputType", pinXml);
        }


        /// <summary>
        /// Checks the document-level Setting element against the current series' option list and
        /// returns true only when every listed item passes. Every check has the same shape:
        /// ContainsKey is evaluated first, so VerifyNode runs only for items the series actually
        /// lists. Items the series lacks are never checked.
        /// </summary>
        protected override bool ModifyOption
        {
            get
            {
                // XmlElementNodeName.Setting Node

                XmlElement settingXml = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement,
                    XmlElementNodeNameConstants.Setting, "", true);

                // A document without a Setting element fails immediately (the else branch below),
                // because no option can be checked without it.
                if (settingXml != null)
                {
                    // The first motor-recovery group has four items: the switch itself, its output
                    // pin, its input pin and its signal, each stored under a "MotorRecover1"
                    // prefixed name.
                    if (OptionList[GetSerie].ContainsKey(ItemType.MotorRecover1) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, "MotorRecover1", settingXml))
                    {
                        return false;
                    }
                    if (OptionList[GetSerie].ContainsKey(ItemType.MotorRecover1_MotorOutput) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, "MotorRecover1_OutputPin", settingXml))
                    {
                        return false;
                    }
                    if (OptionList[GetSerie].ContainsKey(ItemType.MotorRecover1_SeneorInput) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, "MotorRecover1_InputPin", settingXml))
                    {
                        return false;
                    }

                    if (OptionList[GetSerie].ContainsKey(ItemType.MotorRecover_RecoveringSignal) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, "MotorRecover1_Signal", settingXml))
                    {
                        return false;
                    }


                    // The second motor-recovery group repeats the pattern under "MotorRecover2"
                    // names. The recovery time option is shared between the two groups.
                    if (OptionList[GetSerie].ContainsKey(ItemType.MotorRecover2) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, "MotorRecover2", settingXml))
                    {
                        return false;
                    }

                    if (OptionList[GetSerie].ContainsKey(ItemType.MotorRecover2_MotorOutput) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, "MotorRecover2_OutputPin", settingXml))
                    {
                        return false;
                    }
                    if (OptionList[GetSerie].ContainsKey(ItemType.MotorRecover2_SeneorInput) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, "MotorRecover2_InputPin", settingXml))
                    {
                        return false;
                    }
                    if (OptionList[GetSerie].ContainsKey(ItemType.MotorRecover_RecoveringSignal) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, "MotorRecover2", settingXml))
                    {
                        return false;
                    }


                    // A single MotorRecoverTime item covers both groups.
                    if (OptionList[GetSerie].ContainsKey(ItemType.MotorRecover_Time) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, "MotorRecoverTime", settingXml))
                    {
                        return false;
                    }

                    // Each selectable feature is checked in two steps: its switch, then its
                    // key/input pin. If the list has Oky1Select but not Oky1Input, only the switch
                    // node is required.
                    if (OptionList[GetSerie].ContainsKey(ItemType.Oky1Select) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.Oky1Select, settingXml))
                    {
                        return false;
                    }
                    if (OptionList[GetSerie].ContainsKey(ItemType.Oky1Input) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.Oky1Select_Key, settingXml))
                    {
                        return false;
                    }

                    if (OptionList[GetSerie].ContainsKey(ItemType.Oky2Select) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.Oky2Select, settingXml))
                    {
                        return false;
                    }
                    if (OptionList[GetSerie].ContainsKey(ItemType.Oky2Input) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.Oky2Select_Key, settingXml))
                    {
                        return false;
                    }

                    if (OptionList[GetSerie].ContainsKey(ItemType.ModeSwitch) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.ModeSwitch, settingXml))
                    {
                        return false;
                    }
                    if (OptionList[GetSerie].ContainsKey(ItemType.ModeSwitchInput) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.ModeSwitch_Key, settingXml))
                    {
                        return false;
                    }

                    // TableRandom has only a switch, so no key check follows it.
                    if (OptionList[GetSerie].ContainsKey(ItemType.TableRandom) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.TableRandom, settingXml))
                    {
                        return false;
                    }

                    if (OptionList[GetSerie].ContainsKey(ItemType.PauseResume) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PauseResume, settingXml))
                    {
                        return false;
                    }
                    if (OptionList[GetSerie].ContainsKey(ItemType.PauseResumeInput) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PauseResume_Key, settingXml))
                    {
                        return false;
                    }

                    // Matrix combination and matrix ground are separate items, each with its own
                    // node.
                    if (OptionList[GetSerie].ContainsKey(ItemType.MatrixCombination) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.MatrixCombination, settingXml))
                    {
                        return false;
                    }
                    if (OptionList[GetSerie].ContainsKey(ItemType.MatrixGnd) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.MatrixGnd, settingXml))
                    {
                        return false;
                    }

                    if (OptionList[GetSerie].ContainsKey(ItemType.TestMode) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.TestMode, settingXml))
                    {
                        return false;
                    }
                    if (OptionList[GetSerie].ContainsKey(ItemType.TestMode_Output) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.TestMode_Key, settingXml))
                    {
                        return false;
                    }

                    // VDD, PWM, Reset and the pull-high resistor are single-value settings, each
                    // needing only one node.
                    if (OptionList[GetSerie].ContainsKey(ItemType.VDD) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.VDD, settingXml))
                    {
                        return false;
                    }

                    if (OptionList[GetSerie].ContainsKey(ItemType.PWM) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PWM, settingXml))
                    {
                        return false;
                    }

                    if (OptionList[GetSerie].ContainsKey(ItemType.Reset) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.Reset, settingXml))
                    {
                        return false;
                    }

                    if (OptionList[GetSerie].ContainsKey(ItemType.PullHigh_Resistor) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PullHighResistor, settingXml))
                    {
                        return false;
                    }

                    // NY4

                    if (OptionList[GetSerie].ContainsKey(ItemType.PowerOnPlay) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PowerOnPlay, settingXml))
                    {
                        return false;
                    }
                    // NY4 power-on items come in pairs, a primary node and a "_2nd" node.
                    if (OptionList[GetSerie].ContainsKey(ItemType.PowerOnPlay_2nd) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PowerOnPlay_2nd, settingXml))
                    {
                        return false;
                    }
                    if (OptionList[GetSerie].ContainsKey(ItemType.PowerOnLoop) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PowerOnLoop, settingXml))
                    {
                        return false;
                    }
                    if (OptionList[GetSerie].ContainsKey(ItemType.PowerOnLoop) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PowerOnLoop_2nd, settingXml))
                    {
                        return false;
                    }
                    // POPInterrupt follows the same pair pattern, with both nodes checked.
                    if (OptionList[GetSerie].ContainsKey(ItemType.POPInterrupt) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.POPInterrupt, settingXml))
                    {
                        return false;
                    }
                    if (OptionList[GetSerie].ContainsKey(ItemType.POPInterrupt) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.POPInterrupt_2nd, settingXml))
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing Setting element is reported as false.
                    return false;
                }

                // Reached only when the Setting element exists and none of the listed items failed
                // its check.
                return true;
            }
        }


        /// <summary>
        /// Checks one pin's element against the series' option list, first for the primary input
        /// set, then for the "_2nd" set and the output type, and finally for sentence type through
        /// ModifySentenceType. A pin whose element cannot be found skips every check and returns
        /// true.
        /// </summary>
        protected override bool ModifyPin(PinType type)
        {
            // Check all Pin Item
            XmlElement xml = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement,
               XmlElementNodeNameConstants.Pin, string.Format("{0}", type), true);

            // The null case falls through to the final return true, so an absent pin element is
            // treated as passing.
            if (xml != null)
            {

                // Same gating as ModifyOption: an item missing from the series' list is never
                // checked. If the list holds PinIOMode and the IO node fails VerifyNode, the
                // method returns false here before any trigger-mode check.
                if (OptionList[GetSerie].ContainsKey(ItemType.PinIOMode) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.IO, xml))
                {
                    return false;
                }


                // The three trigger-mode parts are checked separately, matching the EL/UH/RI split
                // used by SetPin.
                if (OptionList[GetSerie].ContainsKey(ItemType.EL) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.EL, xml))
                {
                    return false;
                }
                if (OptionList[GetSerie].ContainsKey(ItemType.UH) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.UH, xml))
                {
                    return false;
                }
                if (OptionList[GetSerie].ContainsKey(ItemType.RI) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.RI, xml))
                {
                    return false;
                }

                if (OptionList[GetSerie].ContainsKey(ItemType.PIN_Debounce) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.Debounce, xml))
                {
                    return false;
                }
                if (OptionList[GetSerie].ContainsKey(ItemType.PinInputType) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.InputType, xml))
                {
                    return false;
                }
                if (OptionList[GetSerie].ContainsKey(ItemType.Toggle) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.ToggleOnOff, xml))
                {
                    return false;
                }



                if (OptionList[GetSerie].ContainsKey(ItemType.TriggerFunction) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.TriggerFunction, xml))
                {
                    return false;
                }
                if (OptionList[GetSerie].ContainsKey(ItemType.Reset) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.OkyResetOnOff, xml))
                {
                    return false;
                }
                if (OptionList[GetSerie].ContainsKey(ItemType.SentenceSeq) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.LevelSequential, xml))
                {
                    return false;
                }

                if (OptionList[GetSerie].ContainsKey(ItemType.EdgeLoop) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.EdgeLoop, xml))
                {
                    return false;
                }


                if (OptionList[GetSerie].ContainsKey(ItemType.LoopOnOff) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.LoopOnOff, xml))
                {
                    return false;
                }

                if (OptionList[GetSerie].ContainsKey(ItemType.LoopEnd) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.LoopEnd, xml))
                {
                    return false;
                }

                // Range is checked for every pin, whatever the series' option list contains.
                if (!XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.Range, xml))
                {
                    return false;
                }


                //   NY4   2ND

                if (!XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.Range_2nd, xml))
                {
                    // Range_2nd is likewise required for every pin, outside the option-list
                    // gating.
                    return false;
                }

                


                // Output type is checked between the Range checks and the "_2nd" trigger modes;
                // each check stands alone, so order only decides which failure is hit first.
                if (OptionList[GetSerie].ContainsKey(ItemType.PinOutputType) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.OutputType, xml))
                {
                    return false;
                }


                // The "_2nd" checks reuse the primary ItemType keys: a series that lists EL is
                // checked for both the EL and EL_2nd nodes.
                if (OptionList[GetSerie].ContainsKey(ItemType.EL) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.EL_2nd, xml))
                {
                    return false;
                }
                if (OptionList[GetSerie].ContainsKey(ItemType.UH) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.UH_2nd, xml))
                {
                    return false;
                }
                if (OptionList[GetSerie].ContainsKey(ItemType.RI) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.RI_2nd, xml))
                {
                    return false;
                }
              
                // Literal "_2nd" names here must match the literals SetPin uses for the same
                // options.
                if (OptionList[GetSerie].ContainsKey(ItemType.Toggle) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, "ToggleOnOff_2nd", xml))
                {
                    return false;
                }



                //NY4 2nd
                if (OptionList[GetSerie].ContainsKey(ItemType.TriggerFunction) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, "TriggerFunction_2nd", xml))
                {
                    // Each of these six "_2nd" checks is gated by the same ItemType as its primary
                    // counterpart.
                    return false;
                }
                if (OptionList[GetSerie].ContainsKey(ItemType.Reset) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, "OkyResetOnOff_2nd", xml))
                {
                    return false;
                }
                if (OptionList[GetSerie].ContainsKey(ItemType.SentenceSeq) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, "LevelSequential_2nd", xml))
                {
                    return false;
                }
                if (OptionList[GetSerie].ContainsKey(ItemType.EdgeLoop) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, "EdgeLoop_2nd", xml))
                {
                    return false;
                }
                if (OptionList[GetSerie].ContainsKey(ItemType.LoopOnOff) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, "LoopOnOff_2nd", xml))
                {
                    return false;
                }
                if (OptionList[GetSerie].ContainsKey(ItemType.LoopEnd) && !XmlDoc.VerifyNode(XmlElementNodeNameConstants.Option, "LoopEnd_2nd", xml))
                {
                    return false;
                }


                // Sentence-type checking is handed to ModifySentenceType with the same pin
                // element, and it runs only after every option check has passed.
                if (!ModifySentenceType(xml))
                {
                    return false;
                }

            }

            // Returned both when all pin checks pass and when the pin element is missing.
            return true;
        }

        /// <summary>
        /// Passes the series and file path to EncodeFactory.IsSupportFile; this method itself
        /// returns nothing to its caller.
        /// </summary>
        protected override void VerifyFileSupport(string filePath, ChipSeries series)
        {
            EncodeFactory.IsSupportFile(series, filePath);
        }


    }
}
