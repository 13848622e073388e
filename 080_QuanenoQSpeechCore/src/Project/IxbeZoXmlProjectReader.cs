/*
 * Reads the option settings of one project XML variant into an NY4Option, working as a set of
 * overrides on NY4BBXmlProjectReader. SetOption copies each option field from the Setting element
 * under the document root. ModifyOption adds checks for the VolumeSelect nodes on top of the base
 * result. SetAfterOption and ModifyPlaySpeed are overridden to do no work. SetOption and
 * ModifyOption each look up the Setting element on their own, so neither depends on the other
 * having run first.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Xml;

namespace Quaneno.QSpeech.Core.Project
{
    /// <summary>
    /// 5@ project xml file reader
    /// </summary>
    internal class IxbeZoXmlProjectReader : NY4BBXmlProjectReader
    {
        /// <summary>
        /// Each SetValue call pairs an option member with a node name in the Option group under
        /// Setting. Sub-values use a Parent_Child name: for example, Oky1Select.Key is keyed
        /// Oky1Select_Key. An option member with no matching line here is left untouched by this
        /// method.
        /// </summary>
        protected override void SetOption()
        {
            // The cast throws InvalidCastException if the project's option object is not an
            // NY4Option, so this reader only fits projects that use that option type.
            NY4Option option = (NY4Option)QSpeechProject.Option;
            //read
            XmlElement settingNode = XmlDoc.GetXmlElement((XmlDoc.XmlDocument.DocumentElement as XmlElement), "Setting", "", true);

            XmlDoc.SetValue(option.Oky1Select, "Option", "Oky1Select", settingNode);
            XmlDoc.SetValue(option.Oky1Select.Key, "Option", "Oky1Select_Key", settingNode);
            XmlDoc.SetValue(option.Oky2Select, "Option", "Oky2Select", settingNode);
            XmlDoc.SetValue(option.Oky2Select.Key, "Option", "Oky2Select_Key", settingNode);
            XmlDoc.SetValue(option.MotorRecover1, "Option", "MotorRecover1", settingNode);
            XmlDoc.SetValue(option.MotorRecover1.OutputPin, "Option", "MotorRecover1_OutputPin", settingNode);
            XmlDoc.SetValue(option.MotorRecover1.InputPin, "Option", "MotorRecover1_InputPin", settingNode);
            XmlDoc.SetValue(option.MotorRecover1.Signal, "Option", "MotorRecover1_Signal", settingNode);
            XmlDoc.SetValue(option.MotorRecover2, "Option", "MotorRecover2", settingNode);
            XmlDoc.SetValue(option.MotorRecover2.OutputPin, "Option", "MotorRecover2_OutputPin", settingNode);
            XmlDoc.SetValue(option.MotorRecover2.InputPin, "Option", "MotorRecover2_InputPin", settingNode);
            XmlDoc.SetValue(option.MotorRecover2.Signal, "Option", "MotorRecover2_Signal", settingNode);
            XmlDoc.SetValue(option.MotorRecoverTime, "Option", "MotorRecoverTime", settingNode);
            XmlDoc.SetValue(option.ModeSwitch, "Option", "ModeSwitch", settingNode);
            XmlDoc.SetValue(option.ModeSwitch.Key, "Option", "ModeSwitch_Key", settingNode);
            XmlDoc.SetValue(option.TableRandom, "Option", "TableRandom", settingNode);
            XmlDoc.SetValue(option.PauseResume, "Option", "PauseResume", settingNode);
            XmlDoc.SetValue(option.PauseResume.Key, "Option", "PauseResume_Key", settingNode);
            XmlDoc.SetValue(option.MatrixGnd, "Option", "MatrixGnd", settingNode);
            XmlDoc.SetValue(option.MatrixCombination, "Option", "MatrixCombination", settingNode);
            XmlDoc.SetValue(option.TestMode, "Option", "TestMode", settingNode);
            XmlDoc.SetValue(option.TestMode.Key, "Option", "TestMode_Key", settingNode);
            XmlDoc.SetValue(option.VolumeSelect, "Option", "VolumeSelect", settingNode);
            XmlDoc.SetValue(option.VolumeSelect.Key, "Option", "VolumeSelect_Key", settingNode);
            XmlDoc.SetValue(option.VolumeSelect.InputHigh, "Option", "VolumeSelect_InputHigh", settingNode);
            XmlDoc.SetValue(option.VolumeSelect.InputLow, "Option", "VolumeSelect_InputLow", settingNode);
            XmlDoc.SetValue(option.PackageTest, "Option", "PackageTest", settingNode);
            XmlDoc.SetValue(option.VDD, "Option", "VDD", settingNode);
            XmlDoc.SetValue(option.PWM, "Option", "PWM", settingNode);
            // Here the node name does not follow the member name: PWMSoundQuality is keyed
            // PWM_Sound_Quality. This string must stay in step with the name used in the project
            // files.
            XmlDoc.SetValue(option.PWMSoundQuality, "Option", "PWM_Sound_Quality", settingNode);
            XmlDoc.SetValue(option.KeyTrigger, "Option", "KeyTrigger", settingNode);
            XmlDoc.SetValue(option.AudioOutputToBuzzer, "Option", "AudioOutputToBuzzer", settingNode);
            XmlDoc.SetValue(option.Reset, "Option", "Reset", settingNode);
            XmlDoc.SetValue(option.PullHighResistor, "Option", "PullHighResistor", settingNode);
            XmlDoc.SetValue(option.PowerOnPlay, "Option", "PowerOnPlay", settingNode);
            // The _2nd members mirror their first counterparts and carry the same suffix in their
            // node names.
            XmlDoc.SetValue(option.PowerOnPlay_2nd, "Option", "PowerOnPlay_2nd", settingNode);
            XmlDoc.SetValue(option.PowerOnLoop, "Option", "PowerOnLoop", settingNode);
            XmlDoc.SetValue(option.PowerOnLoop_2nd, "Option", "PowerOnLoop_2nd", settingNode);
            XmlDoc.SetValue(option.POPInterrupt, "Option", "POPInterrupt", settingNode);
            XmlDoc.SetValue(option.POPInterrupt_2nd, "Option", "POPInterrupt_2nd", settingNode);
        }

        /// <summary>
        /// Overridden empty, so this reader runs no follow-up step once SetOption has finished.
        /// </summary>
        protected override void SetAfterOption()
        {
        }

        /// <summary>
        /// True only when the base check passes, a Setting element exists, and each volume-select
        /// item listed for the current series in OptionList has its node present.
        /// </summary>
        protected override bool ModifyOption
        {
            get
            {
                if (!base.ModifyOption)
                {
                    return false;
                }

                XmlElement settingNode = XmlDoc.GetXmlElement((XmlDoc.XmlDocument.DocumentElement as XmlElement), "Setting", "", true);

                if (settingNode != null)
                {
                    // Each check runs only when OptionList for GetSerie contains that item type. A
                    // series without volume-select items passes no matter which of these nodes
                    // exist.
                    if (OptionList[GetSerie].ContainsKey(ItemType.VolumeSelect) && !XmlDoc.VerifyNode("Option", "VolumeSelect", settingNode))
                    {
                        return false;
                    }
                    // VolumeSelectInput is checked against the VolumeSelect_Key node, not against
                    // a node named after the item type.
                    if ((OptionList[GetSerie].ContainsKey(ItemType.VolumeSelectInput) && !XmlDoc.VerifyNode("Option", "VolumeSelect_Key", settingNode)))
                    {
                        return false;
                    }
                    if (OptionList[GetSerie].ContainsKey(ItemType.VolumeSelectInputHigh) && !XmlDoc.VerifyNode("Option", "VolumeSelect_InputHigh", settingNode))
                    {
                        return false;
                    }
                    if (OptionList[GetSerie].ContainsKey(ItemType.VolumeSelectInputLow) && !XmlDoc.VerifyNode("Option", "VolumeSelect_InputLow", settingNode))
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing Setting element fails the check outright, before any item type is
                    // looked at.
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Returns true for every step node without reading it.
        /// </summary>
        protected override bool ModifyPlaySpeed(XmlNode stepXml)
        {
            return true;
        }
    }
}
