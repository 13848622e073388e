using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Quaneno.Audio.Midi;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Messages of one tone conversion; it counts as done when no message is an error.
    /// </summary>
    public abstract class MessageToneConvertFullResult : IMidiConvertResult
    {
        private readonly List<MidiConverterError> _messages = new List<MidiConverterError>();

        internal void AddMessage(MidiConverterError message)
        {
            _messages.Add(message);
        }

        public bool IsConvertOK => _messages.All(message => message.IsWarning);

        public ReadOnlyCollection<MidiConverterError> Message => _messages.AsReadOnly();
    }

    /// <summary>
    /// Tone conversion result that maps each source song to its converted file.
    /// </summary>
    internal abstract class AbstractToneConvertFullResult<T> : MessageToneConvertFullResult where T : AbstractQuanenoToneFile
    {
        internal Dictionary<T, TXXFile> FileList { get; } = new Dictionary<T, TXXFile>();

        internal void AddMXXFile(T midiFile, TXXFile txxFile)
        {
            FileList.Add(midiFile, txxFile);
        }
    }

    internal class M8LXFileResult : AbstractToneConvertFullResult<TELTENIXMidiInfoProvider>
    {
    }
}
