/*
 * Holds the T9x touch-key settings and converts them to and from one RIFF chunk of Int32 values.
 * The internal constructor reads a chunk whose layout grew over format versions 0 to 9. It takes
 * fields in a fixed order and returns early for older versions, so any field not stored keeps its
 * initial value or a value derived from earlier fields. Serialize always writes the newest layout
 * in the same order. Doubles are stored as thousandths, and enums and bools as Int32 codes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;

namespace Quaneno.QFile
{
    /// <summary>
    /// T9xのGUI情報クラスです。
    /// </summary>
    public class T9xGuiInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// Scale between stored integers and the double properties. Doubles are written as value ×
        /// 1000 and divided by 1000 when read, so three decimal places survive a round trip.
        /// </summary>
        private const double ConvertValue = 1000d;

        private readonly FormatException ErrorMessageException = new FormatException("not a t9x file format.");

        /// <summary>
        /// 初期化します
        /// </summary>
        public T9xGuiInfo()
        {
            // Leaves IsManualEditDiffCount and BodyName null, and Serialize needs both set before
            // it is called.
            this.KeyInfoList = new List<KeyInfo>();
            this.GroupInfoList = new List<GroupInfo>();
            
        }

        /// <summary>
        /// The easy-mode properties are not parameters, so they keep their initial values of false,
        /// 6 and 62.
        /// </summary>
        public T9xGuiInfo(int touchKeyNumber, 
                          ScanMode scanMode, 
                          int countDownNumber, 
                          int scanTimes, 
                          double averageCapacitance, 
                          bool isTpNoScanEnable,
                          bool isBigCMode, 
                          bool isGroupBigCMode, 
                          bool isManualEditBackground, 
                          bool[] isManualEditDiffCount, 
                          IEnumerable<KeyInfo>
                          keyInfoList, 
                          IEnumerable<GroupInfo> 
                          groupInfoList, 
                          int inKeyValue, 
                          string bodyName,
                          bool enlargeEnable,
                          AutoCalibrationTime autoCalibrationTime,
                          OutputType outputType,
                          OutputActiveType outputActiveType,
                          LvrVoltage lvrVoltage)
        {
            this.TouchKeyNumber = touchKeyNumber;
            this.ScanMode = scanMode;
            this.CountDownNumber = countDownNumber;
            this.ScanTimes = scanTimes;
            this.AverageCapacitance = averageCapacitance;
            this.IsTpNoScanEnable = isTpNoScanEnable;
            this.IsBigCMode = isBigCMode;
            this.IsGroupBigCMode = isGroupBigCMode;
            this.IsManualEditBackground = isManualEditBackground;
            this.IsManualEditDiffCount = isManualEditDiffCount;
            this.BodyName = bodyName;
            this.EnlargeEnable = enlargeEnable;
            this.AutoCalibrationTime = autoCalibrationTime;
            this.OutputType = outputType;
            this.OutputActiveType = outputActiveType;
            this.LvrVoltage = lvrVoltage;

            // Copies both sequences into new lists, so later changes to the passed collections
            // don't reach this object. The isManualEditDiffCount array, by contrast, is kept by
            // reference. A null sequence makes the foreach throw NullReferenceException.
            KeyInfoList = new List<KeyInfo>();
            foreach (var s in keyInfoList)
            {
                KeyInfoList.Add(s);
            }

            GroupInfoList = new List<GroupInfo>();
            foreach (var s in groupInfoList)
            {
                GroupInfoList.Add(s);
            }

            this.InKeyValue = inKeyValue;

        }

        internal T9xGuiInfo(
                        BinaryReader reader,
                        RiffChunk chunk,
                        int t9XFileVersion)
        {
            try
            {
                // Saves the caller's stream position and seeks to the chunk's data. Every
                // successful return path restores that position and sets EndChunk on the chunk.
                var lastStremPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = chunk.StreamPosition;
                this.TouchKeyNumber = reader.ReadInt32();
                this.ScanMode = (ScanMode)reader.ReadInt32();
                this.CountDownNumber = reader.ReadInt32();
                this.ScanTimes = reader.ReadInt32();
                // Stored as thousandths: a stored 1500 becomes 1.5.
                this.AverageCapacitance = reader.ReadInt32() / ConvertValue;

                //Reading of data version 4
                bool isEnlargeSettingFromKeyAndGroup = false;

                KeyInfoList = new List<KeyInfo>();
                // Each key record is five Int32 values, plus a sixth enlarge code from version 4
                // on. A corrupt, very large TouchKeyNumber reads past the end of the stream, and
                // the catch turns that into the FormatException. A zero or negative count reads no
                // keys.
                for (int i = 0; i < this.TouchKeyNumber; i++)
                {
                    var key = new KeyInfo
                    {
                        Background = reader.ReadInt32(),
                        TouchValue = reader.ReadInt32(),
                        Threshold = reader.ReadInt32(),
                        TypicalSensitivity = reader.ReadInt32(),
                        Tolerance = reader.ReadInt32() / ConvertValue
                    };

                    if (4 <= t9XFileVersion)
                    {
                        // Code 0 maps to Double and 2 to Single. Any other code, including the 3
                        // that Serialize writes for None, reads as None. A 0 or 2 on any key also
                        // sets the derived enlarge flag used for versions 3 to 5.
                        var enlargeMode = reader.ReadInt32();
                        //tk_Enlarge_EnableをData Versionで処理する。
                        if (enlargeMode == 0)
                        {
                            key.EnlargeMode = TouchKeyScanTimeFactor.Double;
                            isEnlargeSettingFromKeyAndGroup = true;
                        }
                        else if (enlargeMode == 2)
                        {
                            key.EnlargeMode = TouchKeyScanTimeFactor.Single;
                            isEnlargeSettingFromKeyAndGroup = true;
                        }
                        else
                        {
                            key.EnlargeMode = TouchKeyScanTimeFactor.None;
                        }
                    }
                    KeyInfoList.Add(key);
                }

                // Version 0 files end after the key records: the group list is empty and both
                // flags are forced to false.
                if (t9XFileVersion == 0)
                {
                    //Reading of data version 0
                    this.GroupInfoList = new List<GroupInfo>();
                    this.IsTpNoScanEnable = false;
                    this.IsBigCMode = false;
                    chunk.EndChunk = true;
                    reader.BaseStream.Position = lastStremPosition;
                    return;
                }

                //Reading of data version 1
                this.IsTpNoScanEnable = Convert.ToBoolean(reader.ReadInt32());
                this.IsBigCMode = Convert.ToBoolean(reader.ReadInt32());

                this.GroupInfoList = new List<GroupInfo>();
                // Group records are read once per touch key, so the group count always equals
                // TouchKeyNumber. From version 5 each group carries a third Int32 enlarge flag.
                for (var i = 0; i < this.TouchKeyNumber; i++)
                {
                    var group = new GroupInfo
                    {
                        Background = reader.ReadInt32(),
                        TouchValue = reader.ReadInt32()
                    };
                    //Reading of Data Version 5
                    if (5 <= t9XFileVersion)
                    {
                        group.IsEnlargeMode = Convert.ToBoolean(reader.ReadInt32());
                    }
                    this.GroupInfoList.Add(group);
                }

                // Versions 1 and 2 leave EnlargeEnable false and IsManualEditDiffCount null,
                // because neither is stored before version 3.
                if (1 == t9XFileVersion)
                {
                    chunk.EndChunk = true;
                    reader.BaseStream.Position = lastStremPosition;
                    return;
                }

                //Reading of data version 2
                this.InKeyValue = reader.ReadInt32();

                if (2 == t9XFileVersion)
                {
                    chunk.EndChunk = true;
                    reader.BaseStream.Position = lastStremPosition;
                    return;
                }

                //Reading of data version 3
                this.IsGroupBigCMode = Convert.ToBoolean(reader.ReadInt32());
                this.IsManualEditBackground = Convert.ToBoolean(reader.ReadInt32());
                // Exactly 16 flags are stored whatever TouchKeyNumber is, so Serialize must get a
                // 16-element array to keep the layout aligned.
                this.IsManualEditDiffCount = new bool[MaxKeyNumber];

                for (int i = 0; i < MaxKeyNumber; i++)
                {
                    this.IsManualEditDiffCount[i] = Convert.ToBoolean(reader.ReadInt32());
                }

                if (3 == t9XFileVersion || 4 == t9XFileVersion)
                {
                    // Versions 3 and 4 store no explicit enlarge flag, so it is derived from the
                    // per-key codes read above. Version 3 has no per-key codes, so it always
                    // yields false here.
                    this.EnlargeEnable = isEnlargeSettingFromKeyAndGroup;
                    chunk.EndChunk = true;
                    reader.BaseStream.Position = lastStremPosition;
                    return;
                }

                // From version 5 the body is stored as an Int32 id. BodyName keeps the id's text
                // form, which Serialize turns back into an id through MaskRomManager.GetBody.
                var body = MaskRomManager.GetBody((MaskRomId)reader.ReadInt32());
                this.BodyName = body.Id.ToString();

                // Reading of data version 5
                if (5 == t9XFileVersion)
                {
                    this.EnlargeEnable = isEnlargeSettingFromKeyAndGroup;
                    chunk.EndChunk = true;
                    reader.BaseStream.Position = lastStremPosition;
                    return;
                }
                // From version 6 on, the enlarge flag is stored explicitly and replaces the value
                // derived from the key codes.
                this.EnlargeEnable = Convert.ToBoolean(reader.ReadInt32());

                // Reading of data version 6,7
                if (6 == t9XFileVersion || 7 == t9XFileVersion)
                {
                    chunk.EndChunk = true;
                    reader.BaseStream.Position = lastStremPosition;
                    return;
                }

                // Read only for version 8 and later. Older files keep the initial values
                // NoAutoCalibration, PushPull, Low and TwoPointZeroV.
                this.AutoCalibrationTime = (AutoCalibrationTime)reader.ReadInt32();
                this.OutputType = (OutputType)reader.ReadInt32();
                this.OutputActiveType = (OutputActiveType)reader.ReadInt32();
                this.LvrVoltage = (LvrVoltage)reader.ReadInt32();

                // Reading of data version 8
                if (8 == t9XFileVersion)
                {
                    chunk.EndChunk = true;
                    reader.BaseStream.Position = lastStremPosition;
                    return;
                }
                // Read for any version above 8, and a newer version adds no further fields. Older
                // files keep false, 6 and 62.
                this.IsEasyMode = Convert.ToBoolean(reader.ReadInt32());
                this.EasyModeDiffCntLevel = reader.ReadInt32();
                this.EasyModeDiffCntValue = reader.ReadInt32();

                chunk.EndChunk = true;
                reader.BaseStream.Position = lastStremPosition;
                return;
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Fixed count of manual diff-count flags, stored from version 3 on.
        /// </summary>
        private const int MaxKeyNumber = 16;  //仕様書上はMax16です。

        /// <summary>
        /// タッチキー数を取得または設定します。
        /// </summary>
        /// <value>タッチキー数</value>
        public int TouchKeyNumber { get; set; }

        /// <summary>
        /// スキャンモードを取得または設定します。
        /// </summary>
        /// <value>スキャンモード</value>
        public ScanMode ScanMode { get; set; }

        /// <summary>
        /// オート・キャリブレーションが起動されるまでのカウント値を取得または設定します。
        /// </summary>
        /// <value>オート・キャリブレーションが起動されるまでのカウント値</value>
        public int CountDownNumber { get; set; }

        /// <summary>
        /// エアー・キャリブレーションをする平均回数を取得または設定します。
        /// </summary>
        /// <value>エアー・キャリブレーションをする平均回数</value>
        public int ScanTimes { get; set; }

        /// <summary>
        /// 平均容量
        /// </summary>
        public double AverageCapacitance { get; set; }

        /// <summary>
        /// TP無効キー設定 有効OFF Enable/Disable
        /// </summary>
        public bool IsTpNoScanEnable { get; set; }

        /// <summary>
        /// 大容量大面積Cタッチバックグランド設定(キー) Enable/Disable
        /// </summary>
        public bool IsBigCMode { get; set; }

        /// <summary>
        /// 大容量大面積Cタッチバックグランド設定(グループ) Enable/Disable
        /// </summary>
        public bool IsGroupBigCMode { get; set; }

        /// <summary>
        /// 手動バックグランド設定　手動START/マニュアルスタート遅延/通常START Manual/Auto/Delay manual Start
        /// </summary>
        public bool IsManualEditBackground { get; set; }

        /// <summary>
        /// 読み取り変化数切り替わり設定　切替前start/発光量切替通 Switch read variation number
        /// </summary>
        public bool[] IsManualEditDiffCount { get; set; }

        /// <summary>
        /// キーのリストを取得または設定します。
        /// </summary>
        /// <value>タップ可能なキーのリストを返します。</value>
        public List<KeyInfo> KeyInfoList { get; set; }

        /// <summary>
        /// キーのグループ化のリストを取得または設定します。
        /// </summary>
        /// <value>グループ化のリストを返します。</value>
        public List<GroupInfo> GroupInfoList { get; set; }

        /// <summary>
        /// 現在のキーの入力を取得または設定します。
        /// </summary>
        /// <value>キーの現在の値</value>
        public int InKeyValue { get; set; }

        /// <summary>
        /// ボディを取得または設定します。
        /// </summary>
        /// <value>ボディの値</value>
        public string BodyName { get; set; }

        /// <summary>
        /// ノイズ対策(大容量増幅機能)を取得または設定します。
        /// </summary>
        /// <value>ノイズ対策(大容量増幅機能)の値</value>
        public bool EnlargeEnable { get; set; }

        /// <summary>
        /// EasyModeの状態を返します
        /// </summary>
        public bool IsEasyMode { get; set; }

        /// <summary>
        /// Auto Calibration Timeを取得または設定します。
        /// </summary>
        public AutoCalibrationTime AutoCalibrationTime { get; set; } = AutoCalibrationTime.NoAutoCalibration;

        /// <summary>
        /// Output Typeを取得または設定します。
        /// </summary>
        public OutputType OutputType { get; set; } = OutputType.PushPull;

        /// <summary>
        /// Output Active Typeを取得または設定します。
        /// </summary>
        public OutputActiveType OutputActiveType { get; set; } = OutputActiveType.Low;

        /// <summary>
        /// LVR voltage Levelを取得または設定します。
        /// </summary>
        public LvrVoltage LvrVoltage { get; set; } = LvrVoltage.TwoPointZeroV;

        /// <summary>
        /// EasyModeの許容容量のレベルを取得または設定します
        /// </summary>
        public int EasyModeDiffCntLevel { get; set; } = 6;

        /// <summary>
        /// EasyModeの許容容量を取得または設定します
        /// </summary>
        public int EasyModeDiffCntValue { get; set; } = 62;

        /// <summary>
        /// Always writes the full layout, through the easy-mode fields, in the order the reading
        /// constructor reads it. It returns the sum of what the write calls return. KeyInfoList and
        /// GroupInfoList must each hold TouchKeyNumber entries, because the reader loops on that
        /// count.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            int result = 0;
            result += writer.WriteValue32(this.TouchKeyNumber);
            result += writer.WriteValue32((int) this.ScanMode);
            result += writer.WriteValue32(this.CountDownNumber);
            result += writer.WriteValue32(this.ScanTimes);
            result += writer.WriteValue32(ConvertDoubleToInt(this.AverageCapacitance));

            foreach (var key in KeyInfoList)
            {
                result += writer.WriteValue32(key.Background);
                result += writer.WriteValue32(key.TouchValue);
                result += writer.WriteValue32(key.Threshold);
                result += writer.WriteValue32(key.TypicalSensitivity);
                result += writer.WriteValue32(ConvertDoubleToInt(key.Tolerance));


                // Inverse of the read mapping: Single is written as 2 and Double as 0. None and
                // any other value are written as 3, which reads back as None.
                switch (key.EnlargeMode)
                {
                    case TouchKeyScanTimeFactor.Single:
                        result += writer.WriteValue32(2);
                        break;
                    case TouchKeyScanTimeFactor.Double:
                        result += writer.WriteValue32(0);
                        break;
                    default:
                        result += writer.WriteValue32(3);
                        break;
                }
            }

            result += writer.WriteValue32(this.IsTpNoScanEnable);
            result += writer.WriteValue32(this.IsBigCMode);
            foreach (var group in GroupInfoList)
            {
                result += writer.WriteValue32(group.Background);
                result += writer.WriteValue32(group.TouchValue);
                result += writer.WriteValue32(group.IsEnlargeMode);
            }
            result += writer.WriteValue32(this.InKeyValue);
            result += writer.WriteValue32(this.IsGroupBigCMode);
            result += writer.WriteValue32(this.IsManualEditBackground);
            // Throws NullReferenceException when the array is null, as it is after the
            // parameterless constructor.
            foreach (var v in this.IsManualEditDiffCount)
            {
                result += writer.WriteValue32(v);
            }
            var idx = MaskRomManager.GetBody(this.BodyName);
            result += writer.WriteValue32(Convert.ToInt32(idx.Id));
            result += writer.WriteValue32(this.EnlargeEnable);

            result += writer.WriteValue32((int)this.AutoCalibrationTime);
            result += writer.WriteValue32((int)this.OutputType);
            result += writer.WriteValue32((int)this.OutputActiveType);
            result += writer.WriteValue32((int)this.LvrVoltage);
            result += writer.WriteValue32(Convert.ToInt32(this.IsEasyMode));
            result += writer.WriteValue32(this.EasyModeDiffCntLevel);
            result += writer.WriteValue32(this.EasyModeDiffCntValue);

            return result;
        }


        /// <summary>
        /// Scales to thousandths and rounds halves away from zero. For example, 1.23456 becomes
        /// 1234.56, is written as 1235, and reads back as 1.235. Values beyond about ±2147483.647
        /// make Convert.ToInt32 throw OverflowException.
        /// </summary>
        private static int ConvertDoubleToInt(double value)
        {
            return Convert.ToInt32(Math.Round(value * ConvertValue, MidpointRounding.AwayFromZero));
        }
    }
}
