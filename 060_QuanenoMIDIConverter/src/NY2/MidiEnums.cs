/*
 * Status and sub-type values from the Standard MIDI File format. The channel message types 0x80 to
 * 0xE0 occupy the high nibble and leave the low nibble for the channel. System statuses are single
 * bytes from 0xF0 up. E_MidiMetaSubEvents are the bytes that follow a meta status, and
 * E_NormalSysExEvents holds the SysEx end byte 0xF7 that SkipEvent scans for.
 */
namespace Quaneno.MIDIConverter.NY2
{
    public enum E_MidiEvents
    {
        eME_NoteOff = 0x80,
        eME_NoteOn = 0x90,
        eME_NoteAftertouch = 0xA0,
        eME_Controler = 0xB0,
        eME_Instrument = 0xC0,
        eME_ChannelAftertouch = 0xD0,
        eME_PitchBend = 0xE0,
        eME_Normal = 0xF0,
        eME_MTCQuarterFrame = 0xF1,
        eME_SongPositionPoint = 0xF2,
        eME_SongSelect = 0xF3,
        eME_TuneRequest = 0xF6,
        eME_MidiClock = 0xF8,
        eME_Tick = 0xF9,
        eME_MidiStart = 0xFA,
        eME_MidiStop = 0xFC,
        eME_MidiContnue = 0xFB,
        eME_ActiveSense = 0xFE,
        eME_MetaEvent = 0xFF
    }

    internal enum E_NormalSysExEvents
    {
        eNSysExE_End = 0xF7,
    }

    public enum E_MidiMetaSubEvents
    {
        eMME_Marcker = 6,
        eMME_Tempo = 0x51,
        eMME_TimeSignature = 0x58,
        eMME_KeySignature = 0x59
    }

    public enum E_MajorMinorSymbol
    {
        eMMS_Major = 0x00,
        eMMS_Minor = 0x01,
    }
}
