/*
 * Reads and checks the pin and setting data of an NY3-style XML project. SetPin pulls one pin's
 * Option nodes into the project's NY3Pin object. ModifyOption and ModifyPin check that the XML
 * holds the Option nodes for the items listed in OptionList[GetSerie] for the current series; most
 * checks are skipped when the series lacks the item. ModifyPin ends with the overridable hooks
 * ModifyDebounce_2nd and ModifySentenceType, so derived readers can add pin checks.
 */
using System;
using System.Xml;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Project
{
  /// <summary>
  /// Abstract, so a concrete chip reader must supply the members it leaves out, such as
  /// ModifySentenceType, which ModifyPin calls.
  /// </summary>
  abstract class AbstractNY3XmlProjectReader : AbstractXmlProjectReader
  {
    #region implement AbstractProjectReader
    protected override void SetPin(PinType key)
    {
      // Filled by TryGetPin only when the project's Pins collection has an entry for this key.
      NY3Pin pin;
      // With no pin for the key, the method returns before touching the XML, so that pin keeps its
      // current values.
      if (!Factory.OptionFactory.TryGetPin(this.QSpeechProject.Pins, key, out pin))
      {
        return;
      }

      // The Pin element sits under the document root and is picked by the key's text from
      // string.Format, which is the same form ModifyPin uses.
      XmlElement XmlPin = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "Pin", string.Format("{0}", key), true);
      // Each call hands one member of the pin to XmlDoc.SetValue together with the name of the
      // Option node for it.
      XmlDoc.SetValue(pin.IO, "Option", "IO", XmlPin);
      XmlDoc.SetValue(pin.InputOption.InputType, "Option", "InputType", XmlPin);
      XmlDoc.SetValue(pin.InputOption.TriggerMode.EL, "Option", "EL", XmlPin);
      XmlDoc.SetValue(pin.InputOption.TriggerMode.UH, "Option", "UH", XmlPin);
      XmlDoc.SetValue(pin.InputOption.TriggerMode.RI, "Option", "RI", XmlPin);
      XmlDoc.SetValue(pin.InputOption.Debounce, "Option", "Debounce", XmlPin);
      XmlDoc.SetValue(pin.InputOption.TriggerFunction, "Option", "TriggerFunction", XmlPin);
      XmlDoc.SetValue(pin.InputOption.Reset, "Option", "Reset", XmlPin);
      XmlDoc.SetValue(pin.OutputOption.SinkCurrent, "Option", "SinkCurrent", XmlPin);
      XmlDoc.SetValue(pin.NoiseTrigger, "Option", "NoiseTrigger", XmlPin);

      // The _2nd nodes go to InputOption_2nd, a second trigger set separate from InputOption; only
      // its three trigger-mode flags and its debounce are read.
      XmlDoc.SetValue(pin.InputOption_2nd.TriggerMode.EL, "Option", "EL_2nd", XmlPin);
      XmlDoc.SetValue(pin.InputOption_2nd.TriggerMode.UH, "Option", "UH_2nd", XmlPin);
      XmlDoc.SetValue(pin.InputOption_2nd.TriggerMode.RI, "Option", "RI_2nd", XmlPin);
      XmlDoc.SetValue(pin.InputOption_2nd.Debounce, "Option", "Debounce_2nd", XmlPin);

      // OutputCurrent and OutputType go to the same OutputOption that receives SinkCurrent above.
      XmlDoc.SetValue(pin.OutputOption.OutputCurrent, "Option", "OutputCurrent", XmlPin);
      XmlDoc.SetValue(pin.OutputOption.OutputType, "Option", "OutputType", XmlPin);
    }

    protected override bool ModifyOption
    {
      get
      {
        // ModifyOption is true only when this Setting element exists and every check below passes;
        // the first failing check returns false at once.
        XmlElement XmlSetting = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "Setting", "", true);
        if (XmlSetting != null)
        {
          // Example: if the series lists VDD but the Setting element has no VDD Option node that
          // verifies, the getter returns false here; if VDD is not listed, this check is skipped
          // whatever the XML holds.
          if (OptionList[GetSerie].ContainsKey(ItemType.VDD) && !XmlDoc.VerifyNode("Option", "VDD", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.PlaySpeed) && !XmlDoc.VerifyNode("Option", "PlaySpeed", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.PowerOnPlay) && !XmlDoc.VerifyNode("Option", "PowerOnPlay", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.PowerOnLoop) && !XmlDoc.VerifyNode("Option", "PowerOnLoop", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.InternlFeedback) && !XmlDoc.VerifyNode("Option", "InternalFeedback", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.Toggle) && !XmlDoc.VerifyNode("Option", "ToggleOnOff", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.ToggleKey) && !XmlDoc.VerifyNode("Option", "ToggleOnOff_Key", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.POPInterrupt) && !XmlDoc.VerifyNode("Option", "POPInterupt", XmlSetting)) return false; 
          if (OptionList[GetSerie].ContainsKey(ItemType.LVR) && !XmlDoc.VerifyNode("Option", "LVR", XmlSetting)) return false; 

          if (OptionList[GetSerie].ContainsKey(ItemType.PWM) && !XmlDoc.VerifyNode("Option", "PWM", XmlSetting)) return false;

          if(OptionList[GetSerie].ContainsKey(ItemType.AntiNoise) && !XmlDoc.VerifyNode("Option", "AntiNoise", XmlSetting)) return false;
          
          if (OptionList[GetSerie].ContainsKey(ItemType.MotorRecover) && !XmlDoc.VerifyNode("Option", "MotorRecover", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.MotorRecover_RecoveringSignal) && !XmlDoc.VerifyNode("Option", "MotorRecover_Signal", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.MotorRecover_SeneorInput) && !XmlDoc.VerifyNode("Option", "MotorRecover_InputPin", XmlSetting)) return false;
          
          if (OptionList[GetSerie].ContainsKey(ItemType.PauseResume) && !XmlDoc.VerifyNode("Option", "PauseResume", XmlSetting)) return false;
          
          if (OptionList[GetSerie].ContainsKey(ItemType.ModeSwitch) && !XmlDoc.VerifyNode("Option", "ModeSwitch", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.ModeSwitchInput) && !XmlDoc.VerifyNode("Option", "ModeSwitch_Key", XmlSetting)) return false;
          
          if (OptionList[GetSerie].ContainsKey(ItemType.TableRandom) && !XmlDoc.VerifyNode("Option", "TableRandom", XmlSetting)) return false;
          
          if (OptionList[GetSerie].ContainsKey(ItemType.OKY1Sentence) && !XmlDoc.VerifyNode("Option", "OKY1Sentence", XmlSetting)) return false;

          if (OptionList[GetSerie].ContainsKey(ItemType.KeyPriority) && !XmlDoc.VerifyNode("Option", "KeyPriority", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.SC) && !XmlDoc.VerifyNode("Option", "SpecialSC", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.SCInput) && !XmlDoc.VerifyNode("Option", "SpecialSC_Key", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.SCInput) && !XmlDoc.VerifyNode("Option", "SpecialSC_Key", XmlSetting)) return false;

          if (OptionList[GetSerie].ContainsKey(ItemType.POPInterrupt) && !XmlDoc.VerifyNode("Option", "POPInterupt_2nd", XmlSetting)) return false;

          if (OptionList[GetSerie].ContainsKey(ItemType.EdgeLoop) && !XmlDoc.VerifyNode("Option", "EdgeLoop", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.LoopEnd) && !XmlDoc.VerifyNode("Option", "LoopEnd", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.POPInterrupt) && !XmlDoc.VerifyNode("Option", "POPInterupt_2nd", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.PWMToggle) && !XmlDoc.VerifyNode("Option", "PWMToggle", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.PWMToggleKey) && !XmlDoc.VerifyNode("Option", "PWMToggle_Key", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.PWMToggleDebounce) && !XmlDoc.VerifyNode("Option", "PWMToggle_Debounce", XmlSetting)) return false;
          if (OptionList[GetSerie].ContainsKey(ItemType.EncodeType) && !XmlDoc.VerifyNode("Option", "EncodeType", XmlSetting)) return false;
        }
        else
        {
          // A project without a Setting element fails outright.
          return false;
        }
        

        return true;
      }
    }

    protected override bool ModifyPin(PinType type)
    {
      // Located the same way SetPin finds the pin, by the text of the pin type.
      XmlElement XmlPin = XmlDoc.GetXmlElement(XmlDoc.XmlDocument.DocumentElement, "Pin", string.Format("{0}", type), true);

      // When the project has no element for this pin, none of the checks run and the method
      // returns true.
      if (XmlPin != null)
      {
        if (OptionList[GetSerie].ContainsKey(ItemType.PinIOMode) && !XmlDoc.VerifyNode("Option", "IO", XmlPin)) return false;
        if (OptionList[GetSerie].ContainsKey(ItemType.PinInputType) && !XmlDoc.VerifyNode("Option", "InputType", XmlPin)) return false;
        if (OptionList[GetSerie].ContainsKey(ItemType.EL) && !XmlDoc.VerifyNode("Option", "EL", XmlPin)) return false;
        if (OptionList[GetSerie].ContainsKey(ItemType.UH) && !XmlDoc.VerifyNode("Option", "UH", XmlPin)) return false;
        if (OptionList[GetSerie].ContainsKey(ItemType.RI) && !XmlDoc.VerifyNode("Option", "RI", XmlPin)) return false;
        if (OptionList[GetSerie].ContainsKey(ItemType.PIN_Debounce) && !XmlDoc.VerifyNode("Option", "Debounce", XmlPin)) return false;
        if (OptionList[GetSerie].ContainsKey(ItemType.TriggerFunction) && !XmlDoc.VerifyNode("Option", "TriggerFunction", XmlPin)) return false;

        // Range and Range_2nd are required for every pin of every series, with no OptionList
        // check.
        if (!XmlDoc.VerifyNode("Option", "Range", XmlPin)) return false;
        if (!XmlDoc.VerifyNode("Option", "Range_2nd", XmlPin)) return false;
        if (OptionList[GetSerie].ContainsKey(ItemType.PinOutputType) && !XmlDoc.VerifyNode("Option", "OutputType", XmlPin)) return false;

        if (OptionList[GetSerie].ContainsKey(ItemType.Reset) && !XmlDoc.VerifyNode("Option", "Reset", XmlPin)) return false;
        if (OptionList[GetSerie].ContainsKey(ItemType.SinkCurrent) && !XmlDoc.VerifyNode("Option", "SinkCurrent", XmlPin)) return false;
        if (OptionList[GetSerie].ContainsKey(ItemType.NoiseTriggerKey) && !XmlDoc.VerifyNode("Option", "NoiseTrigger", XmlPin)) return false;
        if (OptionList[GetSerie].ContainsKey(ItemType.OutputCurrent) && !XmlDoc.VerifyNode("Option", "OutputCurrent", XmlPin)) return false;


        // The second trigger nodes depend on the same EL, UH and RI items as the first ones, so a
        // series with EL needs both EL and EL_2nd.
        if (OptionList[GetSerie].ContainsKey(ItemType.EL) && !XmlDoc.VerifyNode("Option", "EL_2nd", XmlPin)) return false;
        if (OptionList[GetSerie].ContainsKey(ItemType.UH) && !XmlDoc.VerifyNode("Option", "UH_2nd", XmlPin)) return false;
        if (OptionList[GetSerie].ContainsKey(ItemType.RI) && !XmlDoc.VerifyNode("Option", "RI_2nd", XmlPin)) return false;

        // These hooks run last and only when the pin element exists; either returning false makes
        // the whole pin fail.
        if (!ModifyDebounce_2nd(XmlPin)) return false;
        if (!ModifySentenceType(XmlPin)) return false;
      }

      return true;
    }

    /// <summary>
    /// Debounce_2nd is needed only when the series lists PIN_Debounce, matching the first Debounce
    /// check; derived readers may override this rule.
    /// </summary>
    protected virtual bool ModifyDebounce_2nd(XmlElement pinXml)
    {
      return !OptionList[GetSerie].ContainsKey(ItemType.PIN_Debounce)
            || XmlDoc.VerifyNode("Option", "Debounce_2nd", pinXml);
    }

    protected override void VerifyFileSupport(string filePath, ChipSeries series)
    {
      // Passes the chip series and file path to EncodeFactory.IsSupportFile, which works out
      // whether that series can use the file.
      EncodeFactory.IsSupportFile(series, filePath);
    }
    #endregion
  }
}
