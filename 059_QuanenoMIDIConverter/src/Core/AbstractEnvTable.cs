/*
 * Exports the envelope for one patch. Export packs the patch's wave mode, the output provider and
 * the config's envelope service and decay times into an EnvConfigure, then hands it to the
 * chip-specific ExportEnXFile hook. EnvTableCollection numbers the tables in the order they are
 * added.
 */
using Quaneno.Audio.Idb2;
using Quaneno.QFile;
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using System;

namespace Quaneno.MIDIConverter.Core
{
    internal abstract class AbstractEnvTable<T> : AbstractIncludeFileTable<T> where T : AbstractQMidiConfig
    {
        internal AbstractEnvTable(PatchTypeContentPair patchContentPair, T config) :
            base(patchContentPair, config)
        {

        }

        #region private method

        protected abstract void ExportEnXFile(EnvConfigure envConfigure);

        #endregion

        #region public method

        internal override EncodingResult Export(ChangeNameOutputStreamProvider outputStreamProvider)
        {
            try
            {
                EnvConfigure envConfigure = new EnvConfigure(
                    PatchContentPair.PatchContent.UsedWaveMode,
                    outputStreamProvider,
                    Config.EnvelopeServiceTime,
                    Config.EnvelopeDecayTime);
                // Export gives back no EncodingResult for envelopes. Any failure in the hook is
                // rethrown as an E0006 message that names Envelope and carries the inner message.
                ExportEnXFile(envConfigure);
                return null;
            }
            catch (Exception ex)
            {
                throw new Exception(MessageServices.GetMaessage(MidiErrorCode.E0006, "Envelope", ex.Message));
            }
        }

        #endregion

    }

    internal class EnvTableCollection<T> : EnumerableCollection<AbstractEnvTable<T>> where T : AbstractQMidiConfig
    {
        internal void Add(AbstractEnvTable<T> item)
        {
            InnerList.Add(item);
            // Index is the zero-based position just taken, so the third table added gets 2.
            item.Index = InnerList.Count - 1;
        }
    }
}
