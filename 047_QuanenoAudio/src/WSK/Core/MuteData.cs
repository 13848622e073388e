/*
 * Holds mute-detection settings for one bit depth: a time value and a level, DB, from which a
 * symmetric sample-amplitude range is derived. Setting DB recomputes PostRange and NegativeRange
 * through UpdateMuteRange and CountRangeValue. Assigning a different value to DB or Time sets
 * IsChange, which callers reset themselves. ReadData can load both values from the Info section of
 * an INI file.
 */
using System;
using System.IO;
using Quaneno.Audio.WSK.Util;

namespace Quaneno.Audio.WSK.Core
{
    public class MuteData
    {
        private const string KEYNAME = "Info";
        private const string KEYNAME_VOLUMN = "MuteRange";
        private const string KEYNAME_TIME = "MuteLength";

        private int timeBase;
        private int volumn = 1;
        private readonly int BitPerSample;

        public MuteData(int BitPerSample)
        {
            // ICTimeBase starts at 8192 and is independent of Time.
            ICTimeBase = 8192;
            PostRange = 0;
            NegativeRange = 0;
            IsChange = false;

            this.BitPerSample = BitPerSample;
            // Signed sample limits for the bit depth, e.g. 16 bits give 32767 and -32768, and 8
            // bits give 127 and -128.
            this.MAXPostive = (int)(Math.Pow(2, BitPerSample - 1) - 1);
            this.MAXNegative = (int)(-Math.Pow(2, BitPerSample - 1));
        }

        /// <summary>
        /// Assigns the fields directly instead of using the properties, so IsChange stays false
        /// after construction.
        /// </summary>
        public MuteData(int BitPerSample, int DB, int Time)
            : this(BitPerSample)
        {
            this.timeBase = Time;
            this.volumn = DB;
            this.UpdateMuteRange(this.volumn);
        }

        public void ReadData(string Path)
        {
            if (File.Exists(Path))
            {

                try
                {
                    InIFile ini = new InIFile(Path);
                    // A missing or empty value keeps the current setting. A non-numeric value
                    // makes int.Parse throw, which is swallowed, so any value read before it stays
                    // in place.
                    string tempvalue = ini.INIRead(KEYNAME, KEYNAME_TIME).Trim();
                    if (tempvalue != string.Empty)
                    {
                        this.timeBase = int.Parse(tempvalue);
                    }

                    tempvalue = ini.INIRead(KEYNAME, KEYNAME_VOLUMN).Trim();
                    if (tempvalue != string.Empty)
                    {
                        // Loading DB here recomputes the range but does not set IsChange.
                        this.volumn = int.Parse(tempvalue);
                        this.UpdateMuteRange(this.volumn);
                    }

                }
                catch { }
            }

        }

        public int ICTimeBase { get; set; }
        public int DB
        {
            get
            {
                return this.volumn;
            }
            set
            {
                if (this.volumn != value)
                {
                    this.volumn = value;
                    this.UpdateMuteRange(value);
                    this.IsChange = true;
                }

            }
        }

        public int Time
        {
            get
            {
                return this.timeBase;
            }
            set
            {
                if (this.timeBase != value)
                {
                    this.timeBase = value;
                    this.IsChange = true;
                }
            }
        }
        public int PostRange { get; private set; }
        public int NegativeRange { get; private set; }
        public int MAXPostive { get; private set; }
        public int MAXNegative { get; private set; }
        public bool IsChange { get; set; }

        /// <summary>
        /// 更新靜音範圍
        /// </summary>
        /// <param name="db"></param>
        private void UpdateMuteRange(int db)
        {

            // At or below -8000 the range collapses to zero width.
            if (db <= -8000)
            {
                this.CountRangeValue(0);
                return;
            }

            // Fraction is 10^(db / 2000), e.g. db -4000 gives 0.01 and db 0 gives 1.
            float PostValue = (float)db / 2000;
            double MuteRangeValue = Math.Pow(10, PostValue);

            this.CountRangeValue((float)MuteRangeValue);
        }

        /// <summary>
        /// 以指定值計算靜音範圍
        /// </summary>
        /// <param name="value">0~1之間,表示幾%的絕對值內為靜音</param>
        private void CountRangeValue(float value)
        {
            //指定無Data的靜音
            if (this.BitPerSample == -1)
            {
                // BitPerSample -1 means there is no sample data, so both bounds are zero.
                this.PostRange = 0;
                this.NegativeRange = 0;
                return;
            }

            //8Bit的特別計算
            if (this.BitPerSample == 8)
            {
                // 8-bit samples are unsigned and centred on 128, so the bounds sit around 128,
                // e.g. value 0.01 gives floor(1.28) = 1, so 129 and 127.
                this.PostRange = (int)Math.Floor(128 * value) + 128;
                this.NegativeRange = 128 - (int)Math.Floor(128 * value);
                return;
            }


            // For 16 bits, value 0.01 gives floor(32768 * 0.01) = 327 and a NegativeRange of -327.
            // Value 1 gives 32768, which is clamped to 32767, while NegativeRange stays -32768.
            this.PostRange = (int)Math.Floor(Math.Pow(2, this.BitPerSample - 1) * value);

            //限制在最大正值
            if (this.PostRange == this.MAXPostive + 1)
            {
                this.PostRange = this.MAXPostive;
            }

            this.NegativeRange = (int)-Math.Floor(Math.Pow(2, this.BitPerSample - 1) * value);
        }

    }
}
