/*
 * Writes the "Setting" element for an IxbeZo chip project by turning the project's NY4Option into
 * a run of "Option" entries. Pin elements come from the inherited
 * AbstractNY4XmlProjectWriter.WriterPin, so this class covers only the chip-wide settings. Grouped
 * options are written more than once: first as the whole object, then once per sub-field, and each
 * sub-field key is the parent key plus an underscore suffix.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Build;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using System.Xml;

namespace Quaneno.QSpeech.Core.Project
{
    class IxbeZoXmlProjectWriter : AbstractNY4XmlProjectWriter
    {
        protected override XmlElement WriterSetting()
        {
            // The IxbeZo project is also expected to hold an NY4Option; any other option type
            // throws here.
            var ny4Option = (NY4Option)QSpeechProject.Option;

            // A fresh element is created from the shared XmlDoc on every call; nothing is attached
            // to the document here, because the element is returned to the caller.
            XmlElement document = XmlDoc.CreateElement("Setting");
            // Each motor recovery channel is written as the whole object followed by its
            // OutputPin, InputPin and Signal, keyed as in MotorRecover1_OutputPin.
            WriterElement(document, "Option", "MotorRecover1", ny4Option.MotorRecover1);
            WriterElement(document, "Option", "MotorRecover1_OutputPin", ny4Option.MotorRecover1.OutputPin);
            WriterElement(document, "Option", "MotorRecover1_InputPin", ny4Option.MotorRecover1.InputPin);
            WriterElement(document, "Option", "MotorRecover1_Signal", ny4Option.MotorRecover1.Signal);
            WriterElement(document, "Option", "MotorRecover2", ny4Option.MotorRecover2);
            WriterElement(document, "Option", "MotorRecover2_OutputPin", ny4Option.MotorRecover2.OutputPin);
            WriterElement(document, "Option", "MotorRecover2_InputPin", ny4Option.MotorRecover2.InputPin);
            WriterElement(document, "Option", "MotorRecover2_Signal", ny4Option.MotorRecover2.Signal);
            WriterElement(document, "Option", "MotorRecoverTime", ny4Option.MotorRecoverTime);
            // Key selections follow the same pattern: Oky1Select is written first, then its Key
            // under Oky1Select_Key.
            WriterElement(document, "Option", "Oky1Select", ny4Option.Oky1Select);
            WriterElement(document, "Option", "Oky1Select_Key", ny4Option.Oky1Select.Key);
            WriterElement(document, "Option", "Oky2Select", ny4Option.Oky2Select);
            WriterElement(document, "Option", "Oky2Select_Key", ny4Option.Oky2Select.Key);
            WriterElement(document, "Option", "ModeSwitch", ny4Option.ModeSwitch);
            WriterElement(document, "Option", "ModeSwitch_Key", ny4Option.ModeSwitch.Key);
            // TableRandom, MatrixCombination and MatrixGnd are written as single entries with no
            // sub-field keys.
            WriterElement(document, "Option", "TableRandom", ny4Option.TableRandom);
            WriterElement(document, "Option", "PauseResume", ny4Option.PauseResume);
            WriterElement(document, "Option", "PauseResume_Key", ny4Option.PauseResume.Key);
            WriterElement(document, "Option", "MatrixCombination", ny4Option.MatrixCombination);
            WriterElement(document, "Option", "MatrixGnd", ny4Option.MatrixGnd);
            WriterElement(document, "Option", "TestMode", ny4Option.TestMode);

            WriterElement(document, "Option", "TestMode_Key", ny4Option.TestMode.Key);
            // VolumeSelect gets the option, its Key, and its InputHigh and InputLow values; these
            // entries and the PWM sound quality, key trigger and buzzer entries below do not
            // appear in the NY4BB writer.
            WriterElement(document, "Option", "VolumeSelect", ny4Option.VolumeSelect);
            WriterElement(document, "Option", "VolumeSelect_Key", ny4Option.VolumeSelect.Key);
            WriterElement(document, "Option", "VolumeSelect_InputHigh", ny4Option.VolumeSelect.InputHigh);
            WriterElement(document, "Option", "VolumeSelect_InputLow", ny4Option.VolumeSelect.InputLow);
            WriterElement(document, "Option", "PackageTest", ny4Option.PackageTest);
            WriterElement(document, "Option", "VDD", ny4Option.VDD);
            WriterElement(document, "Option", "PWM", ny4Option.PWM);
            // The stored key is PWM_Sound_Quality, which is spelled differently from the
            // PWMSoundQuality property.
            WriterElement(document, "Option", "PWM_Sound_Quality", ny4Option.PWMSoundQuality);
            WriterElement(document, "Option", "KeyTrigger", ny4Option.KeyTrigger);
            WriterElement(document, "Option", "AudioOutputToBuzzer", ny4Option.AudioOutputToBuzzer);
            WriterElement(document, "Option", "Reset", ny4Option.Reset);
            WriterElement(document, "Option", "PullHighResistor", ny4Option.PullHighResistor);
            // The power-on play, loop and interrupt options are each written as a first entry and
            // a "_2nd" entry, in matching pairs.
            WriterElement(document, "Option", "PowerOnPlay", ny4Option.PowerOnPlay);
            WriterElement(document, "Option", "PowerOnPlay_2nd", ny4Option.PowerOnPlay_2nd);
            WriterElement(document, "Option", "PowerOnLoop", ny4Option.PowerOnLoop);
            WriterElement(document, "Option", "PowerOnLoop_2nd", ny4Option.PowerOnLoop_2nd);
            WriterElement(document, "Option", "POPInterrupt", ny4Option.POPInterrupt);
            WriterElement(document, "Option", "POPInterrupt_2nd", ny4Option.POPInterrupt_2nd);
            return document;
        }
    }
}
