/*
 * Converter-side event with its time, channel and track, plus the settings it carries: sustain,
 * envelope count, six LED output and six LED light values, octave, note and end note numbers. Time
 * and DeltaTime are doubles here, not the ulong ticks of IMidiEvent. This interface does not
 * inherit IMidiEvent, so events parsed from the file and converter events are separate models.
 */
namespace Quaneno.MIDIConverter.NY2
{
    internal interface IMidiConverterEvent
    {
        E_MidiConverterEvents EventType { get; set; }

        double Time { get; set; }

        double DeltaTime { get; set; }

        int Channel { get; set; }

        int Track { get; set; }

        // for sus settings
        int Sustain { get; set; }

        // for evn 1 2 settings
        int EnvCount { get; set; }

        // for led settings , compatiable with envxx property
        int OutputLed { get; set; }
        int OutputLed1 { get; set; }
        int OutputLed2 { get; set; }
        int OutputLed3 { get; set; }
        int OutputLed4 { get; set; }
        int OutputLed5 { get; set; }

        // for smf->x test
        int EnvNote { get; set; }

        // for pitch dsgin convertion
        int Octave { get; set; }

        int NoteNumber { get; set; }

        int EndNote { get; set; }

        // for led blink command
        int LedLight { get; set; }
        int LedLight1 { get; set; }
        int LedLight2 { get; set; }
        int LedLight3 { get; set; }
        int LedLight4 { get; set; }
        int LedLight5 { get; set; }

        //led 0
        int LedNum { get; set; }
    }
}
