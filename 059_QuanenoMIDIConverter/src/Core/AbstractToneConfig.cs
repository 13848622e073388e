/*
 * Base settings shared by tone conversions: the input MIDI files, an optional output stream
 * provider, SPI-flash and encryption flags, and cancellation. Encryption defaults to on. Token is
 * read from whichever CancellationTokenSource is current, so replacing the source through the
 * internal setter changes the token later callers get, and Cancel cancels that current source. The
 * path constructor wraps each path in a MIDIConverterFileData and defers to the list constructor,
 * whose ReadOnlyCollection is a view over the given list, not a copy.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    public abstract class AbstractToneConfig
    {
        public abstract ChipFamily ChipFamily { get; }

        public bool IsEncrypt
        {
            get;
            internal set;
        } = true;

        internal CancellationTokenSource CancellationTokenSource
        {
            private get;
            set;
        } = new CancellationTokenSource();

        protected AbstractToneConfig(IList<MIDIConverterFileData> midiFile, IOutputStreamProvider outputStreamProvider = null, bool isSPIFlash = false)
        {
            this.OutputStreamProvider = outputStreamProvider;
            this.MidiFile = new ReadOnlyCollection<MIDIConverterFileData>(midiFile);
            this.IsSPIFlash = isSPIFlash;
        }

        protected AbstractToneConfig(IEnumerable<string> midiFilePath, IOutputStreamProvider outputStreamProvider = null, bool isSPIFlash = false)
            :this(midiFilePath.Select(filePath => new MIDIConverterFileData(filePath)).ToList(), outputStreamProvider, isSPIFlash)
        {
        }

        public ReadOnlyCollection<MIDIConverterFileData> MidiFile
        {
            get;
            internal set;
        }

        public IOutputStreamProvider OutputStreamProvider { get; }

        public bool IsSPIFlash
        {
            get;
            internal set;
        }

        public CancellationToken Token => this.CancellationTokenSource.Token;

        public void Cancel()
        {
            this.CancellationTokenSource.Cancel();
        }

        public virtual bool IsFullMidi
        {
            get;
            set;
        }
    }
}
