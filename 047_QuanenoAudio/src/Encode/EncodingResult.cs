/*
 * Carries the outcome of one encode: a result code, the source or file it concerns, any exception,
 * and extra message arguments. Message is built on each read from Code, a file name and the
 * Tuple<string, string> entries among the stored arguments. Dispose drops the held references,
 * after which Message falls back to FilePath and Parameter is empty.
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
    public class EncodingResult : IEncodingResult, IDisposable
    {

        /// <summary>
        /// Starts empty and has no setter, so callers fill it through the returned dictionary.
        /// </summary>
        public Dictionary<ToolId, ProductVersion> MinVersion { get; } = new Dictionary<ToolId, ProductVersion>();

        /// <summary>
        /// Used for sources already in memory; FilePath stays null here, so Message takes its name
        /// from Info.
        /// </summary>
        internal EncodingResult(EncodingResultCode code,
                                Audio.Core.IRawAudioSource info,
                                Dictionary<Audio.Core.IRawAudioSource, Quaneno.Audio.Core.IEncodedSource> encodeInfo = null,
                                Exception innerException = null,
                                params object[] parameter)
        {
            Code = code;
            Info = info;
            Exception = innerException;
            EncodeInfo = encodeInfo;
            _internalParameter = parameter;
        }

        internal EncodingResult(EncodingResultCode code,
                                string filePath,
                                Exception innerException = null,
                                params object[] parameter)
        {
            SizeInByte = 0;
            Code = code;
            FilePath = filePath;
            Exception = innerException;
            _internalParameter = parameter;
        }

        public string FilePath { get; }
        public EncodingResultCode Code { get; }
        /// <summary>
        /// Integer division, so an odd byte count drops its last byte: 7 bytes gives 3 words.
        /// </summary>
        public int SizeInWord { get { return this.SizeInByte / 2; } }
        public int SizeInByte { get; internal set; }
        public string Message { get { return MessageFactory.GetMaessage(Code, Path.GetFileName(Info != null ? Info.FilePath : FilePath), Parameter); } }
        public Exception Exception { get; private set; }


        public Dictionary<Audio.Core.IRawAudioSource, Quaneno.Audio.Core.IEncodedSource> EncodeInfo { get; private set; }

        private object[] _internalParameter;
        /// <summary>
        /// Keeps only Tuple&lt;string, string&gt; entries, in their order; for example, arguments
        /// (5, Tuple("a","b")) give one pair, and a null array gives an empty result.
        /// </summary>
        public Tuple<string, string>[] Parameter { get { return (_internalParameter ?? new object[0]).OfType<Tuple<string, string>>().ToArray(); } }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing) { return; }

            EncodeInfo = null;
            Info = null;
            Exception = null;
            _internalParameter = null;
        }

        public Quaneno.Audio.Core.IRawAudioSource Info { get; private set; }
    }
}
