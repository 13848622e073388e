/*
 * Builds the "Pin" XML element of a project file for the NY4-style chip writers, and leaves the
 * "Setting" element to each subclass. WriterPin creates the element and tags it with the pin
 * type's name. It then looks the pin up in the project's pin list and, when the pin is found,
 * writes one "Option" entry per pin field through the base class's WriterElement, using the XmlDoc
 * and QSpeechProject that the base writer supplies.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System.Xml;

namespace Quaneno.QSpeech.Core.Project
{
    abstract class AbstractNY4XmlProjectWriter : AbstractXmlProjectWriter
    {
        /// <summary>
        /// Re-declared abstract, so each concrete NY4 writer must supply its own Setting element;
        /// the IxbeZo and NY4BB writers differ in which options they include.
        /// </summary>
        protected abstract override XmlElement WriterSetting();

        protected override XmlElement WriterPin(PinType pinType)
        {
            XmlElement document = XmlDoc.CreateElement("Pin");
            // Formatting the enum with "{0}" writes its member name, so the name attribute holds
            // the pin's name rather than its numeric value.
            WriterAttribute(document, "name", string.Format("{0}", pinType));
            // A pin with no entry still yields an element that carries only its name attribute.
            if (!OptionFactory.TryGetPin(QSpeechProject.Pins, pinType, out NY4Pin ny4Pin))
            {
                return document;
            }
            WriterElement(document, "Option", "IO", ny4Pin.IO);
            WriterElement(document, "Option", "EL", ny4Pin.InputOption.TriggerMode.EL);
            WriterElement(document, "Option", "UH", ny4Pin.InputOption.TriggerMode.UH);
            WriterElement(document, "Option", "RI", ny4Pin.InputOption.TriggerMode.RI);
            WriterElement(document, "Option", "Debounce", ny4Pin.InputOption.Debounce);
            WriterElement(document, "Option", "InputType", ny4Pin.InputOption.InputType);
            WriterElement(document, "Option", "ToggleOnOff", ny4Pin.InputOption.Toggle);
            WriterElement(document, "Option", "TriggerFunction", ny4Pin.InputOption.TriggerFunction);
            WriterElement(document, "Option", "OkyResetOnOff", ny4Pin.InputOption.Reset);
            WriterElement(document, "Option", "LevelSequential", ny4Pin.InputOption.SentenceSeq);
            WriterElement(document, "Option", "EdgeLoop", ny4Pin.InputOption.EdgeLoop);
            WriterElement(document, "Option", "LoopOnOff", ny4Pin.InputOption.LoopOnOff);
            WriterElement(document, "Option", "LoopEnd", ny4Pin.InputOption.LoopEnd);
            WriterElement(document, "Option", "Range", ny4Pin.Range);
            WriterElement(document, "Option", "Range_2nd", ny4Pin.Range_2nd);
            WriterElement(document, "Option", "OutputType", ny4Pin.OutputOption.OutputType);
            // The second-set keys mirror the first set with a "_2nd" suffix, but this set has no
            // Debounce, InputType or OutputType entry.
            WriterElement(document, "Option", "EL_2nd", ny4Pin.InputOption_2nd.TriggerMode.EL);
            WriterElement(document, "Option", "UH_2nd", ny4Pin.InputOption_2nd.TriggerMode.UH);
            WriterElement(document, "Option", "RI_2nd", ny4Pin.InputOption_2nd.TriggerMode.RI);
            WriterElement(document, "Option", "ToggleOnOff_2nd", ny4Pin.InputOption_2nd.Toggle);
            WriterElement(document, "Option", "TriggerFunction_2nd", ny4Pin.InputOption_2nd.TriggerFunction);
            WriterElement(document, "Option", "OkyResetOnOff_2nd", ny4Pin.InputOption_2nd.Reset);
            WriterElement(document, "Option", "LevelSequential_2nd", ny4Pin.InputOption_2nd.SentenceSeq);
            WriterElement(document, "Option", "EdgeLoop_2nd", ny4Pin.InputOption_2nd.EdgeLoop);
            WriterElement(document, "Option", "LoopOnOff_2nd", ny4Pin.InputOption_2nd.LoopOnOff);
            WriterElement(document, "Option", "LoopEnd_2nd", ny4Pin.InputOption_2nd.LoopEnd);
            // SentenceType is read from inside each Range object, after the Range itself has been
            // written.
            WriterElement(document, "Option", "SentenceType", ny4Pin.Range.SentenceType);
            WriterElement(document, "Option", "SentenceType_2nd", ny4Pin.Range_2nd.SentenceType);
            return document;
        }
    }
}
