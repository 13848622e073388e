/*
 * Describes a reserved user-defined section whose type byte is chosen at construction and can be
 * changed inside the assembly; the internal parameterless form uses 5. It also holds an optional
 * name and an internal address. TryGetOption rebuilds the option table on every call and returns
 * the requested item only when it exists and its value matches type T.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class SpiReservedSection : AbstractSpiUserDefinedSection
    {
        public string                   SectionName  { get; set; } = string.Empty;

        private byte                    _sectionType;

        public SpiReservedSection(byte sectionType)
        {
            _sectionType = sectionType;
        }

        internal SpiReservedSection() : this(5)
        {
        }

        /// <summary>
        /// Returns the stored byte, so the reported type reflects any later SetSectionType.
        /// </summary>
        public override byte            SectionType => _sectionType;

        /// <summary>
        /// Write-only inside the assembly; it lets the type be changed after construction without a
        /// public setter.
        /// </summary>
        internal byte                   SetSectionType
        {
            set { _sectionType = value; }
        }

        internal long                   Address { get; set; }

        public override bool            TryGetOption<T>(OptionItem optionItem, out Option<T> result)
        {
            result = null;

            // SectionName's second argument is 1 when a name is set and 0 when it is null or
            // empty. Unlike the LED strip section, this table has no format or color order
            // entries.
            var                         option = new OptionList()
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
                },
                {
                    OptionItem.SectionName,
                    SectionName,
                    string.IsNullOrEmpty(SectionName) ? 0 : 1,
                    null
                },
            };

            if (!option.ContainsKey(optionItem))
            {
                return                  false;
            }

            result                      = option[optionItem] as Option<T>;
            return                      result != null;
        }
    }
}
