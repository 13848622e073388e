/*
 * Exports the head wave for one patch. Export runs the chip-specific NYXEncodeAD with the config's
 * noise filter and cancellation token, then turns a cancellation or a non-OK result into an
 * exception. HeadTableCollection numbers the tables in the order they are added.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.Audio.Encode;
using System.Threading;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using System;


namespace Quaneno.MIDIConverter.Core
{
    internal abstract class AbstractHeadTable<T> : AbstractIncludeFileTable<T> where T : AbstractQMidiConfig
    {
        internal AbstractHeadTable(PatchTypeContentPair patchContentPair, T config) :
            base(patchContentPair, config)
        {

        }

        public abstract EncodingResult NYXEncodeAD(IOutputStreamProvider outputStreamProvider,
            bool noiseFilter, CancellationToken cancellationToken);

        internal override EncodingResult Export(ChangeNameOutputStreamProvider outputStreamProvider)
        {
            try
            {
                EncodingResult encodingResult = NYXEncodeAD(outputStreamProvider, Config.NoiseFilter, Config.Token);
                // Cancellation is checked only after the encoder returns. The E0036 exception
                // thrown here is caught below, so callers see it as the inner text of an E0006
                // Head Wave message.
                if (Config.Token.IsCancellationRequested)
                {
                    throw new Exception(MessageServices.GetMaessage(MidiErrorCode.E0036));
                }
                if (encodingResult.Code != EncodingResultCode.OK)
                {
                    // A failed encoding reports only the source file name, which the catch below
                    // also wraps into E0006.
                    throw new Exception(PatchContentPair.PatchContent.SourceFileInfo.Name);
                }
                return encodingResult;
            }
            catch (Exception ex)
            {
                throw new Exception(MessageServices.GetMaessage(MidiErrorCode.E0006, "Head Wave", ex.Message));
            }
        }
    }

    internal class HeadTableCollection<T> : EnumerableCollection<AbstractHeadTable<T>> where T : AbstractQMidiConfig
    {
        internal void Add(AbstractHeadTable<T> item)
        {
            InnerList.Add(item);
            item.Index = InnerList.Count - 1;
        }
    }
}
