/*
 * Base for a chip-specific event converter. It keeps the typed config, copies the input tone files
 * into its own list, and owns one ErrorHandler that every event conversion function reports into.
 * Convert produces the full result.
 */
using System.Collections.Generic;
using Quaneno.Audio.Midi;

namespace Quaneno.MIDIConverter.Core;

internal abstract class AbstractConvertToneEventData<T> where T : AbstractToneConfig
{
    protected internal ErrorHandler ErrorHandler { get; } = new ErrorHandler();
    /// <summary>
    /// The file currently being converted. It must be assigned before any Message call reads it
    /// through GetAbstractMidiEventsInfo.
    /// </summary>
    internal AbstractQuanenoToneFile MidiEventsInfo = null!;

    protected AbstractConvertToneEventData(IEnumerable<AbstractQuanenoToneFile> midiFiles, T config)
    {
        Config = config;
        MidiFiles.AddRange(midiFiles);
    }

    protected T Config { get; }
    public AbstractQuanenoToneFile GetAbstractMidiEventsInfo => MidiEventsInfo;
    protected readonly List<AbstractQuanenoToneFile> MidiFiles = new();

    public abstract MessageToneConvertFullResult Convert();
}
