/*
 * Describes an LED strip user-defined section with type byte 4 and exposes its settings as
 * options. TryGetOption builds a new table of all its options on every call. It returns the
 * requested option only if the option exists and its value has the requested type.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class SpiLEDStripSection : AbstractSpiUserDefinedSection
    {
        /// <summary>
        /// Kind of user defined section type.
        /// </summary>
        public override byte SectionType  => 4;

        /// <summary>
        /// When the SourceType is LEDStrip, it is recommended to set the value .
        /// </summary>
        public ActionEncodingLEDStripFormat Format { internal get; set; }

        /// <summary>
        /// When the SourceType is LEDStrip, it is recommended to set the value .
        /// </summary>
        public ActionEncodingColorOrder FileColorOrder { internal get; set; }

        /// <summary>
        /// Format and color order are stored as their enum values, with the number produced by the
        /// converters of QuanenoRiffSPILEDStripSection as the second argument; FileName gets 0. The
        /// method returns false when T does not match the stored type, because the as cast then
        /// gives null.
        /// </summary>
        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
            var option = new OptionList()
            {
                {
                    OptionItem.FileName,
                    FileName,
                    0,
                    null
                },
                {
                    OptionItem.RomSize,
                    RomSize,
                    RomSize,
                    null
                },
                {
                    OptionItem.SectionType,
                    SectionType,
                    SectionType,
                    null
                },
                {
                    OptionItem.LEDStripFormat,
                    Format,
                    (long)QuanenoRiffSPILEDStripSection.ActionEncodingLEDStripFormatConverter.Convert(Format),
                    null
                },
                {
                    OptionItem.LEDStripFileColorOrder,
                    FileColorOrder,
                    (long)QuanenoRiffSPILEDStripSection.ActionEncodingColorOrderConverter.Convert(FileColorOrder),
                    null
                },
                {
                    OptionItem.Alignment,
                    Alignment,
                    Alignment,
                    null
                },
                {
                    OptionItem.Padding,
                    Padding,
                    Padding,
                    null
                }
            };

            // An option item this section lacks gives false, with result left null.
            if (!option.ContainsKey(optionItem))
            {
                return false;
            }

            result = option[optionItem] as Option<T>;
            return result != null;
        }
    }
}
