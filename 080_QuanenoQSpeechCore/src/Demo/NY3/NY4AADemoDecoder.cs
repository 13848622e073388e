/*
 * Encodes the configured audio with the NY4 encoder at the configured factor, frame size Second2
 * and QIO enabled, writing into an in-memory OutputMemoryStream. It then decodes the bytes stored
 * in the result's EncodeInfo with the NY4 raw decoder and appends the PCM to PcmDatas. The
 * encoding result is returned, and the base class WriterFile writes the samples.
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
    /// <summary>
    /// NY4AA 模擬 Decoder
    /// </summary>
    internal class NY4AADemoDecoder : AbstractDemoDecoder
    {
        internal override IEncodingResult Demo(NY3DemoDecodeConfigure configure)
        {
            Initialization();

            OutputMemoryStream ms = new OutputMemoryStream();
            var datasrc = EncodeFactory.AudioSourceSearch(configure.FilePath);
            // Cast to EncodingResult because EncodeInfo and Info are read below; the file path is
            // used only when no audio source is found.
            EncodingResult encodingResult = (EncodingResult)VoiceEncodeManager.Encode
                                                            (datasrc != null
                                                            ?new NY4EncodingConfigure(datasrc, configure.Factor, Quaneno.Core.NY4VoiceFrameSize.Second2, true, false, true, Quaneno.Core.NoiseFilterEqOptimizerType.MediumCpuConsumption, new QioConfigure(true), ms)
                                                            :new NY4EncodingConfigure(configure.FilePath, configure.Factor, Quaneno.Core.NY4VoiceFrameSize.Second2, true, false, true, Quaneno.Core.NoiseFilterEqOptimizerType.MediumCpuConsumption, new QioConfigure(true), ms));
            // Decodes the bytes kept under the Info key of EncodeInfo at the configured play
            // speed.
            IDecodingResult decodingResult = VoiceDecodeManager.Decode(new NY4RawDataDecodingConfigure(encodingResult.EncodeInfo[encodingResult.Info].GetData(), configure.PlaySpeed));

            PcmDatas.AddRange(decodingResult.SampleDatas);

            return encodingResult;
        }

        /// <summary>
        /// Keeps every stream the encoder opens, with its name, in FileList in opening order;
        /// MemoryStream always holds the most recently opened one.
        /// </summary>
        internal class OutputMemoryStream : IOutputStreamProvider
        {
            internal MemoryStream MemoryStream { get; private set; }

            internal List<Tuple<string, MemoryStream>> FileList { get; } = new List<Tuple<string, MemoryStream>>();

            public Stream Open(string fileName)
            {
                var memoryStream = new MemoryStream();

                FileList.Add(Tuple.Create(fileName, memoryStream));

                // Replaced on every Open, so only FileList still reaches the earlier streams.
                MemoryStream = memoryStream;

                return memoryStream;
            }
        }
    }
}
