/*
 * Supplies the two product-specific parts of the XML project format that the base writer leaves
 * abstract: the chip-wide option list and the per-pin option list. The base Writer calls
 * WriterSetting once, and WriterPin once per key of the project's pin collection, while it builds
 * SettingGroup. By then it has set QSpeechProject and XmlDoc, which both methods read. Each option
 * becomes an Option child with name and text attributes through the base WriterElement helper,
 * which can leave an option out, so a missing child does not mean the property is missing.
 */
namespace Quaneno.QSpeech.Core.Project
{
    using System.Xml;

    using Quaneno.Bin.Core.Options;

    /// <summary>
    /// Ny3 file writer.
    /// </summary>
    internal abstract class AbstractNY3XmlProjectWriter : AbstractXmlProjectWriter
    {
        #region Methods
        /// <summary>
        /// WriterSetting.
        /// </summary>
        /// <returns>
        /// The System.Xml.XmlElement.
        /// </returns>
        protected override XmlElement WriterSetting()
        {
            // The cast throws InvalidCastException when the project's option object is not an
            // NY3Option, and that exception ends the whole write in Writer(Stream).
            var nyOption = (NY3Option)this.QSpeechProject.Option;
            var settingElement = XmlDoc.CreateElement(@"Setting");
            // Children are appended in call order, so the order of these lines is the order of
            // Option elements inside Setting. A list-backed option whose value is not among its
            // list keys is skipped while its rule is enabled.
            this.WriterElement(settingElement, @"Option", @"VDD", nyOption.VDD);
            this.WriterElement(settingElement, @"Option", @"PlaySpeed", nyOption.PlaySpeed);
            this.WriterElement(settingElement, @"Option", @"LVR_Voltage", nyOption.LVRVoltage);
            this.WriterElement(settingElement, @"Option", @"PWM_AntiNoise", nyOption.PWMAntiNoise);
            this.WriterElement(settingElement, @"Option", @"PowerOnPlay", nyOption.PowerOnPlay);
            this.WriterElement(settingElement, @"Option", @"PowerOnLoop", nyOption.PowerOnLoop);
            this.WriterElement(settingElement, @"Option", @"InternalFeedback", nyOption.InternalFeedback);
            this.WriterElement(settingElement, @"Option", @"ToggleOnOff", nyOption.ToggleOnOff);
            this.WriterElement(settingElement, @"Option", @"SentenceSeq", nyOption.SentenceSeq);
            // Entries with a suffix such as _Key, _Signal, _InputPin or _KeyPressed read a
            // sub-option of an option written earlier in this list rather than a separate property
            // of nyOption.
            this.WriterElement(settingElement, @"Option", @"ToggleOnOff_Key", nyOption.ToggleOnOff.Key);
            this.WriterElement(settingElement, @"Option", @"PlaySpeed_Fast", nyOption.PlaySpeedFast);
            this.WriterElement(settingElement, @"Option", @"POPInterupt", nyOption.POPInterrupt);
            this.WriterElement(settingElement, @"Option", @"LVR", nyOption.LVR);
            this.WriterElement(settingElement, @"Option", @"PWM", nyOption.PWM);
            this.WriterElement(settingElement, @"Option", @"AntiNoise", nyOption.AntiNoise);
            this.WriterElement(settingElement, @"Option", @"LoopOnOff", nyOption.LoopOnOff);
            this.WriterElement(settingElement, @"Option", @"EdgeLoop", nyOption.EdgeLoop);
            this.WriterElement(settingElement, @"Option", @"LoopEnd", nyOption.LoopEnd);
            this.WriterElement(settingElement, @"Option", @"MotorRecover", nyOption.MotorRecover);
            this.WriterElement(settingElement, @"Option", @"MotorRecover_Signal", nyOption.MotorRecover.Signal);
            this.WriterElement(settingElement, @"Option", @"MotorRecover_InputPin", nyOption.MotorRecover.InputPin);
            this.WriterElement(settingElement, @"Option", @"STBFunction", nyOption.STBFunction);
            this.WriterElement(settingElement, @"Option", @"STBFunction_KeyPressed", nyOption.STBFunction.KeyPressed);
            this.WriterElement(settingElement, @"Option", @"PauseResume", nyOption.PauseResume);
            this.WriterElement(settingElement, @"Option", @"ModeSwitch", nyOption.ModeSwitch);
            this.WriterElement(settingElement, @"Option", @"ModeSwitch_Key", nyOption.ModeSwitch.Key);
            this.WriterElement(settingElement, @"Option", @"TableRandom", nyOption.TableRandom);
            this.WriterElement(settingElement, @"Option", @"OKY1Sentence", nyOption.OKY1Sentence);
            this.WriterElement(settingElement, @"Option", @"KeyPriority", nyOption.KeyPriority);
            this.WriterElement(settingElement, @"Option", @"SpecialSC", nyOption.SpecialSC);
            this.WriterElement(settingElement, @"Option", @"SpecialSC_Key", nyOption.SpecialSC.Key);
            this.WriterElement(settingElement, @"Option", @"POPInterupt_2nd", nyOption.POPInterrupt_2nd);
            this.WriterElement(settingElement, @"Option", @"PWMToggle", nyOption.PWMToggle);
            this.WriterElement(settingElement, @"Option", @"PWMToggle_Key", nyOption.PWMToggle.Key);
            this.WriterElement(settingElement, @"Option", @"PWMToggle_Debounce", nyOption.PWMToggle.Debounce);
            this.WriterElement(settingElement, @"Option", @"PWMToggle_PlayEndReset", nyOption.PWMToggle.PlayEndReset);
            this.WriterElement(settingElement, @"Option", @"OneWire", nyOption.OneWire);
            this.WriterElement(settingElement, @"Option", @"OneWire_Key", nyOption.OneWire.Key);
            this.WriterElement(settingElement, @"Option", @"EncodeType", nyOption.EncodeType);
            this.WriterElement(settingElement, @"Option", @"Oky2Select", nyOption.Oky2Select);
            this.WriterElement(settingElement, @"Option", @"Oky2Select_Key", nyOption.Oky2Select.Key);
            return settingElement;
        }

