namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Section type byte of a user-defined data section in an SPI image; the values are the
    /// SectionType bytes of the Spi*Section classes.
    /// </summary>
    public enum UDSType : byte
    {
        Storage = 0x00,
        CyberonVoiceRecognition = 0x01,
        Record = 0x02,
        VoiceTag = 0x03,
        LEDStrip = 0x04,
        Reserved = 0x05,
        XIP = 0xFC,
        MidiXip = 0xFD,
        Voice = 0xFE,
    }
}
