using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Messages and outputs of one MIDI conversion. The conversion counts as done when no message
    /// is an error; warnings do not count.
    /// </summary>
    public abstract class MessageMidiConvertFullResult : IMidiConvertFullResult
    {
        private readonly List<MidiConverterError> _messages = new List<MidiConverterError>();

        internal void AddMessage(MidiConverterError message)
        {
            _messages.Add(message);
        }

        /// <summary>
        /// Adds the detail to the message; a message with the same text is added only once and
        /// collects the details of every call.
        /// </summary>
        internal void AddMessage(MidiConverterError message, string description)
        {
            var added = _messages.FirstOrDefault(item => item.Description == message.Description && item.IsWarning == message.IsWarning);
            if (added == null)
            {
                _messages.Add(message);
                added = message;
            }

            added.Descriptions.Add(description);
        }

        public bool IsConvertOK => _messages.All(message => message.IsWarning);

        public ReadOnlyCollection<MidiConverterError> Message => _messages.AsReadOnly();

        public MidiFileConverterExport Exported { get; } = new MidiFileConverterExport();

        public IQmdFileConfig Option { get; internal set; }

        public abstract IConvertedMidiInfo ConvertedMidiInfo { get; }

        public abstract ReadOnlyCollection<IMxFileInfo> MxFileFacts { get; }

        public IPatchCollection UsedPatches { get; set; } = new PatchTableCollection();

        /// <summary>
        /// Lowest tool versions the output needs; empty when any version will do.
        /// </summary>
        public virtual Dictionary<ToolId, ProductVersion> MinVersion => new Dictionary<ToolId, ProductVersion>();

        public virtual string ProgramDefine => string.Empty;
    }

    /// <summary>
    /// The result of a conversion that did not run: no song was converted.
    /// </summary>
    public class FailMessageMidiConvertFullResult : MessageMidiConvertFullResult
    {
        public override IConvertedMidiInfo ConvertedMidiInfo => null;

        public override ReadOnlyCollection<IMxFileInfo> MxFileFacts => new ReadOnlyCollection<IMxFileInfo>(new List<IMxFileInfo>());
    }
}
