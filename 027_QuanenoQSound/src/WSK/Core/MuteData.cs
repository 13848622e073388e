/*
 * Keeps the mute threshold (DB) and mute length (Time) for a given sample bit depth and can load
 * both from an INI file. It turns the threshold into the amplitude limits PostRange and
 * NegativeRange. Changing DB or Time through their setters sets IsChange, but only a DB change
 * recomputes the limits.
 */
using Quaneno.QSound.WSK.Util;
using System;
using System.IO;

namespace Quaneno.QSound.WSK.Core;
public class MuteData {
    private int timeBase;
    private readonly int BitPerSample;
    private const string KEYNAME = "Info";
    private const string KEYNAME_VOLUMN = "MuteRange";
    private const string KEYNAME_TIME = "MuteLength";
    private int volumn = 1;


    public MuteData(int BitPerSample) {
        ICTimeBase = 8192;
        PostRange = 0;
        NegativeRange = 0;
        IsChange = false;
        this.BitPerSample = BitPerSample;
        // Signed limits for the bit depth; for example, 16 bits gives 32767 and -32768.
        MAXPostive = (int)(Math.Pow(2, BitPerSample - 1) - 1);
        MAXNegative = (int)(-Math.Pow(2, BitPerSample - 1));
    }

    public MuteData(int BitPerSample, int DB, int Time) : this(BitPerSample) {
        timeBase = Time;
        volumn = DB;
        UpdateMuteRange(this.volumn);
    }

    /// <summary>
    /// A missing file leaves the values unchanged, and a parse failure is swallowed, keeping any
    /// value already read. The fields are written directly, so neither IsChange nor the range
    /// limits are updated here.
    /// </summary>
    public void ReadData(string Path) {
        if (File.Exists(Path)) {
            try {
                InIFile ini = new InIFile(Path);
                string strTmp = ini.INIRead(KEYNAME, KEYNAME_TIME).Trim();
                if (strTmp != string.Empty) {
                    this.timeBase = int.Parse(strTmp);
                }
                strTmp = ini.INIRead(KEYNAME, KEYNAME_VOLUMN).Trim();
                if (strTmp != string.Empty) {
                    this.volumn = int.Parse(strTmp);
                }
            }
            catch { }
        }
    }

    public int ICTimeBase { get; set; }

    public int DB {
        get {
            return this.volumn;
        }
        set {
            if (this.volumn != value) {
                this.volumn = value;
                this.UpdateMuteRange(value);
                IsChange = true;
            }
        }
    }
    public int Time {
        get {
            return this.timeBase;
        }
        set {
            if (this.timeBase != value) {
                this.timeBase = value;
                IsChange = true;
            }
        }
    }

    public int PostRange { get; private set; }

    public int NegativeRange { get; private set; }

    public int MAXPostive { get; private set; }

    public int MAXNegative { get; private set; }

    public bool IsChange { get; set; }

    private void UpdateMuteRange(int db) {
        if (db <= -8000) {
            this.CountRangeValue(0f);
        }
        // The level is 10^(db/2000); for example, db -2000 gives 0.1.
        float datPost = ((float)db / 2000f);
        double tempvalue = Math.Pow(10, datPost);

        this.CountRangeValue((float)tempvalue);
    }
    private void CountRangeValue(float value) {
        if (BitPerSample == -1) {
            PostRange = 0;
            NegativeRange = 0;
        } else if (BitPerSample == 8) {
            // 8-bit samples are unsigned and centred on 128. A level of 0.1 gives floor(12.8) =
            // 12, so PostRange is 140 and NegativeRange is 116.
            this.PostRange = (int)(Math.Floor(128 * value)) + 128;
            this.NegativeRange = 128 - (int)(Math.Floor(128 * value)); ;
        } else {
            this.PostRange = (int)(Math.Floor(Math.Pow(2, BitPerSample - 1) * value));
            // A level of 1 (db 0) gives 2^(bits-1), one above the maximum; for 16 bits that is
            // 32768, which is clamped to 32767, while NegativeRange -32768 fits.
            if (PostRange == MAXPostive + 1) {
                PostRange = MAXPostive;
            }
            this.NegativeRange = (int)(-(Math.Floor(Math.Pow(2, BitPerSample - 1) * value)));
        }
    }

}
