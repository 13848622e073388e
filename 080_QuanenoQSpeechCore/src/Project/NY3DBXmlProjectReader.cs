/*
 * Supplies the NY3DB-specific option handling for the shared NY3 XML project reader. SetOption
 * pairs most NY3Option members with Option entries of the Setting element through XmlDoc.SetValue,
 * as the NY3CB reader does, and also covers OneWire_Key. MotorRecover, SpecialSC, ToggleOnOff and
 * ModeSwitch are left to SetAfterOption. That hook looks up the Setting element again and handles
 * each of these options' sub-values before the option itself.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Properties;
using Quaneno.QSpeech.Core.Util;
using System.Xml;

namespace Quaneno.QSpeech.Core.Project
{
    /// <summary>
    /// NY3DB專案檔讀取器
    /// </summary>
    internal class NY3DBXmlProjectReader : AbstractNY3XmlProjectReader
    {
        #region XMLSetting

        /// <summary>
        /// 專案XML檔(選項設定)
        /// </summary>
        protected override void SetOption()
        {
            // The cast requires QSpeechProject.Option to be an NY3Option; any other option type
            // throws InvalidCastException here.
            NY3Option option = (NY3Option)QSpeechProject.Option;

            // Fetched once and shared by every SetValue call in this method, so all entries
            // resolve against one Setting element.
            var settingXMl = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "Setting", "", true);

            XmlDoc.SetValue(option.VDD, "Option", "VDD",settingXMl);
            XmlDoc.SetValue(option.PlaySpeed, "Option", "PlaySpeed", settingXMl);
            XmlDoc.SetValue(option.PowerOnPlay, "Option", "PowerOnPlay", settingXMl);
            XmlDoc.SetValue(option.PowerOnLoop, "Option", "PowerOnLoop", settingXMl);
            XmlDoc.SetValue(option.LoopOnOff, "Option", "LoopOnOff", settingXMl);
            XmlDoc.SetValue(option.EdgeLoop, "Option", "EdgeLoop", settingXMl);
            XmlDoc.SetValue(option.LoopEnd, "Option", "LoopEnd", settingXMl);
            XmlDoc.SetValue(option.InternalFeedback, "Option", "InternalFeedback", settingXMl);
            // ToggleOnOff, ModeSwitch and SpecialSC, which the NY3CB reader handles around here,
            // are skipped in this method and handled by SetAfterOption.
            XmlDoc.SetValue(option.SentenceSeq, "Option", "SentenceSeq", settingXMl);
            XmlDoc.SetValue(option.PlaySpeedFast, "Option", "PlaySpeed_Fast", settingXMl);
            // The entry strings are the names stored in the file, including spellings such as
            // POPInterupt that differ from the member names. Keep them as written.
            XmlDoc.SetValue(option.POPInterrupt, "Option", "POPInterupt", settingXMl);
            XmlDoc.SetValue(option.LVR, "Option", "LVR", settingXMl);
            XmlDoc.SetValue(option.LVRVoltage, "Option", "LVR_Voltage", settingXMl);
            XmlDoc.SetValue(option.PWMAntiNoise, "Option", "PWM_AntiNoise", settingXMl);
            XmlDoc.SetValue(option.PWM, "Option", "PWM", settingXMl);
            XmlDoc.SetValue(option.AntiNoise, "Option", "AntiNoise", settingXMl);
            XmlDoc.SetValue(option.STBFunction, "Option", "STBFunction", settingXMl);
            XmlDoc.SetValue(option.STBFunction.KeyPressed, "Option", "STBFunction_KeyPressed", settingXMl);
            XmlDoc.SetValue(option.PauseResume, "Option", "PauseResume", settingXMl);
            XmlDoc.SetValue(option.TableRandom, "Option", "TableRandom", settingXMl);
            XmlDoc.SetValue(option.OKY1Sentence, "Option", "OKY1Sentence", settingXMl);
            XmlDoc.SetValue(option.KeyPriority, "Option", "KeyPriority", settingXMl);
            XmlDoc.SetValue(option.POPInterrupt_2nd, "Option", "POPInterupt_2nd", settingXMl);
            XmlDoc.SetValue(option.PWMToggle, "Option", "PWMToggle", settingXMl);
            XmlDoc.SetValue(option.PWMToggle.Key, "Option", "PWMToggle_Key", settingXMl);
            XmlDoc.SetValue(option.PWMToggle.Debounce, "Option", "PWMToggle_Debounce", settingXMl);
            XmlDoc.SetValue(option.PWMToggle.PlayEndReset, "Option", "PWMToggle_PlayEndReset", settingXMl);
            XmlDoc.SetValue(option.OneWire, "Option", "OneWire", settingXMl);
            // Among the readers shown, only this SetOption covers the OneWire key as well as
            // OneWire itself.
            XmlDoc.SetValue(option.OneWire.Key, "Option", "OneWire_Key", settingXMl);
        }

        /// <summary>
        /// 專案XML檔(後置選項設定)
        /// </summary>
        protected override void SetAfterOption()
        {
            // This separate hook repeats the cast and the Setting lookup because it shares no
            // state with SetOption.
            NY3Option option = (NY3Option)QSpeechProject.Option;

            var settingXMl = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "Setting", "", true);

            // Within each group, the sub-values come before their parent option, the reverse of
            // how SetOption orders parent and sub-values. MotorRecover has two sub-values, Signal
            // and InputPin.
            XmlDoc.SetValue(option.MotorRecover.Signal, "Option", "MotorRecover_Signal", settingXMl);
            XmlDoc.SetValue(option.MotorRecover.InputPin, "Option", "MotorRecover_InputPin", settingXMl);
            XmlDoc.SetValue(option.MotorRecover, "Option", "MotorRecover", settingXMl);
            // SpecialSC_Key is handled before SpecialSC, following the same order as the
            // MotorRecover group.
            XmlDoc.SetValue(option.SpecialSC.Key, "Option", "SpecialSC_Key", settingXMl);
            XmlDoc.SetValue(option.SpecialSC, "Option", "SpecialSC", settingXMl);
            // ToggleOnOff_Key is handled before ToggleOnOff, following the same order.
            XmlDoc.SetValue(option.ToggleOnOff.Key, "Option", "ToggleOnOff_Key", settingXMl);
            XmlDoc.SetValue(option.ToggleOnOff, "Option", "ToggleOnOff", settingXMl);
            // ModeSwitch_Key is handled before ModeSwitch, which completes the four options
            // deferred from SetOption.
            XmlDoc.SetValue(option.ModeSwitch.Key, "Option", "ModeSwitch_Key", settingXMl);
            XmlDoc.SetValue(option.ModeSwitch, "Option", "ModeSwitch", settingXMl);
        }

        #endregion XMLSetting
    }
}
