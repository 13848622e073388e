/*
 * Encodes the audio at the configured path with the IxbeZo encoder, decodes the encoded bytes back
 * to PCM and appends the samples to the inherited PcmDatas buffer. The encoder writes through an
 * OutputMemoryStream instead of to disk, so its output stays in memory and is read back from the
 * encoding result's EncodeInfo. Demo returns the encoding result and leaves the decoded samples in
 * PcmDatas for a later WriterFile call.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Decode;
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.QSpeech.Core.Demo.NY3
{
    internal class IxbeZoDemoDecoder : AbstractDemoDecoder
    {
        internal override IEncodingResult Demo(NY3DemoDecodeConfigure configure)
        {
            // Runs the base setup before any samples are appended to PcmDatas below.
            Initialization();
            // Passed to the encoder as its output provider, so each stream it opens is a new
            // in-memory stream rather than a file.
            var outputStream = new IxbeZoDemoDecoder.OutputMemoryStream();
            var adjustLevel = new List<int>();
            // Fills adjustLevel with the eight levels 0 through 7, which go into QioConfigure
            // together with the EnableQio flag.
            for (var i = 0; i < 8; i++)
                adjustLevel.Add(i);
            // When no source is found (null), the else branch below gives the encoder the file
            // path instead; the two configurations differ only in that argument.
            var datasrc = EncodeFactory.AudioSourceSearch(configure.FilePath);

            EncodingResult encodingResult;

            if (datasrc != null)
            {
                // The noise filter and splitting are off here, and a header is added to the
                // output.
                var encodingConfigure = new IxbeZoEncodingConfigure(source: datasrc,
                                                                     factor: configure.Factor,
                                                                     noiseFilterEq: false,
                                                                     split: false,
                                                                     noiseFilterEqValue: Quaneno.Core.NoiseFilterEqOptimizerType.MediumCpuConsumption,
                                                                     hasHeader: true,
                                                                     outputStreamProvider: outputStream,
                                                                     softwareQIOConfigure: new QioConfigure(configure.EnableQio, adjustLevel));

                // Cast to EncodingResult because EncodeInfo and Info are read below; a different
                // result type would throw InvalidCastException here.
                encodingResult = (EncodingResult)VoiceEncodeManager.Encode(encodingConfigure);
            }
            else
            {
                var encodingConfigure = new IxbeZoEncodingConfigure(filePath: configure.FilePath,
                                                                     factor: configure.Factor,
                                                                     noiseFilterEq: false,
                                                                     split: false,
                                                                     noiseFilterEqValue: Quaneno.Core.NoiseFilterEqOptimizerType.MediumCpuConsumption,
                                                                     hasHeader: true,
                                                                     outputStreamProvider: outputStream,
                                                                     softwareQIOConfigure: new QioConfigure(configure.EnableQio, adjustLevel));

                encodingResult = (EncodingResult)VoiceEncodeManager.Encode(encodingConfigure);
            }

            // Decodes the bytes stored under the Info key of EncodeInfo, at the configured play
            // speed.
            var decodingConfigure = new IxbeZoRawDataDecodingConfigure(encodingResult.EncodeInfo[encodingResult.Info].GetData(), false, configure.PlaySpeed, 1);
            var decodingResult = VoiceDecodeManager.Decode(decodingConfigure);

            PcmDatas.AddRange(decodingResult.SampleDatas);

            // Returns the encoding result, not the PCM samples, which stay in PcmDatas.
            return encodingResult;
        }

        /// <summary>
        /// Records every stream the encoder opens, with its file name, in FileList in opening
        /// order; MemoryStream always refers to the most recently opened one.
        /// </summary>
        internal class OutputMemoryStream : IOutputStreamProvider
        {
            internal MemoryStream MemoryStream { get; private set; }

            internal List<Tuple<string, MemoryStream>> FileList { get; } = new List<Tuple<string, MemoryStream>>();

            public Stream Open(string fileName)
            {
                var memoryStream = new MemoryStream();
                this.FileList.Add(Tuple.Create<string, MemoryStream>(fileName, memoryStream));
                // Overwritten on each Open, so earlier streams are reachable only through
                // FileList.
                this.MemoryStream = memoryStream;
                return memoryStream;
            }
        }
    }
}
