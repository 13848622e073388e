namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// An entry a step can point at: a voice, mute, mark, MIDI or action section.
    /// </summary>
    public interface ISection
    {
        SectionTypes SectionType { get; }

        string Label { get; }

        /// <summary>
        /// Play time in milliseconds.
        /// </summary>
        long PlayTime { get; set; }

        /// <summary>
        /// Position in the owning list.
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Address of the section data in the flash image, set while the image is built.
        /// </summary>
        long Address { get; set; }
    }

    /// <summary>
    /// A block of data placed in the flash image: its bytes, its place and its layout options.
    /// </summary>
    public interface IUserDefinedSection
    {
        UserDefinedSectionTypes SectionType { get; }

        byte[] ResourceData { get; }

        long RomSize { get; set; }

        long Address { get; set; }

        BaseOption<int> Alignment { get; }

        RuleOption<int> Padding { get; }
    }
}
