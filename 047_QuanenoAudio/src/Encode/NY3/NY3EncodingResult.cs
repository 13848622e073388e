/*
 * Holds the outcome of one encoding run: a status code, the audio source or file path it concerns,
 * an optional exception, output byte lists set by the encoder, and extra message values. Message
 * builds user text from the code, the file name and the tuple parameters, and Dispose drops the
 * held references.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Factory;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.Audio.Encode.NY3
{
    public class NY3EncodingResult : IEncodingResult, IDisposable
    {
        /// <summary>
        /// Raw extra values passed to the constructors; only their Tuple&lt;string,string&gt;
        /// entries reach Parameter.
        /// </summary>
        private object[] _internalParameter;

        public Dictionary<ToolId, ProductVersion> MinVersion { get; } = new Dictionary<ToolId, ProductVersion>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code">完了ステータス番号</param>
        /// <param name="info">エンコードに使用したオブジェクト</param>
        /// <param name="innerException">例外オブジェクト</param>
        /// <param name="parameter">メッセージのフォーマットに合わせる為の付加情報</param>
        public NY3EncodingResult(EncodingResultCode code, IRawAudioSource info, Exception innerException = null, params object[] parameter)
        {
            Code = code;
            Info = info;
            Exception = innerException;
            _internalParameter = parameter;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code">完了ステータス番号</param>
        /// <param name="filePath">エンコードが正常に行われなかったファイルのパス</param>
        /// <param name="innerException">例外オブジェクト</param>
        /// <param name="parameter">メッセージのフォーマットに合わせる為の付加情報</param>
        public NY3EncodingResult(EncodingResultCode code, string filePath, Exception innerException = null, params object[] parameter)
        {
            Code = code;
            FilePath = filePath;
            Exception = innerException;
            _internalParameter = parameter;
        }

        public string FilePath { get; }
        public EncodingResultCode Code { get; }
        public List<byte> EvData { get; internal set; }
        public List<byte> OtpData { get; internal set; }
        public IRawAudioSource Info { get; private set; }
        public int AlignmentAddressCount { get; internal set; }
        public Exception Exception { get; private set; }
        /// <summary>
        /// Filters by type and tolerates a null array, which is the state Dispose leaves behind.
        /// </summary>
        public Tuple<string, string>[] Parameter => (_internalParameter ?? new object[0]).OfType<Tuple<string, string>>().ToArray();
        /// <summary>
        /// Uses the source's path when Info is set and FilePath otherwise, passes only the file
        /// name, and recomputes the text on every read.
        /// </summary>
        public string Message => MessageFactory.GetMaessage(Code, Path.GetFileName(Info != null ? Info.FilePath : FilePath), Parameter);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // When called with false, the method returns without clearing anything; MinVersion is
            // not cleared on either path.
            if (!disposing) { return; }

            EvData = null;
            OtpData = null;
            Info = null;
            Exception = null;
            _internalParameter = null;
        }
    }
}
