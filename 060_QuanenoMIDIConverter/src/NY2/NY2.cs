namespace Quaneno.MIDIConverter.NY2
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;

    using Quaneno.Audio.Core;
    using Quaneno.Core;

    /// <summary>
    /// ユーティリティクラス<br/>
    /// Utility class<br/>
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// オクターブNoの Indexを取得する<br/>
        /// Get Octave Index 
        /// </summary>
        /// <param name="patchMode"></param>
        /// <param name="pitch"></param>
        /// <returns></returns>
        public static int GetOctaveIndex(PatchSettingType patchMode, int pitch)
        {
            // MIDI numbering puts pitch 60 in octave 4 (60 / 12 - 1). Integer division truncates,
            // so pitches 0 to 11 give octave -1.
            var octave = (pitch / 12) - 1;
            int[] octaves;

            // Each table lists octaves from highest to lowest, so index 0 is the top octave a
            // patch can play. Any other patch value throws.
            switch(patchMode)
            {
                case PatchSettingType.Alto:
                    octaves = new[] { 7, 6, 5, 4, 3, 2 };
                    break;

                case PatchSettingType.Lower:
                    octaves = new[] { 6, 5, 4, 3, 2 };
                    break;

                case PatchSettingType.Higher:
                    octaves = new[] { 8, 7, 6, 5, 4, 3 };
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            // With Lower, pitch 60 gives octave 4, which is index 2. With Alto, the same pitch
            // gives index 3.
            var findIndex = Array.IndexOf(octaves, octave);

            // An octave outside the table is clamped to an edge instead of failing. The tables
            // hold consecutive octaves, so a miss is either above the first entry or below the
            // last.
            if(findIndex == -1)
            {
                // Above the range maps to index 0 and below maps to the last index. For example,
                // Lower with pitch 108 gives octave 8, which becomes 0. Lower with pitch 12 gives
                // octave 0, which becomes 4.
                findIndex = octave > octaves.Last() ? 0 : octaves.Length - 1;
            }

            return findIndex;
        }

        /// <summary>
        /// 音程の Indexを取得する<br/>
        /// Get pitch index 
        /// </summary>
        /// <param name="pitch"></param>
        /// <returns></returns>
        public static int GetNoteNumberIndex(int pitch)
        {
            // 15 is returned as it is before the modulo. Otherwise 15 % 12 would map it to 3. 15
            // is also the default NoteNumber of a converter event.
            if(pitch == 15)
            {
                return 15;
            }

            // Remainders 6 and 7 are skipped in the output, so the results run 0 to 5, then 8 to
            // 13. For example, pitch 61 gives 1 and pitch 67 gives 9. A negative pitch gives a
            // negative remainder, which indexes outside the table and throws.
            return new[] { 0, 1, 2, 3, 4, 5, 8, 9, 10, 11, 12, 13 }[pitch % 12];
        }
    }

    /// <summary>
    /// メロディーのエンコード結果クラス<br/>
    /// Melody encode result class<br/>
    /// </summary>
    public class MelodyEncodeResult : IDisposable
    {
        /// <summary>
        /// コンストラクタ<br/>
        /// Constructor<br/>
        /// </summary>
        /// <param name="code">結果コード</param>
        /// <param name="filePath">ファイルパスパス</param>
        /// <param name="messages">メッセージリスト</param>
        /// <param name="outputSignalMessage">イベント用メッセージリスト</param>
        /// <param name="innerException">例外クラス</param>
        internal MelodyEncodeResult(MessageCode code,
            string filePath,
            List<NY2ConverterMessage> messages,
            Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage = null,
            Exception innerException = null)
        {
            // This constructor carries any result code, and it leaves both byte lists null, so
            // both sizes report 0.
            this.Code = code;
            this.FilePath = filePath;
            this.Exception = innerException;
            this.Messages = messages;
            this.OutputSignalMessage = outputSignalMessage;
        }

        /// <summary>
        /// コンストラクタ<br/>
        /// Constructor<br/>
        /// </summary>
        /// <param name="evData">イベントデータリスト</param>
        /// <param name="otpData">OTPデータリスト</param>
        /// <param name="filePath">ファイルパスパス</param>
        /// <param name="messages">メッセージリスト</param>
        /// <param name="outputSignalMessage">イベント用メッセージリスト</param>
        /// <param name="innerException">例外クラス</param>
        internal MelodyEncodeResult(List<byte> evData, List<byte> otpData, 
            string filePath, 
            List<NY2ConverterMessage> messages,
            Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage = null,
            Exception innerException = null)
            : this(MessageCode.OK, filePath, messages, outputSignalMessage, innerException)
        {
            // This path always reports MessageCode.OK, through the chained constructor, even when
            // an exception is passed in.
            this.EvData = evData;
            this.OtpData = otpData;
        }

        /// <summary>
        /// イベントのリスト<br/>
        /// Event list<br/>
        /// </summary>
        public List<byte> EvData { get; internal set; }

        /// <summary>
        /// OTPのリスト<br/>
        /// OTP list<br/>
        /// </summary>
        public List<byte> OtpData { get; internal set; }

        /// <summary>
        /// 結果コード<br/>
        /// Result code<br/>
        /// </summary>
        public MessageCode Code { get; internal set; }

        /// <summary>
        /// イベント Wordサイズ<br/>
        /// Word size of event<br/>
        /// </summary>
        public int EvSizeInWord { get { return EvSizeInByte / 2; } }

        /// <summary>
        /// OTP Wordサイズ<br/>
        /// Word size of OTP<br/>
        /// </summary>
        public int OtpSizeInWord { get { return this.OtpSizeInByte / 2; } }

        /// <summary>
        /// 例外クラス<br/>
        /// Exception class<br/>
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// イベント Byteサイズ<br/>
        /// Byte size of event<br/>
        /// </summary>
        public int EvSizeInByte { get { return EvData?.Count ?? 0; } }

        /// <summary>
        /// OTP Byteサイズ<br/>
        /// Byte size of OTP<br/>
        /// </summary>
        public int OtpSizeInByte { get { return OtpData?.Count ?? 0; } }

        /// <summary>
        /// ファイルパスパス<br/>
        /// File path<br/>
        /// </summary>
        public string FilePath { get; }

        /// <summary>
        /// メッセージリスト<br/>
        /// Message list<br/>
        /// </summary>
        public List<NY2ConverterMessage> Messages { get; private set; }

        /// <summary>
        /// メッセージ内容<br/>
        /// Message description<br/>
        /// </summary>
        public string Message { get { return this.Code.GetMaessage(Path.GetFileName(this.FilePath)); } }

        /// <summary>
        /// イベント用メッセージリスト<br/>
        /// Event message list<br/>
        /// </summary>
        public Dictionary<byte, List<NY2ConverterMessage>> OutputSignalMessage { get; private set; }


        #region IDisposable Support

        /// <summary>
        /// 破棄処理<br/>
        /// Destroy process<br/>
        /// </summary>
        public void Dispose()
        {
            // Dispose only drops references. The size properties then report 0 through their null
            // checks, and Messages becomes null.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 継承用破棄処理<br/>
        /// Destroy process for inheritance<br/>
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Nothing is released on the finalizer path. Only managed references are held here,
            // and they need no explicit cleanup.
            if(!disposing)
            {
                return;
            }

            // After this, the Ev and Otp word sizes are 0. Word sizes are byte counts divided by 2
            // and truncated, so 7 bytes give 3 words.
            this.EvData = null;

            this.OtpData = null;

            this.Exception = null;

            this.Messages = null;

            this.OutputSignalMessage = null;
        }
        #endregion
    }

    /// <summary>
    /// メロディーエンコードの設定クラス<br/>
    /// Melody encode configure<br/>
    /// </summary>
    public class MelodyEncodingConfigure
    {
        /// <summary>
        /// キャンセルトークン取得<br/>
        /// Get cancel token<br/>
        /// </summary>
        internal CancellationTokenSource CancellationTokenSource { get; } = new CancellationTokenSource();

        /// <summary>
        /// コンストラクタ<br/>
        /// Constructor<br/>
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <param name="encoderType">エンコーダタイプ</param>
        /// <param name="encodeCh0NodePatch">エンコード0チャンネル用ノードパッチ設定</param>
        /// <param name="encodeCh1NodePatch">エンコード1チャンネル用ノードパッチ設定</param>
        /// <param name="isOutputT2XFile">T2XFile出力有無</param>
        /// <param name="isOutputWarningMessage">途中危険警告発生時の出力有無</param>
        /// <param name="channelCount">使用するチャンネル</param>
        public MelodyEncodingConfigure(string filePath,
            NY2Body encoderType = NY2Body.NY2AB,
            PatchSettingType encodeCh0NodePatch = PatchSettingType.Lower,
            PatchSettingType encodeCh1NodePatch = PatchSettingType.Lower,
            bool isOutputT2XFile = false, 
            bool isOutputWarningMessage = false,
            int channelCount = 2)
        {
            // Every constructor funnels through here, so these defaults apply to all of them. The
            // defaults are the NY2AB encoder, Lower patches on both channels and 2 channels.
            this.FilePath = filePath;
            this.EncoderType = encoderType;
            this.EncodeCh0NodePatch = encodeCh0NodePatch;
            this.EncodeCh1NodePatch = encodeCh1NodePatch;
            this.IsOutputT2xFile = isOutputT2XFile;
            this.IsOutputWarningMessage = isOutputWarningMessage;
            this.ChannelCount = channelCount;
        }

        /// <summary>
        /// コンストラクタ<br/>
        /// Constructor<br/>
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <param name="encoderType">エンコーダタイプ</param>
        /// <param name="encodeCh0NodePatch">エンコード0チャンネル用ノードパッチ設定</param>
        /// <param name="encodeCh1NodePatch">エンコード1チャンネル用ノードパッチ設定</param>
        /// <param name="outFilePath">出力するファイルパス</param>
        /// <param name="isOutputT2XFile">T2XFile出力有無</param>
        /// <param name="isOutputWarningMessage">途中危険警告発生時の出力有無</param>
        /// <param name="channelCount">使用するチャンネル</param>
        public MelodyEncodingConfigure(string filePath, 
            string outFilePath,
            NY2Body encoderType = NY2Body.NY2AB,
            PatchSettingType encodeCh0NodePatch = PatchSettingType.Lower,
            PatchSettingType encodeCh1NodePatch = PatchSettingType.Lower,
            bool isOutputT2XFile = false,
            bool isOutputWarningMessage = false,
            int channelCount = 2
            ) : this(filePath, encoderType, encodeCh0NodePatch, encodeCh1NodePatch, isOutputT2XFile, isOutputWarningMessage, channelCount)
        {
            // The chained constructor has already set ChannelCount to the same value.
            this.OutFilePath = outFilePath;
            this.ChannelCount = channelCount;
        }

        /// <summary>
        /// コンストラクタ<br/>
        /// Constructor<br/>
        /// </summary>
        /// <param name="stream">アプリケーションで使用する MemoryStream</param>
        /// <param name="encoderType">エンコーダタイプ</param>
        /// <param name="encodeCh0NodePatch">エンコード0チャンネル用ノードパッチ設定</param>
        /// <param name="encodeCh1NodePatch">エンコード1チャンネル用ノードパッチ設定</param>
        /// <param name="isOutputT2XFile">T2XFile出力有無</param>
        /// <param name="isOutputWarningMessage">途中危険警告発生時の出力有無</param>
        /// <param name="channelCount">使用するチャンネル</param>
        public MelodyEncodingConfigure(EncodeFileMemoryStream stream,
            NY2Body encoderType = NY2Body.NY2AB,
            PatchSettingType encodeCh0NodePatch = PatchSettingType.Lower,
            PatchSettingType encodeCh1NodePatch = PatchSettingType.Lower,
            bool isOutputT2XFile = false,
            bool isOutputWarningMessage = false,
            int channelCount = 2)
            : this(stream.FilePath, encoderType, encodeCh0NodePatch, encodeCh1NodePatch, isOutputT2XFile, isOutputWarningMessage, channelCount)
        {
            // stream.FilePath is read in the constructor chain before this body runs, so a null
            // stream throws NullReferenceException there.
            this.Stream = stream;
        }

        /// <summary>
        /// ファイルパス<br/>
        /// File path<br/>
        /// </summary>
        public string FilePath { get; }

        /// <summary>
        /// エンコード元のStreamクラス<br/>
        /// Stream class of encoding source<br/>
        /// </summary>
        public EncodeFileMemoryStream Stream { get; set; }

        /// <summary>
        /// エンコード0チャンネル用ノードパッチ設定<br/>
        /// Node patch setting for encoding 0 channel<br/>
        /// </summary>
        public PatchSettingType EncodeCh0NodePatch { get;}

        /// <summary>
        /// エンコード1チャンネル用ノードパッチ設定<br/>
        /// Node patch setting for encoding 1 channel<br/>
        /// </summary>
        public PatchSettingType EncodeCh1NodePatch { get;}

        /// <summary>
        /// エンコーダタイプ<br/>
        /// Encoder type<br/>
        /// </summary>
        public NY2Body EncoderType { get; }

        /// <summary>
        /// 警告メッセージ出力有無<br/>
        /// Warning message output present / not present<br/>
        /// </summary>
        public bool IsOutputWarningMessage { get; }

        /// <summary>
        /// トーンファイル出力の有無<br/>
        /// Presence or absence of tone file output<br/>
        /// </summary>
        public bool IsOutputT2xFile { get; }

        /// <summary>
        /// 出力するファイルパス<br/>
        /// File path to output<br/>
        /// </summary>
        public string OutFilePath { get; }

        /// <summary>
        /// 使用してよいチャンネル数<br/>
        /// Number of available channels<br/>
        /// </summary>
        public int ChannelCount { get; }

        /// <summary>
        /// キャンセルトークン<br/>
        /// Cancellation token<br/>
        /// </summary>
        public CancellationToken Token { get { return CancellationTokenSource.Token; } }

        /// <summary>
        /// 実行されているエンコーダをキャンセルする<br/>
        /// Cancels the encoder being run<br/>
        /// </summary>
        public void Cancel()
        {
            // Cancellation is signalled through the token source owned by this instance. Only
            // encoders that observe this configure's Token see it, and once cancelled it stays
            // cancelled.
            this.CancellationTokenSource.Cancel();
        }
    }

    /// <summary>
    /// aac⇔m4 ファイルコンバート設定用<br/>
    /// For aac-m4 file conversion settings<br/>
    /// </summary>
    public class ToneMelodyFileConfig
    {
        /// <summary>
        /// ファイルパス<br/>
        /// File path<br/>
        /// </summary>
        public string FilePath { get; }

        /// <summary>
        /// エンコーダタイプ<br/>
        /// Encoder type<br/>
        /// </summary>
        public NY2Body EncoderType { get; }

        /// <summary>
        /// エンコード0チャンネル用ノードパッチ設定<br/>
        /// Node patch setting for encoding 0 channel<br/>
        /// </summary>
        public PatchSettingType EncodeCh0NodePatch { get; }

        /// <summary>
        /// エンコード1チャンネル用ノードパッチ設定<br/>
        /// Node patch setting for encoding 1 channel<br/>
        /// </summary>
        public PatchSettingType EncodeCh1NodePatch { get; }

        /// <summary>
        /// コンストラクタ<br/>
        /// Constructor<br/>
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <param name="encoderType">エンコーダタイプ</param>
        /// <param name="encodeCh0NodePatch">エンコード0チャンネル用ノードパッチ設定</param>
        /// <param name="encodeCh1NodePatch">エンコード1チャンネル用ノードパッチ設定</param>
        public ToneMelodyFileConfig(string filePath, NY2Body encoderType,
            PatchSettingType encodeCh0NodePatch = PatchSettingType.Lower,
            PatchSettingType encodeCh1NodePatch = PatchSettingType.Lower)
        {
            // Unlike MelodyEncodingConfigure, there is no default encoder type here; the caller
            // must choose one.
            this.FilePath = filePath;
            this.EncoderType = encoderType;
            this.EncodeCh0NodePatch = encodeCh0NodePatch;
            this.EncodeCh1NodePatch = encodeCh1NodePatch;
        }
    }

    /// <summary>
    /// aac⇔m4 ファイルサポート判定結果<br/>
    /// aac-m4 file support judgment result<br/>
    /// </summary>
    public class ToneMelodyFileSupportResult : IDisposable
    {
        /// <summary>
        /// トーンファイルの情報<br/>
        /// Tone file information<br/>
        /// </summary>
        public T2xFileInfo FileInfo { get; }

        /// <summary>
        /// 結果コード<br/>
        /// Result code<br/>
        /// </summary>
        public MessageCode Code { get; internal set; }

        /// <summary>
        /// 例外クラス<br/>
        /// Exception class<br/>
        /// </summary>
        public Exception Exception { get; }

        /// <summary>
        /// ファイルパス<br/>
        /// File path<br/>
        /// </summary>
        public string FilePath { get; }

        /// <summary>
        /// メッセージリスト<br/>
        /// Message list<br/>
        /// </summary>
        public List<NY2ConverterMessage> Messages { get; }

        /// <summary>
        /// メッセージ内容<br/>
        /// Message description<br/>
        /// </summary>
        public string Message { get { return this.Code.GetMaessage(Path.GetFileName(this.FilePath)); } }

        /// <summary>
        /// コンストラクタ<br/>
        /// Constructor<br/>
        /// </summary>
        /// <param name="code">結果コード</param>
        /// <param name="filePath">ファイルパスパス</param>
        /// <param name="messages">メッセージリスト</param>
        /// <param name="innerException">例外クラス</param>

        internal ToneMelodyFileSupportResult(MessageCode code,
            string filePath,
            List<NY2ConverterMessage> messages,
            Exception innerException = null)
        {
            // FileInfo stays null on this path, so callers should check Code before reading it.
            this.Code = code;
            this.FilePath = filePath;
            this.Exception = innerException;
            this.Messages = messages;
        }

        /// <summary>
        /// コンストラクタ<br/>
        /// Constructor<br/>
        /// </summary>
        /// <param name="fileInfo">トーンファイル情報</param>
        /// <param name="filePath">ファイルパスパス</param>
        /// <param name="messages">メッセージリスト</param>
        /// <param name="innerException">例外クラス</param>
        internal ToneMelodyFileSupportResult(T2xFileInfo fileInfo, string filePath,
            List<NY2ConverterMessage> messages,
            Exception innerException = null)
            : this(MessageCode.OK, filePath, messages, innerException)
        {
            // This path always reports MessageCode.OK.
            this.FileInfo = fileInfo;
        }

        #region IDisposable Support

        /// <summary>
        /// 破棄処理<br/>
        /// Destroy process<br/>
        /// </summary>
        public void Dispose()
        {
            // There is nothing to release; the pattern is kept so subclasses can override
            // Dispose(bool).
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 継承用破棄処理<br/>
        /// Destroy process for inheritance<br/>
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {

        }
        #endregion
    }

    /// <summary>
    /// メロディーエンコーダ生成クラス<br/>
    /// Melody encoder generation class<br/>
    /// </summary>
    internal static class EncoderFactory
    {
        /// <summary>
        /// MelodyEncoderCollectionクラスを取得
        /// </summary>
        static MelodyEncoderCollection MELODY_ENCODER_COLLECTION => new MelodyEncoderCollection();

        /// <summary>
        /// エンコーダの取得<br/>
        /// Getting encoder<br/>
        /// </summary>
        /// <param name="encoderType">エンコーダタイプ<br/>Encoder Type</param>
        /// <returns>IMidiConverter</returns>
        internal static IMidiConverter GetEncoder(this NY2Body encoderType)
        {
            // MELODY_ENCODER_COLLECTION builds a new collection on each access. This check and the
            // lookup below therefore use two separate instances. An unknown type returns null
            // rather than throwing.
            if(!MELODY_ENCODER_COLLECTION.ContainsKey(encoderType))
            {
                return null;
            }

            // Factory を返却
            return MELODY_ENCODER_COLLECTION[encoderType];
        }
    }

    /// <summary>
    /// メッセージファクトリークラス
    /// </summary>
    internal static class MessageFactory
    {
        /// <summary>
        /// 警告メッセージ
        /// </summary>
        static WarningMessageCollection WarningMessages => new WarningMessageCollection();
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        static ErrorMessageCollection ErrorMessages => new ErrorMessageCollection();

        /// <summary>
        /// 警告内容を取得<br/>
        /// Acquire warning content<br/>
        /// </summary>
        /// <param name="code"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static string GetMaessage(this WarningCode code, params object[] parameter)
        {
            // WarningMessages is also rebuilt on each access. An unknown code yields an empty
            // string rather than an exception.
            if(!WarningMessages.ContainsKey(code))
            {
                return string.Empty;
            }

            // string.Format throws FormatException if the template references more placeholders
            // than the parameters supplied.
            return string.Format(WarningMessages[code], parameter);
        }

        /// <summary>
        /// エラー内容を取得<br/>
        /// Acquire error content<br/>
        /// </summary>
        /// <param name="code"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static string GetMaessage(this MessageCode code, params object[] parameter)
        {
            // An unknown result code yields an empty string, so Message can be empty even for a
            // valid Code.
            if(!ErrorMessages.ContainsKey(code))
            {
                return string.Empty;
            }

            // Result messages are given the file name as parameter 0, taken from Path.GetFileName
            // of FilePath.
            return string.Format(ErrorMessages[code], parameter);
        }
    }
}
