/*
 * Describes a voice tag user-defined section with type byte 3. TryGetOption offers only ROM size,
 * section type, alignment and padding, and returns false for any other item or when T does not
 * match the stored value's type.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class SpiVoiceTagSection : AbstractSpiUserDefinedSection
    {
        /// <summary>
        /// Kind of user defined section type.
        /// </summary>
        public override byte SectionType  => 3;

        public override bool TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;
    var option = new OptionList()
    {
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

    if (!option.ContainsKey(optionItem))
    {
        return false;
    }

    result = option[optionItem] as Option<T>;
    return result != null;
}
    }
}
