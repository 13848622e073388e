/*
 * Lists the file kinds known to the tools and tags each with a FileExtension attribute holding a
 * four-character code and an extension without its dot. Numeric values do not follow declaration
 * order. Values 0 through 76 are each used once by the members above the alias comment, and the
 * members below it run from 77 up to 240 with some numbers skipped. A member set to another
 * member's name shares its number and is the same value at run time, so Enum.ToString on that
 * number may return any of the names. Several members share an extension, so an extension alone
 * does not identify one type.
 */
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
        /// Each code is exactly four characters long: a shorter extension is padded with spaces, so
        /// env becomes 'env ', and a longer one is cut, so telrevan becomes 'telr'.
        /// </summary>
        [FileExtension("env ", "env")]
        Envelope5 = 8,
        [FileExtension("en7 ", "en7")]
        Envelope7 = 31,
        [FileExtension("en5p", "en5p")]
        Envelope5Plus = 57,
        /// <summary>
        /// XML (9) and Utf16Xml (76) both use the xml extension and are told apart by the codes
        /// 'xml ' and 'u16x'; OptionXml, OptionXmlFile and Xml below are aliases of 9.
        /// </summary>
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
        /// Here the code and the extension are spelled differently: the code is 'lib ' while the
        /// files get the extension a.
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
        [FileExtension("telr", "telrevan")]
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
        /// IDB3 takes 41 while IDB2 above is 10 and M4X below is 11, so a new member's number must
        /// be checked against the whole list; a number already in use compiles without error and
        /// silently makes the new name an alias.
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
        /// An extension of exactly four letters, such as t8lx, serves as its own code with no
        /// padding.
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
        /// <summary>
        /// MD2 is 33 and MD3 is 2, while MDB above is 1; Md2 and Md3 below are aliases, and Md2Data
        /// (130) is a separate member whose code 'md2d' is md2data cut to four characters.
        /// </summary>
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
        /// The code 'csig' is not a prefix of the extension qcsig, so neither field can be rebuilt
        /// from the other.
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
        /// Values 74 and 75 appear here, ahead of CFG at 54 and Utf16Xml at 76, so declaration
        /// order says nothing about the numbers.
        /// </summary>
        [FileExtension("blnk", "blnk")]
        BLNK = 74,
        /// <summary>
        /// The extension ledstr is cut to the code 'leds'; LEDStrip below is an alias of 75, and
        /// MultiLEDStrip is a separate value with the code 'mult'.
        /// </summary>
        [FileExtension("leds", "ledstr")]
        LEDSTR = 75,
        [FileExtension("cfg ", "cfg")]
        CFG = 54,
        /// <summary>
        /// QFileAttachedFile (168) and QuickIO1 (186) carry the same 'qio ' code and qio extension,
        /// so a search by either field finds three members with three different values.
        /// </summary>
        [FileExtension("qio ", "qio")]
        QIO = 45,
        [FileExtension("vio ", "vio")]
        VIO = 46,
        [FileExtension("otpc", "otpconfig")]
        OTP_CONFIG = 53,
        [FileExtension("rcs ", "rcs")]
        RCS = 44,
        [FileExtension("cvr ", "cvr")]
        CyberonVoiceRecognition = 49,
        /// <summary>
        /// A one-letter extension is padded with three spaces, so 'c' becomes 'c   ' and keeps the
        /// four-character width.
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
        /// CSV_SECOND repeats CSV's attribute exactly but has the value 73 against 68, so only the
        /// value tells the two apart, not the code or the extension.
        /// </summary>
        [FileExtension("csv ", "csv")]
        CSV_SECOND = 73,
        /// <summary>
        /// An XML file in UTF-16; its RIFF info carries a fixed date.
        /// </summary>
        [FileExtension("u16x", "xml")]
        Utf16Xml = 76,

        // Names the tools use: one that respells or restates a member above shares its value.
        [FileExtension("acti", "action")]
        ACTION = 77,
        [FileExtension("ad  ", "ad")]
        AD = 78,
        [FileExtension("adwa", "adwav")]
        AD_WAV = 79,
        /// <summary>
        /// Ad5 and the other bare aliases carry no FileExtension. Ad5 equals AD5 (27), so reading
        /// the attribute through the Ad5 field finds nothing, while reading it through AD5 finds
        /// 'ad5 '.
        /// </summary>
        Ad5 = AD5,
        [FileExtension("anal", "analysis")]
        Analysis = 80,
        [FileExtension("anim", "animator")]
        Animator = 81,
        AppBin = AppBIN,
        [FileExtension("bit5", "bit5")]
        BIT5 = 82,
        /// <summary>
        /// Bin, BinFile, Bin_File and the lowercase bin further down all equal BIN, which is 0.
        /// Enum.Parse is case-sensitive by default, so each spelling is a separate name, and every
        /// one of them parses to 0.
        /// </summary>
        Bin = BIN,
        BinFile = BIN,
        Bin_File = BIN,
        [FileExtension("bina", "binaryfile")]
        BinaryFile = 83,
        [FileExtension("bits", "bitstream")]
        BitStream = 84,
        [FileExtension("blan", "blank")]
        Blank = 85,
        [FileExtension("bmp ", "bmp")]
        Bmp = 86,
        [FileExtension("buil", "buildin")]
        Buildin = 87,
        C = CCode,
        [FileExtension("cd  ", "cd")]
        CD = 88,
        [FileExtension("czz ", "czz")]
        CZZ = 89,
        [FileExtension("cplu", "cplus")]
        C_Plus = 90,
        [FileExtension("chan", "channel")]
        Channel = 91,
        [FileExtension("chir", "chirpaudiospeechdata")]
        ChirpAudioSpeechData = 92,
        ConfigFile = CFG,
        Configure = CFG,
        Csv = CSV,
        [FileExtension("debu", "debugbin")]
        DEBUG_BIN = 95,
        [FileExtension("dr  ", "dr")]
        DR = 96,
        /// <summary>
        /// DebugBinFile and Ex_BinFile both equal DEBUG_BIN (95), whose code 'debu' is debugbin cut
        /// to four characters; Debug at 47 is a separate member with the code 'dbg '.
        /// </summary>
        DebugBinFile = DEBUG_BIN,
        [FileExtension("evot", "evotplibfile")]
        EV_OTP_LIB_FILE = 98,
        [FileExtension("embe", "embeddedflashapp")]
        EmbeddedFlashApp = 99,
        /// <summary>
        /// En7 and Env are aliases of Envelope7 (31) and Envelope5 (8); Envelope5Plus at 57 is
        /// separate and has its own code 'en5p'.
        /// </summary>
        En7 = Envelope7,
        Env = Envelope5,
        [FileExtension("esw ", "esw")]
        Esw = 100,
        Ex_BinFile = DEBUG_BIN,
        [FileExtension("exte", "externalchunk")]
        ExternalChunk = 102,
        [FileExtension("file", "filev")]
        FILE_V = 103,
        [FileExtension("fact", "fact6")]
        Fact6 = 104,
        /// <summary>
        /// Cutting file16bit would give 'file', which FILE_V already uses for filev, so this code
        /// is respelled as 'f16b'.
        /// </summary>
        [FileExtension("f16b", "file16bit")]
        File16Bit = 105,
        [FileExtension("filt", "filtercoefficient")]
        FilterCoefficient = 106,
        Geax = G_Plus_Eventor_GEAX,
        [FileExtension("ghem", "ghemcall")]
        GhemCall = 107,
        [FileExtension("gif ", "gif")]
        Gif = 108,
        [FileExtension("gphd", "gphdata")]
        GphData = 109,
        [FileExtension("ibox", "ibox")]
        IBox = 110,
        IDB2Head = IDB2,
        [FileExtension("idb4", "idb4head")]
        IDB4Head = 112,
        [FileExtension("inc ", "inc")]
        INC = 113,
        /// <summary>
        /// Where several extensions would cut to the same four letters, the code is respelled:
        /// ixbezo gives 'ixbe', while ixbezoplus uses 'ixbp' and ixbezovoiceencodedfile uses 'ixbv'
        /// rather than a second 'ixbe'.
        /// </summary>
        [FileExtension("ixbe", "ixbezo")]
        IXBEZO = 114,
        Idb2 = IDB2,
        [FileExtension("ille", "illegalfile")]
        IllegalFile = 115,
        [FileExtension("irsd", "irsdata")]
        IrsData = 116,
        IxbeZo = IXBEZO,
        [FileExtension("ixbp", "ixbezoplus")]
        IxbeZoPlus = 117,
        [FileExtension("ixbv", "ixbezovoiceencodedfile")]
        IxbeZoVoiceEncodedFile = 118,
        [FileExtension("izrb", "izrb2codec")]
        IzrB2CodeC = 119,
        [FileExtension("json", "json")]
        Json = 120,
        [FileExtension("led ", "led")]
        LED = 121,
        LEDStrip = LEDSTR,
        Led = LED,
        [FileExtension("m5dx", "m5dx")]
        M5DX = 123,
        [FileExtension("m5xd", "m5xdata")]
        M5X_DATA = 124,
        /// <summary>
        /// MID, MIDI, Mid and MidiFile all equal Midi, which is 4. MidiEvent_bin and MidiPC88 are
        /// separate members: MidiEvent_bin holds the code 'midi', so midipc88, which would cut to
        /// the same letters, uses 'mp88'.
        /// </summary>
        MID = Midi,
        MIDI = Midi,
        [FileExtension("mml ", "mml")]
        MML = 125,
        [FileExtension("mnq ", "mnq")]
        MNQ = 126,
        [FileExtension("msue", "msuextensionlogin")]
        MSU_Extension_login = 127,
        [FileExtension("mwav", "mwav")]
        MWAV = 128,
        [FileExtension("mani", "manifest")]
        Manifest = 129,
        Md2 = MD2,
        [FileExtension("md2d", "md2data")]
        Md2Data = 130,
        Md3 = MD3,
        [FileExtension("micr", "micronsoption")]
        MicronsOption = 131,
        [FileExtension("mpcm", "microsoftpcm")]
        MicrosoftPCM = 132,
        Mid = Midi,
        [FileExtension("midi", "midieventbin")]
        MidiEvent_bin = 133,
        MidiFile = Midi,
        [FileExtension("mp88", "midipc88")]
        MidiPC88 = 134,
        Mp3 = MP3,
        [FileExtension("mult", "multiledstrip")]
        MultiLEDStrip = 135,
        [FileExtension("mxx ", "mxx")]
        Mxx = 136,
        [FileExtension("none", "none")]
        NONE = 137,
        [FileExtension("null", "null")]
        NULL = 138,
        [FileExtension("nx1 ", "nx1")]
        NX1 = 139,
        [FileExtension("nxp ", "nxp")]
        NXP = 140,
        /// <summary>
        /// NY and NY2 use the bin extension with their own codes 'ny  ' and 'ny2 ', joining BIN and
        /// AppBIN, so four members share bin and only the code tells them apart.
        /// </summary>
        [FileExtension("ny  ", "bin")]
        NY = 141,
        [FileExtension("ny2 ", "bin")]
        NY2 = 142,
        [FileExtension("ny2d", "ny2d")]
        NY2D = 143,
        [FileExtension("ny2f", "ny2f")]
        NY2F = 144,
        [FileExtension("ny4 ", "ny4")]
        NY4 = 145,
        [FileExtension("ny5 ", "ny5")]
        NY5 = 146,
        [FileExtension("ny5p", "ny5pdt")]
        NY5_Pdt = 147,
        [FileExtension("ny6 ", "ny6")]
        NY6 = 148,
        [FileExtension("ny7d", "ny7data")]
        NY7Data = 149,
        [FileExtension("nyw4", "nyw4")]
        NYW4 = 150,
        [FileExtension("nywb", "nywb")]
        NYWB = 151,
        /// <summary>
        /// None equals NONE, which is 137; it is separate from NULL at 138 and from Unknown at -1.
        /// </summary>
        None = NONE,
        [FileExtension("nysc", "nyscenex26")]
        NySceneX_2_6 = 152,
        [FileExtension("nywa", "nywave")]
        NyWave = 153,
        [FileExtension("nyi ", "nyi")]
        Nyi = 154,
        Nyw = NYW,
        [FileExtension("nyws", "nyws")]
        Nyws = 155,
        OptionXml = XML,
        OptionXmlFile = XML,
        [FileExtension("orig", "original")]
        Original = 158,
        /// <summary>
        /// OTP_CONFIG's code 'otpc' is otpconfig cut to four characters, and OtpConfig here is the
        /// same value, 53.
        /// </summary>
        OtpConfig = OTP_CONFIG,
        [FileExtension("pcm ", "pcm")]
        PCM = 159,
        [FileExtension("past", "pastbin")]
        PastBin = 160,
        Pcm = PCM,
        [FileExtension("play", "playlist")]
        PlayList = 161,
        [FileExtension("png ", "png")]
        Png = 162,
        [FileExtension("prod", "productdll")]
        ProductDll = 163,
        [FileExtension("prog", "program")]
        Program = 164,
        [FileExtension("q   ", "q")]
        Q = 165,
        [FileExtension("qcd ", "qcd")]
        QCD = 166,
        [FileExtension("qcol", "qcolor")]
        QColor = 167,
        [FileExtension("qio ", "qio")]
        QFileAttachedFile = 168,
        [FileExtension("qmd2", "qmd2")]
        QMD2 = 169,
        [FileExtension("qmid", "qmididatabase")]
        QMIDIDATABASE = 170,
        [FileExtension("qtm ", "qtm")]
        QTM = 171,
        [FileExtension("qtn ", "qtn")]
        QTN = 172,
        [FileExtension("qtno", "qtnold")]
        QTN_OLD = 173,
        [FileExtension("qwd ", "qwd")]
        QWd = 174,
        [FileExtension("qbf ", "qbf")]
        Qbf = 175,
        [FileExtension("qc  ", "qc")]
        Qc = 176,
        Qcsig = QCSIG,
        [FileExtension("qem ", "qem")]
        Qem = 177,
        Qio = QIO,
        Qmd = QMD,
        QmdFile = QMD,
        [FileExtension("qnyq", "qnyq")]
        Qnyq = 178,
        [FileExtension("qpic", "qpic")]
        Qpic = 179,
        /// <summary>
        /// This is another respelled code: quaneno is cut to 'quan', while the longer quaneno1t,
        /// quanenopreset, quanenotonescript and quanenoaudiofile use 'qn1t', 'qnps', 'qnts' and
        /// 'qnaf'.
        /// </summary>
        [FileExtension("quan", "quaneno")]
        Quaneno = 180,
        [FileExtension("qn1t", "quaneno1t")]
        Quaneno1T = 181,
        [FileExtension("qnps", "quanenopreset")]
        QuanenoPreset = 182,
        [FileExtension("qnts", "quanenotonescript")]
        QuanenoToneScript = 183,
        [FileExtension("qnaf", "quanenoaudiofile")]
        Quaneno_AudioFile = 184,
        /// <summary>
        /// QuickIO (185) uses the code 'quic' with the extension quickio, while QuickIO1 (186)
        /// reuses QIO's 'qio ' code and qio extension.
        /// </summary>
        [FileExtension("quic", "quickio")]
        QuickIO = 185,
        [FileExtension("qio ", "qio")]
        QuickIO1 = 186,
        [FileExtension("raw ", "raw")]
        RAW = 187,
        [FileExtension("riff", "riff")]
        RIFF = 188,
        [FileExtension("read", "readonmaskfile")]
        ReadOnMaskFile = 189,
        [FileExtension("regi", "registered1")]
        Registered1 = 190,
        [FileExtension("rom ", "rom")]
        Rom = 191,
        [FileExtension("sf2 ", "sf2")]
        SF2 = 192,
        [FileExtension("smp ", "smp")]
        SMP = 193,
        [FileExtension("spi ", "spi")]
        SPI = 194,
        [FileExtension("sr  ", "sr")]
        SR = 195,
        [FileExtension("sync", "syncfiletype")]
        SYNC_FILE_TYPE = 196,
        [FileExtension("sequ", "sequencer")]
        Sequencer = 197,
        [FileExtension("sett", "settingpopupxml")]
        SettingPopupXml = 198,
        [FileExtension("stgf", "settingsfile")]
        SettingsFile = 199,
        [FileExtension("sols", "solsatiasetting")]
        SolsaTiaSetting = 200,
        [FileExtension("sxb ", "sxb")]
        Sxb = 201,
        SynFile = EzIO_SYN,
        [FileExtension("synt", "synthesize")]
        Synthesize = 202,
        T9x = T9X,
        [FileExtension("telt", "teltenix")]
        TELTENIX = 203,
        [FileExtension("tone", "tone2x")]
        TONE2x = 204,
        [FileExtension("txtn", "txtnx1reportfile")]
        TXT_NX1_REPORT_FILE = 205,
        /// <summary>
        /// All three report extensions would cut to 'txtn', so only the NX1 report keeps 'txtn',
        /// and the NY6 and VALRATRA reports use 'txt6' and 'txtv'.
        /// </summary>
        [FileExtension("txt6", "txtny6reportfile")]
        TXT_NY6_REPORT_FILE = 206,
        [FileExtension("txtv", "txtvalratrareportfile")]
        TXT_VALRATRA_REPORT_FILE = 207,
        [FileExtension("take", "taketurn")]
        TakeTurn = 208,
        Telrevan = TELREVAN,
        [FileExtension("teld", "telrevandirectory")]
        TelrevanDirectory = 209,
        TelrevanFile = TELREVAN,
        TelrevanWav = TELREVAN,
        [FileExtension("tixm", "tixml")]
        TiXML = 211,
        Tnx = TNX,
        /// <summary>
        /// UNKNOW, UNKNOWN and UnKnown are all -1, the same value as Unknown, but only Unknown's
        /// own field carries the 'n/a ' code.
        /// </summary>
        UNKNOW = Unknown,
        UNKNOWN = Unknown,
        UnKnown = Unknown,
        [FileExtension("unde", "undefined")]
        Undefined = 212,
        [FileExtension("v   ", "v")]
        V = 213,
        V4x = V4X,
        [FileExtension("v51n", "v51n16pcm")]
        V51N16Pcm = 214,
        [FileExtension("v5pl", "v5plus")]
        V5plus = 215,
        V5px = V5PX,
        [FileExtension("v5s ", "v5s")]
        V5s = 216,
        V5x = V5X,
        V6x = V6X,
        [FileExtension("v6xf", "v6xfilerawaudiodatany6")]
        V6xFile_RawAudioData_NY6唯一支援之檔案格式_ = 217,
        [FileExtension("v7  ", "v7")]
        V7 = 218,
        V7x = V7X,
        [FileExtension("v8l ", "v8l")]
        V8L = 219,
        V8lx4 = V8LX,
        [FileExtension("valr", "valratra")]
        VALRATRA = 221,
        [FileExtension("vcod", "vcodata")]
        VCODATA = 222,
        [FileExtension("vnxi", "vnxii")]
        VNXII = 223,
        [FileExtension("virt", "virtual")]
        Virtual = 224,
        VnX = VNX,
        Vnx = VNX,
        [FileExtension("voic", "voice")]
        Voice = 225,
        /// <summary>
        /// WAV, WAVE, Wav, WavFile, WaveFile and wav all equal Wave, which is 3; WAV_8Bit_Mono_7KHz
        /// and WAV_FILE_FORMAT are separate values with their own codes.
        /// </summary>
        WAV = Wave,
        WAVE = Wave,
        [FileExtension("wav8", "wav8bitmono7khz")]
        WAV_8Bit_Mono_7KHz = 226,
        [FileExtension("wavf", "wavfileformat")]
        WAV_FILE_FORMAT = 227,
        [FileExtension("wma ", "wma")]
        WMA = 228,
        Wav = Wave,
        WavFile = Wave,
        WaveFile = Wave,
        [FileExtension("whit", "whiteboarduserdefineddatafile")]
        WhiteBoardUserDefinedDataFile = 229,
        Wio = UltraIO_WIO,
        Wsk = WSK,
        Xml = XML,
        [FileExtension("y   ", "y")]
        Y = 230,
        Y5PlusEnv = Wave,
        [FileExtension("zwd ", "zwd")]
        Zwd = 232,
        bin = BIN,
        [FileExtension("dia ", "dia")]
        dia = 233,
        mp3 = MP3,
        ny5 = NY5,
        [FileExtension("nya ", "nya")]
        nya = 234,
        qmd = QMD,
        t9x = T9X,
        wav = Wave,
        [FileExtension("wmv ", "wmv")]
        wmv = 235,
        /// <summary>
        /// This member and the next share the tmp extension with Unknown but use the codes 'tmp '
        /// and '8bml', so tmp maps back to three members.
        /// </summary>
        [FileExtension("tmp ", "tmp")]
        产品开发应用开发文件 = 236,
        [FileExtension("8bml", "tmp")]
        八比特单通道无损 = 237,
        [FileExtension("adpc", "adpcm")]
        ADPCM = 238,
        [FileExtension("chun", "chunkmidi")]
        ChunkMidi = 239,
        /// <summary>
        /// QTone's 240 is the highest value in the enum. A new member needs a number no other
        /// member uses, such as one above 240, or it becomes an alias.
        /// </summary>
        [FileExtension("qton", "qtone")]
        QTone = 240,
        Nyw5 = V5X
    }
}
