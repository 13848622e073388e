/*
 * Holds the Tnx GUI settings and maps them to and from one RIFF chunk. The settings are a body
 * name, device options and one record per touch key. The reading constructor takes the file's
 * minor format version, and when an older file lacks a later field it fills that field with a
 * fixed default. Serialize always writes the newest layout in the same field order. The two nested
 * converters translate PwmCurrent and MicronPort values to stored integer codes and back, with a
 * default for unknown input.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.QFile
{
    public class TnxGuiInfo : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a tnx file format.");

        public string BodyName { get; set; } = string.Empty;

        public TnxGuiInfo()
        { }

        internal TnxGuiInfo(
                        BinaryReader reader,
                        RiffChunk chunk,
                        int tnxFileMinorVersion)
        {
            try
            {
                var lastStremPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = chunk.StreamPosition;

                // The body name is stored as an Int32 character count followed by that many
                // characters. Whatever writer.WriteString emits must therefore have this shape for
                // the name to read back.
                var bodyLength = reader.ReadInt32();
                this.BodyName = new string(reader.ReadChars(bodyLength));
                this.TouchKeyNumber = reader.ReadInt32();
                this.IsVoiceSetting = Convert.ToBoolean(reader.ReadInt32());
                this.PWMCurrent = PwmCurrentConverter.Convert(reader.ReadInt32());
                this.TestSong = reader.ReadInt32();
                // Minor versions below 2 store no speaker value, so 8 is assumed.
                this.SpeakerOhm = ( tnxFileMinorVersion >= 2 ) ? reader.ReadInt32() : 8;

                var keyList = new List<TnxKeyInfo>();
                for (var i = 0; i < this.TouchKeyNumber; i++)
                {
                    var InputPort = MicronPortConverter.Convert(reader.ReadInt32());
                    var InputFeet = reader.ReadInt32();
                    var OutputPort = MicronPortConverter.Convert(reader.ReadInt32());
                    var OutputFeet = reader.ReadInt32();
                    var threshould = reader.ReadInt32();
                    var background = reader.ReadInt32();
                    // Optional per-key fields depend on the minor version. DiffCount defaults to
                    // 500 below minor 3, and the five touch-count and background limits default to
                    // 0 below minor 4. A key record is therefore 24 bytes at minor 2, 28 at minor
                    // 3 and 48 at minor 4.
                    var diffcount = (tnxFileMinorVersion >= 3) ? reader.ReadInt32() : 500;
                    
                    //2022/11/17：VVV1.21以降のTnx対応
                    var touchCount = ( tnxFileMinorVersion >= 4 ) ? reader.ReadInt32() : 0;
                    var backgroundMax = ( tnxFileMinorVersion >= 4 ) ? reader.ReadInt32() : 0;
                    var backgroundMin = ( tnxFileMinorVersion >= 4 ) ? reader.ReadInt32() : 0;
                    var touchCountMax = ( tnxFileMinorVersion >= 4 ) ? reader.ReadInt32() : 0;
                    var touchCountMin = ( tnxFileMinorVersion >= 4 ) ? reader.ReadInt32() : 0;

                    var key = new TnxKeyInfo
                    {
                        InputPin = new Nx1Pin(InputPort, InputFeet),
                        OutputPin = new Nx1Pin(OutputPort, OutputFeet),
                        Threshold = threshould,
                        Background = background,
                        BackgroundMax = backgroundMax, 
                        BackgroundMin = backgroundMin,
                        DiffCount = diffcount,
                        TouchCount = touchCount,
                        TouchCountMax = touchCountMax,
                        TouchCountMin = touchCountMin,
                    };

                    keyList.Add(key);
                }
                this.KeyInfoList = keyList;

                chunk.EndChunk = true;
                reader.BaseStream.Position = lastStremPosition;
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        /// <summary>
        /// タッチキー数を取得または設定します。
        /// </summary>
        /// <value>タッチキー数</value>
        public int TouchKeyNumber { get; set; }

        /// <summary>
        /// 音声出力設定結果MML文の設定結果を取得または設定します。
        /// </summary>
        /// <value>音声出力設定結果MML文の設定結果</value>
        public bool IsVoiceSetting { get; set; }

        /// <summary>
        /// PW08D出力時の供給電流を取得または設定します
        /// </summary>
        public PwmCurrent PWMCurrent { get; set; }

        /// <summary>
        /// テスト発声 Test Songを取得または設定します
        /// </summary>
        public int TestSong { get; set; }

        /// <summary>
        /// Speaker Impedanceを取得または設定します
        /// </summary>
        public int SpeakerOhm { get; set; }

        /// <summary>
        /// タッチキー情報を取得または設定します
        /// </summary>
        public List<TnxKeyInfo> KeyInfoList { get; set; }

        /// <summary>
        /// 供給電流を表すデータを、バイナリに変換または変換して取り出すクラスです。
        /// </summary>
        internal static class PwmCurrentConverter
        {
            /// <summary>
            /// 既定値を取得します
            /// </summary>
            private static PwmCurrent DEFAULT_VALUE
            {
                get
                {
                    return PwmCurrent._15;
                }
            }

            /// <summary>
            /// PWM供給電流の値からデータに変換します
            /// </summary>
            /// <param name="value">PWM供給電流</param>
            /// <returns>バイナリデータ</returns>
            internal static int Convert(PwmCurrent value)
            {
                // Unknown values are written with the default's code. For PwmCurrent the default
                // is _15, and _15, _30 and _45 map to 0, 1 and 2.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            /// <summary>
            /// バイナリからPWM供給電流に変換します
            /// </summary>
            /// <param name="value">データ</param>
            /// <returns>PWM供給電流</returns>
            internal static PwmCurrent Convert(int value)
            {
                // Linear search over the table; each code appears only once, so the first match is
                // the answer. An unknown code such as 7 reads as _15 and is written back as 0.
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var kv in COLLECTION)
                    {
                        if (kv.Value == value)
                        {
                            return kv.Key;
                        }
                    }
                }

                return DEFAULT_VALUE;
            }

            /// <summary>
            /// 供給電流のコレクションです
            /// </summary>
            private static readonly System.Collections.Generic.Dictionary<PwmCurrent, int> COLLECTION =
                new System.Collections.Generic.Dictionary<PwmCurrent, int>
                {
                { PwmCurrent._15, 0 }, { PwmCurrent._30, 1 }, { PwmCurrent._45, 2 } };
        }

        /// <summary>
        /// マイクロポートを、バイナリに変換または変換して取り出すクラスです。
        /// </summary>
        internal static class MicronPortConverter
        {
            /// <summary>
            /// 既定値を取得します
            /// </summary>
            private static MicronPort DEFAULT_VALUE
            {
                get
                {
                    return MicronPort.UNKNOWN;
                }
            }

            /// <summary>
            /// マイクロポートの値からデータに変換します
            /// </summary>
            /// <param name="value">マイクロポート</param>
            /// <returns>バイナリデータ</returns>
            internal static int Convert(MicronPort value)
            {
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            /// <summary>
            /// バイナリからマイクロポートに変換します
            /// </summary>
            /// <param name="value">データ</param>
            /// <returns>マイクロポート</returns>
            internal static MicronPort Convert(int value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var kv in COLLECTION)
                    {
                        if (kv.Value == value)
                        {
                            return kv.Key;
                        }
                    }
                }

                return DEFAULT_VALUE;
            }

            /// <summary>
            /// マイクロポートのコレクションです
            /// </summary>
            private static readonly System.Collections.Generic.Dictionary<MicronPort, int> COLLECTION =
                new System.Collections.Generic.Dictionary<MicronPort, int>
                {   {MicronPort.PA0, 0 }, {MicronPort.PA1, 1 }, {MicronPort.PA2, 2 }, {MicronPort.PA3, 3 }, 
                    {MicronPort.PA4, 4 }, {MicronPort.PA5, 5 }, {MicronPort.PA6, 6 }, {MicronPort.PA7, 7 },
                    {MicronPort.UNKNOWN, int.MaxValue}
                };
        }

        /// <summary>
        /// Writes the header fields, then one 12-value record per entry in KeyInfoList, in the
        /// reader's order. KeyInfoList must hold TouchKeyNumber entries for the reader to stay
        /// aligned, and a null list throws.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            int result = 0;
            result += writer.WriteString(this.BodyName);
            result += writer.WriteValue32(this.TouchKeyNumber);
            result += writer.WriteValue32(this.IsVoiceSetting);
            result += writer.WriteValue32(PwmCurrentConverter.Convert(this.PWMCurrent));
            result += writer.WriteValue32(this.TestSong);
            result += writer.WriteValue32((int)this.SpeakerOhm);

            foreach (var key in this.KeyInfoList)
            {
                var inputPin = MicronPortConverter.Convert(key.InputPin.Port);
                result += writer.WriteValue32(inputPin);
                result += writer.WriteValue32(key.InputPin.Feet);

                var OutputPin = MicronPortConverter.Convert(key.OutputPin.Port);
                result += writer.WriteValue32(OutputPin);
                result += writer.WriteValue32(key.OutputPin.Feet);

                result += writer.WriteValue32(key.Threshold);
                result += writer.WriteValue32(key.Background);
                result += writer.WriteValue32(key.DiffCount);
                result += writer.WriteValue32(key.TouchCount);
                result += writer.WriteValue32(key.BackgroundMax);
                result += writer.WriteValue32(key.BackgroundMin);
                result += writer.WriteValue32(key.TouchCountMax);
                result += writer.WriteValue32(key.TouchCountMin);
            }

            return result;
        }
    }
}
