/*
 * Carries the outcome of one SPI encode: code, source file name, exception, message arguments and
 * the encoded bytes in Data, with SizeInByte counted from Data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.Audio.Encode
{
    public class SPIEncodingResult : IEncodingResult, IDisposable
    {
        /// <summary>
        /// Holds the enum cast of -1 until internal code assigns a factor.
        /// </summary>
        public VoiceEncodingFactor Factor { get; internal set; } = (VoiceEncodingFactor)(-1);
        public Dictionary<ToolId, ProductVersion> MinVersion { get; } = new Dictionary<ToolId, ProductVersion>();

        internal SPIEncodingResult(EncodingResultCode code,
                                   string srcfilename,
                                   Exception innerException = null,
                                   params object[] parameter)
        {
            // Starts as an empty list, so SizeInByte is 0 until bytes are added; if Data is later
            // set to null, it also reads 0.
            Data = new List<byte>();
            Code = code;
            FilePath = srcfilename;
            Exception = innerException;
            _internalParameter = parameter;
        }

        public string FilePath { get; }
        public EncodingResultCode Code { get; }

        public List<byte> Data { get; internal set; }
        public int SizeInByte { get { return this.Data?.Count ?? 0; } }
        /// <summary>
        /// Unlike EncodingResult there is no source object, so the name always comes from FilePath.
        /// </summary>
        public string Message { get { return MessageFactory.GetMaessage(Code, Path.GetFileName(FilePath), Parameter); } }

        public Exception Exception { get; private set; }

        private object[] _internalParameter;
        public Tuple<string, string>[] Parameter { get { return (_internalParameter ?? new object[0]).OfType<Tuple<string, string>>().ToArray(); } }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Data is kept, so SizeInByte still reports the byte count after Dispose.
            if (!disposing) { return; }

            Exception = null;
            _internalParameter = null;
        }
    }
}
