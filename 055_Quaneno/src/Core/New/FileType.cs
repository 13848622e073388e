/*
 * Lists the file types the program handles, each tagged with a FileExtension attribute holding a
 * short, mostly four-character, space-padded tag and the extension without its dot. Numeric values
 * are explicit and do not follow declaration order, and every number from -1 to 36 is already
 * used, so a new member needs 37 or above.
 */
namespace Quaneno.Core.New
{
    public enum FileType
    {
        [FileExtension("n/a ", "tmp")]
        Unknown = -1,

        [FileExtension("env ", "env")]
        Envelope5 = 8,

        [FileExtension("en7 ", "en7")]
        Envelope7 = 31,

        [FileExtension("xml ", "xml")]
        XML = 9,

        [FileExtension("bin ", "bin")]
        BIN = 0,

        [FileExtension("cb  ", "cb")]
        CB = 34,

        [FileExtension("wav ", "wav")]
        Wave = 3,

        [FileExtension("mid ", "mid")]
        Midi = 4,

        [FileExtension("telrevan ", "telrevan")]
        TELREVAN = 5,

        [FileExtension("nyw ", "nyw")]
        NYW = 6,

        [FileExtension("wsk ", "wsk")]
        WSK = 7,

        [FileExtension("mp3 ", "mp3")]
        MP3 = 29,

        [FileExtension("idb ", "idb")]
        IDB = 32,

        [FileExtension("idb2", "idb2")]
        IDB2 = 10,

        [FileExtension("m4x ", "m4x")]
        M4X = 11,

        [FileExtension("m5x ", "m5x")]
        M5X = 12,

        [FileExtension("m7x ", "m7x")]
        M7X = 13,

        [FileExtension("t4x ", "t4x")]
        T4X = 14,

        [FileExtension("t5x ", "t5x")]
        T5X = 15,

        [FileExtension("t7x ", "t7x")]
        T7X = 16,

        [FileExtension("v4x ", "v4x")]
        V4X = 17,

        [FileExtension("v5x ", "v5x")]
        V5X = 18,

        [FileExtension("v6x ", "v6x")]
        V6X = 30,

        [FileExtension("v7x ", "v7x")]
        V7X = 19,

        [FileExtension("v8lx", "v8lx")]
        V8LX = 24,

        [FileExtension("vnx ", "vnx")]
        VNX = 28,

        [FileExtension("pct ", "pct")]
        PCT = 26,

        [FileExtension("ad5 ", "ad5")]
        AD5 = 27,

        [FileExtension("mdb ", "mdb")]
        MDB = 1,

        [FileExtension("md2 ", "md2")]
        MD2 = 33,

        [FileExtension("md3 ", "md3")]
        MD3 = 2,

        [FileExtension("t9x ", "t9x")]
        T9X = 21,

        [FileExtension("l8x ", "l8x")]
        L8X = 25,

        [FileExtension("s9x ", "s9x")]
        S9X = 20,

        [FileExtension("vix ", "vix")]
        VIX = 22,

        [FileExtension("vdx ", "vdx")]
        VDX = 23,

        // Names the tools use: one that respells or restates a member above shares its value.
        [FileExtension("adpc", "adpcm")]
        ADPCM = 35,
        /// <summary>
        /// Tags here are cut to four characters while the extension keeps its full length, as
        /// "chun" stands for "chunkmidi".
        /// </summary>
        [FileExtension("chun", "chunkmidi")]
        ChunkMidi = 36,
        /// <summary>
        /// TelrevanFile shares value 5 with TELREVAN and has no attribute of its own, so converting
        /// 5 back to a name may give either one.
        /// </summary>
        TelrevanFile = TELREVAN
    }
}
