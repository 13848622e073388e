/*
 * Reads the NY4 document-level settings into the project's NY4Option. It fills the chip-wide
 * options from the Setting element: key-select switches with their pins, two motor-recovery
 * groups, mode/pause/test switches, matrix and power options, and the NY4 power-on options. It
 * also replaces two base hooks with no-ops: nothing happens after options are set, and play-speed
 * checks always pass. Pin reading and presence checks come from AbstractNY4XmlProjectReader.
 */
using Quaneno.Bin.Core.Options;
using System.Xml;

namespace Quaneno.QSpeech.Core.Project
{
    /// <summary>
    /// Concrete reader for the NY4BB variant; it adds only option reading and two trivial hook
    /// overrides.
    /// </summary>
    class NY4BBXmlProjectReader : AbstractNY4XmlProjectReader
    {
        /// <summary>
        /// Fills the shared option object from the Setting element. Each feature is handled as a
        /// switch followed by the pin or detail fields that belong to it.
        /// </summary>
        protected override void SetOption()
        {
            // The cast requires the project's Option to be an NY4Option; any other type throws
            // InvalidCastException before any XML is touched.
            NY4Option option = (NY4Option)this.QSpeechProject.Option;

            // The same Setting element that ModifyOption checks is the source for every value read
            // below.
            XmlElement settingXml = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, 
                XmlElementNodeNameConstants.Setting, "", true);

            // The switch is passed as a whole, and its Key separately as a PinType, so one feature
            // spans two option names.
            XmlDoc.SetValue<SwitchType>(option.Oky1Select, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.Oky1Select, settingXml);
            XmlDoc.SetValue<PinType>(option.Oky1Select.Key, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.Oky1Select_Key, settingXml);

            XmlDoc.SetValue<SwitchType>(option.Oky2Select, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.Oky2Select, settingXml);
            XmlDoc.SetValue<PinType>(option.Oky2Select.Key, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.Oky2Select_Key, settingXml);

            // Each motor-recovery group covers the switch, its output pin, its input pin and its
            // signal, under names built from the group prefix.
            XmlDoc.SetValue<SwitchType>(option.MotorRecover1, XmlElementNodeNameConstants.Option, "MotorRecover1", settingXml);           
            XmlDoc.SetValue<PinType>(option.MotorRecover1.OutputPin, XmlElementNodeNameConstants.Option, "MotorRecover1_OutputPin", settingXml);
            XmlDoc.SetValue<PinType>(option.MotorRecover1.InputPin, XmlElementNodeNameConstants.Option, "MotorRecover1_InputPin", settingXml);
            XmlDoc.SetValue<RecoverSignalType>(option.MotorRecover1.Signal, XmlElementNodeNameConstants.Option, "MotorRecover1_Signal", settingXml);


            XmlDoc.SetValue<SwitchType>(option.MotorRecover2, XmlElementNodeNameConstants.Option, "MotorRecover2", settingXml);
            XmlDoc.SetValue<PinType>(option.MotorRecover2.OutputPin, XmlElementNodeNameConstants.Option, "MotorRecover2_OutputPin", settingXml);
            XmlDoc.SetValue<PinType>(option.MotorRecover2.InputPin, XmlElementNodeNameConstants.Option, "MotorRecover2_InputPin", settingXml);
            XmlDoc.SetValue<RecoverSignalType>(option.MotorRecover2.Signal, XmlElementNodeNameConstants.Option, "MotorRecover2_Signal", settingXml);
            // One recovery time serves both motor-recovery groups.
            XmlDoc.SetValue<TimeType>(option.MotorRecoverTime, XmlElementNodeNameConstants.Option, "MotorRecoverTime", settingXml);


            XmlDoc.SetValue<SwitchType>(option.ModeSwitch, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.ModeSwitch, settingXml);
            XmlDoc.SetValue<PinType>(option.ModeSwitch.Key, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.ModeSwitch_Key, settingXml);

            XmlDoc.SetValue<SwitchType>(option.TableRandom, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.TableRandom, settingXml);

            XmlDoc.SetValue<SwitchType>(option.PauseResume, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PauseResume, settingXml);
            XmlDoc.SetValue<PinType>(option.PauseResume.Key, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PauseResume_Key, settingXml);

            // Matrix ground and matrix combination are read as separate options of different
            // types.
            XmlDoc.SetValue<SwitchType>(option.MatrixGnd, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.MatrixGnd, settingXml);
            XmlDoc.SetValue<MatrixCombinationType>(option.MatrixCombination, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.MatrixCombination, settingXml);


            XmlDoc.SetValue<SwitchType>(option.TestMode, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.TestMode, settingXml);
            XmlDoc.SetValue<PinType>(option.TestMode.Key, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.TestMode_Key, settingXml);
            // PackageTest is read here, though ModifyOption has no presence check for it; the same
            // holds for FlashDynamic below.
            XmlDoc.SetValue<SwitchType>(option.PackageTest, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PackageTest, settingXml);

            XmlDoc.SetValue<VoltageType>(option.VDD, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.VDD, settingXml);
            XmlDoc.SetValue<PWMTypes>(option.PWM, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PWM, settingXml);

            XmlDoc.SetValue<SwitchType>(option.Reset, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.Reset, settingXml);

            XmlDoc.SetValue<ResistanceType>(option.PullHighResistor, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PullHighResistor, settingXml);


            // NY4

             XmlDoc.SetValue<FlashDynamicType>(option.FlashDynamic, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.FlashDynamic, settingXml);

            
            // Power-on play, loop and interrupt each have a primary and a "_2nd" value, the same
            // pairs ModifyOption checks.
            XmlDoc.SetValue<SwitchType>(option.PowerOnPlay, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PowerOnPlay, settingXml);
            XmlDoc.SetValue<SwitchType>(option.PowerOnPlay_2nd, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PowerOnPlay_2nd, settingXml);
            XmlDoc.SetValue<SwitchType>(option.PowerOnLoop, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PowerOnLoop, settingXml);
            XmlDoc.SetValue<SwitchType>(option.PowerOnLoop_2nd, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.PowerOnLoop_2nd, settingXml);
            XmlDoc.SetValue<SwitchType>(option.POPInterrupt, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.POPInterrupt, settingXml);
            XmlDoc.SetValue<SwitchType>(option.POPInterrupt_2nd, XmlElementNodeNameConstants.Option, XmlElementNodeNameConstants.POPInterrupt_2nd, settingXml);


        }

        /// <summary>
        /// Left empty, so this reader does no work after options are set.
        /// </summary>
        protected override void SetAfterOption()
        {
        }

        /// <summary>
        /// Always returns true, so play-speed checks never reject an NY4BB document.
        /// </summary>
        protected override bool ModifyPlaySpeed(XmlNode stepXml)
        {
            return true;
        }
    }
}
