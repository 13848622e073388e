/*
 * Writes the tail waveform of a patch through the encoder supplied by a subclass and turns every
 * failure into one error message. Export passes the config's noise-filter flag and cancellation
 * token to NYXEncodeSR, then checks cancellation and the result code.
 */
using System;
using System.Threading;
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;

namespace Quaneno.MIDIConverter.Core
{
    abstract class AbstractTailTable<T> : AbstractIncludeFileTable<T> where T : AbstractQMidiConfig
    {
        internal abstract EncodingResult NYXEncodeSR(IOutputStreamProvider outputStreamProvider, bool noiseFilter,
            CancellationToken cancellationToke);

        internal AbstractTailTable(PatchTypeContentPair patchContentPair, T config) : base(patchContentPair, config)
        {
        }

        /// <summary>
        /// Tail Tableを出力する。
        /// </summary>
        internal override EncodingResult Export( ChangeNameOutputStreamProvider outputStreamProvider)
        {
            try
            {
                var result = NYXEncodeSR(outputStreamProvider, Config.NoiseFilter, Config.Token);
                // Cancellation is checked after encoding returns, so a cancelled run is reported
                // as error E0036 even when the encoder itself returned normally.
                if (Config.Token.IsCancellationRequested)
                {
                    throw new Exception(MessageServices.GetMaessage(MidiErrorCode.E0036));
                }

                if (result.Code != EncodingResultCode.OK)
                {
                    // A non-OK result raises an exception carrying only the source file name,
                    // which the catch below puts into the E0006 text.
                    throw new Exception(PatchContentPair.PatchContent.SourceFileInfo.Name);
                }
                return result;
            }
            catch (Exception ex)
            {
                // Every exception from the try block, including the cancellation and result-code
                // ones, ends up here. Only its message is carried into the new E0006 exception
                // labelled "Tail Wave".
                throw new Exception(MessageServices.GetMaessage(MidiErrorCode.E0006, "Tail Wave", ex.Message));
            }
        }
    }

}