        /// <summary>
        /// WriterPin.
        /// </summary>
        /// <param name="pinType">
        /// The pinType.
        /// </param>
        /// <returns>
        /// The System.Xml.XmlElement.
        /// </returns>
        protected override XmlElement WriterPin(PinType pinType)
        {
            // The Pin element and its name attribute, the pin type's enum text, are created before
            // the lookup, so the caller gets a named element even when no pin data is found.
            var pinElement = this.XmlDoc.CreateElement(@"Pin");
            this.WriterAttribute(pinElement, @"name", string.Format(@"{0}", pinType));
            NY3Pin pin;
            // When TryGetPin returns false, the element goes back with only its name attribute and
            // no Option children.
            if (!Factory.OptionFactory.TryGetPin<NY3Pin>(this.QSpeechProject.Pins, pinType, out pin))
            {
                return pinElement;
            }

            // Values come from four places: the pin itself (IO, Range, NoiseTrigger), InputOption,
            // OutputOption, and a second input set, InputOption_2nd, paired with Range_2nd; the
            // _2nd names in the output mark that second set.
            this.WriterElement(pinElement, @"Option", @"IO", pin.IO);
            this.WriterElement(pinElement, @"Option", @"InputType", pin.InputOption.InputType);
            this.WriterElement(pinElement, @"Option", @"EL", pin.InputOption.TriggerMode.EL);
            this.WriterElement(pinElement, @"Option", @"UH", pin.InputOption.TriggerMode.UH);
            this.WriterElement(pinElement, @"Option", @"RI", pin.InputOption.TriggerMode.RI);
            this.WriterElement(pinElement, @"Option", @"Debounce", pin.InputOption.Debounce);
            this.WriterElement(pinElement, @"Option", @"TriggerFunction", pin.InputOption.TriggerFunction);
            this.WriterElement(pinElement, @"Option", @"Range", pin.Range);
            this.WriterElement(pinElement, @"Option", @"Range_2nd", pin.Range_2nd);
            this.WriterElement(pinElement, @"Option", @"OutputType", pin.OutputOption.OutputType);
            this.WriterElement(pinElement, @"Option", @"Reset", pin.InputOption.Reset);
            this.WriterElement(pinElement, @"Option", @"NoiseTrigger", pin.NoiseTrigger);
            this.WriterElement(pinElement, @"Option", @"SinkCurrent", pin.OutputOption.SinkCurrent);
            this.WriterElement(pinElement, @"Option", @"OutputCurrent", pin.OutputOption.OutputCurrent);
            // The trigger flags EL, UH and RI are written once for each input set, the second time
            // with the _2nd suffix, so a pin can carry two trigger configurations.
            this.WriterElement(pinElement, @"Option", @"EL_2nd", pin.InputOption_2nd.TriggerMode.EL);
            this.WriterElement(pinElement, @"Option", @"UH_2nd", pin.InputOption_2nd.TriggerMode.UH);
            this.WriterElement(pinElement, @"Option", @"RI_2nd", pin.InputOption_2nd.TriggerMode.RI);
            this.WriterElement(pinElement, @"Option", @"Debounce_2nd", pin.InputOption_2nd.Debounce);
            // SentenceType is read from inside Range and Range_2nd, so each one follows the range
            // it belongs to.
            this.WriterElement(pinElement, @"Option", @"SentenceType", pin.Range.SentenceType);
            this.WriterElement(pinElement, @"Option", @"SentenceType_2nd", pin.Range_2nd.SentenceType);
            return pinElement;
        }
        #endregion
    }
}
