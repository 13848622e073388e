/*
 * Describes conversion errors and warnings as text built by MessageServices.GetMaessage, choosing
 * a warning or an error message code from IsWarning. The MIDI subclass adds a file name and a
 * track, measure, beat and tick location.
 */
using Quaneno.Md2FileConverter.Collection;
using Quaneno.Md2FileConverter.Core;
using Quaneno.Md2FileConverter.Utils;

namespace Quaneno.Md2FileConverter
{
    public class Md2ConverterError
    {
        public Md2ConverterError(string description, bool isWarning) {
            this.IsWarning = isWarning;
            this.Description = description;
        }

        public string Description { get; }

        /// <summary>
        /// The base message format receives the description alone.
        /// </summary>
        public virtual string FullDescription {
            get { return MessageServices.GetMaessage(this.IsWarning ? MidiErrorCode.WarnInformation_About : MidiErrorCode.Information_About, this.Description); }
        }

        public bool IsWarning { get; }

        public override string ToString() {
            return this.FullDescription;
        }
    }

    public class Md2ConverterMidiError : Md2ConverterError
    {
        public Md2ConverterMidiError(string fileName, string description, bool isWarning, MidiLocation location)
            : base(description, isWarning)
        {
            this.FileName = fileName;
            this.Location = location;
        }

        public MidiLocation Location { get; }

        public string FileName { get; }

        /// <summary>
        /// Passes file name, description, track, measure, beat and tick, in that order, to the
        /// chosen format.
        /// </summary>
        public override string FullDescription {
            get { return MessageServices.GetMaessage(this.IsWarning ? MidiErrorCode.WarnInformation_About_LiveSequence : MidiErrorCode.Information_About_LiveSequence, this.FileName, this.Description, this.Location.Track, this.Location.Measure, this.Location.Beat, this.Location.Tick); }
        }

        public override string ToString() {
            // Leaves out the file name and puts the description last, after the four location
            // fields.
            return MessageServices.GetMaessage(this.IsWarning ? MidiErrorCode.WarnInformation_Description : MidiErrorCode.Information_Description, this.Location.Track, this.Location.Measure, this.Location.Beat, this.Location.Tick, this.Description);
        }
    }
}
