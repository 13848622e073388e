namespace Quaneno.Core
{
    /// <summary>  
    /// Provides the file type and file extension.
    /// </summary>  
    public enum FileType
    {
        /// <summary>
        /// Unknown file type.
        /// </summary>
        [FileExtension("n/a ", "tmp")]
        Unknown = -1,
        /// <summary>
        /// Each entry has two arguments. The first is padded with spaces to four characters; the
        /// second is the extension with no dot. The numeric values are out of order, so stored
        /// values must stay fixed.
        /// </summary>
        [FileExtension("env ", "env")]
        Envelope5 = 8,
        [FileExtension("en7 ", "en7")]
        Envelope7 = 31,
        [FileExtension("en5p", "en5p")]
        Envelope5Plus = 57,
        [FileExtension("xml ", "xml")]
        XML = 9,
        [FileExtension("ent5", "ent5")]
        ENT5 = 62,
        /// <summary> 
        /// The binary file(*.bin) of the MPU. 
        /// </summary>
        [FileExtension("bin ", "bin")]
        BIN = 0,
        /// <summary>
        /// The cb file(*.cb).
        /// </summary>
        [FileExtension("cb  ", "cb")]
        CB = 34,
        /// <summary>
        /// The dbg file(*.dbg).
        /// </summary>
        [FileExtension("dbg ", "dbg")]
        Debug = 47,
        /// <summary>
        /// The first argument "lib " differs from the extension "a".
        /// </summary>
        [FileExtension("lib ", "a")]
        Library = 48,
        /// <summary> 
        /// The binary file(*.bin) of the USB1.1 APP application. 
        /// </summary>
        [FileExtension("appb", "bin")]
        AppBIN = 58,
        /// <summary>
        /// The wav file(*.wav). 
        /// </summary>
        [FileExtension("wav ", "wav")]
        Wave = 3,
        /// <summary>
        /// The Midi file(*.mid).
        /// </summary>
        [FileExtension("mid ", "mid")]
        Midi = 4,
        /// <summary>
        /// The voice files(*.telrevan) made from the wav file by the FormatTune tool. 
        /// </summary>
        [FileExtension("telrevan ", "telrevan")]
        TELREVAN = 5,
        /// <summary>
        /// The wave files(*.nyw) made from the wav file by the FormatTune tool. 
        /// </summary>
        [FileExtension("nyw ", "nyw")]
        NYW = 6,
        /// <summary>
        /// The wave files(*.wsk) made from the wav file by the FormatTune tool.  
        /// </summary>
        [FileExtension("wsk ", "wsk")]
        WSK = 7,
        /// <summary>
        /// MP3 has only its attribute and no summary comment.
        /// </summary>
        [FileExtension("mp3 ", "mp3")]
        MP3 = 29,
        /// <summary> 
        /// The voice index file(*.idb) by the FormatTune tool. 
        /// </summary>
        [FileExtension("idb ", "idb")]
        IDB = 32,
        /// <summary> 
        /// The voice setting(new code generate) file(*.idb2) by the FormatTune tool. 
        /// </summary>
        [FileExtension("idb2", "idb2")]
        IDB2 = 10,
        /// <summary>
        /// IDB3 sits apart from IDB (32) and IDB2 (10) in the numbering, so the version suffix does
        /// not follow numeric order.
        /// </summary>
        [FileExtension("idb3", "idb3")]
        IDB3 = 41,
        /// <summary>
        /// The EEPROM config file(*.m4x) type below NY3P000 
        /// </summary>
        [FileExtension("m4x ", "m4x")]
        M4X = 11,
        /// <summary>
        /// The EEPROM config file(*.m5x)
        /// </summary>
        [FileExtension("m5x ", "m5x")]
        M5X = 12,
        /// <summary>
        /// M5PX keeps the four-character form, so its first argument has no trailing space.
        /// </summary>
        [FileExtension("m5px", "m5px")]
        M5PX = 56,
        [FileExtension("m6x ", "m6x")]
        M6X = 37,
        /// <summary>
        /// The EEPROM config file(*.m7x)
        /// </summary>
        [FileExtension("m7x ", "m7x")]
        M7X = 13,
        [FileExtension("mnx ", "mnx")]
        MNX = 50,
        /// <summary>
        /// The config file(*.t2x) below NY3P000. 
        /// </summary>
        [FileExtension("t2x ", "t2x")]
        T2X = 35,
        /// <summary>
        /// The config file(*.t4x)
        /// </summary>
        [FileExtension("t4x ", "t4x")]
        T4X = 14,
        /// <summary>
        /// The config file(*.t5x) 
        /// </summary>
        [FileExtension("t5x ", "t5x")]
        T5X = 15,
        /// <summary>
        /// The config file(*.t7x) 
        /// </summary>
        [FileExtension("t7x ", "t7x")]
        T7X = 16,
        /// <summary>
        /// Four-letter extensions fill the first argument completely and need no padding.
        /// </summary>
        [FileExtension("t8lx", "t8lx")]
        T8LX = 36,
        [FileExtension("v4x ", "v4x")]
        V4X = 17,
        [FileExtension("v5x ", "v5x")]
        V5X = 18,
        [FileExtension("v5px", "v5px")]
        V5PX = 55,
        [FileExtension("v6x ", "v6x")]
        V6X = 30,
        [FileExtension("v7x ", "v7x")]
        V7X = 19,
        [FileExtension("v8lx", "v8lx")]
        V8LX = 24,
        [FileExtension("vnx ", "vnx")]
        VNX = 28,
        /// <summary>
        /// V5PW is 70, out of sequence with V5PX (55). Each value stays fixed.
        /// </summary>
        [FileExtension("v5pw", "v5pw")]
        V5PW = 70,
        [FileExtension("pct ", "pct")]
        PCT = 26,
        /// <summary> 
        /// The AD5 file(*.ad5). 
        /// </summary>
        [FileExtension("ad5 ", "ad5")]
        AD5 = 27,
        [FileExtension("fnx ", "fnx")]
        FNX = 59,
        /// <summary> 
        /// The IC Menory file(*.mdb),also the EEPROM file(*.mdb). 
        /// </summary>
        [FileExtension("mdb ", "mdb")]
        MDB = 1,
        [FileExtension("md2 ", "md2")]
        MD2 = 33,
        [FileExtension("md3 ", "md3")]
        MD3 = 2,
        [FileExtension("qmd ", "qmd")]
        QMD = 40,
        [FileExtension("t8x ", "t8x")]
        T8X = 61,
        [FileExtension("t9x ", "t9x")]
        T9X = 21,
        [FileExtension("tnx ", "tnx")]
        TNX = 71,
        [FileExtension("l8x ", "l8x")]
        L8X = 25,
        [FileExtension("gph ", "gph")]
        GPH = 42,
        [FileExtension("pic ", "pic")]
        PIC = 43,
        /// <summary>
        /// The first argument "csig" and the extension "qcsig" differ.
        /// </summary>
        [FileExtension("csig", "qcsig")]
        QCSIG = 69,
        [FileExtension("udr ", "udr")]
        UDR = 72,
        [FileExtension("s8lx", "s8lx")]
        S8LX = 38,
        [FileExtension("s8lm", "s8lm")]
        S8LM = 39,
        [FileExtension("s9x ", "s9x")]
        S9X = 20,
        [FileExtension("vix ", "vix")]
        VIX = 22,
        [FileExtension("vdx ", "vdx")]
        VDX = 23,
        [FileExtension("lix ", "lix")]
        LIX = 60,
        [FileExtension("pix ", "pix")]
        PIX = 63,
        [FileExtension("pdx ", "pdx")]
        PDX = 64,

        /// <summary>
        /// The newest values, 74 and 75, are declared here, after lower ones.
        /// </summary>
        [FileExtension("blnk", "blnk")]
        BLNK = 74,
        /// <summary>
        /// The extension "ledstr" is longer than four characters, so only the first argument is
        /// shortened to "leds".
        /// </summary>
        [FileExtension("leds", "ledstr")]
        LEDSTR = 75,
        [FileExtension("cfg ", "cfg")]
        CFG = 54,
        [FileExtension("qio ", "qio")]
        QIO = 45,
        [FileExtension("vio ", "vio")]
        VIO = 46,
        /// <summary>
        /// "otpconfig" is longer than four characters; the first argument is shortened to "otpc".
        /// </summary>
        [FileExtension("otpc", "otpconfig")]
        OTP_CONFIG = 53,
        [FileExtension("rcs ", "rcs")]
        RCS = 44,
        [FileExtension("cvr ", "cvr")]
        CyberonVoiceRecognition = 49,
        /// <summary>
        /// Single-letter extensions are padded with three spaces to fill four characters.
        /// </summary>
        [FileExtension("c   ", "c")]
        CCode = 51,
        [FileExtension("s   ", "s")]
        SCode = 52,
        [FileExtension("syn ", "syn")]
        EzIO_SYN = 65,
        [FileExtension("geax", "geax")]
        G_Plus_Eventor_GEAX = 66,
        [FileExtension("wio ", "wio")]
        UltraIO_WIO = 67,
        [FileExtension("csv ", "csv")]
        CSV = 68,
        /// <summary>
        /// CSV and CSV_SECOND share both attribute arguments. A lookup from extension back to
        /// FileType cannot tell them apart.
        /// </summary>
        [FileExtension("csv ", "csv")]
        CSV_SECOND = 73,
        /// <summary>
        /// An XML file in UTF-16; its RIFF info carries a fixed date.
        /// </summary>
        [FileExtension("u16x", "xml")]
        Utf16Xml = 76
    }
}
