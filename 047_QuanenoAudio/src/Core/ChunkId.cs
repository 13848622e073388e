/*
 * Chunk kinds of a RIFF-style file, each tagged by a DescriptionAttribute holding its
 * four-character chunk id. Most kinds come as a pair: the plain tag starts with a space and the
 * _Encrypt tag puts x in its place, e.g. " aif" and "xaif". Values are implicit from Info = 0, and
 * every pair sits on an even value with its _Encrypt member one above, as with Mark 20 and
 * Mark_Encrypt 21. The wave chunks fill two slots at a time (22–23 and 36–37), which keeps the
 * pattern, so one member added mid-list would shift every later pair off it.
 */
using System.ComponentModel;

namespace Quaneno.Audio.Core
{
    internal enum ChunkId
    {
        [DescriptionAttribute(" aif")]
        Info = 0,
        [DescriptionAttribute("xaif")]
        Info_Encrypt,
        [DescriptionAttribute(" dat")]
        Data,
        [DescriptionAttribute("xdat")]
        Data_Encrypt,
        [DescriptionAttribute(" tbl")]
        QioTable,
        [DescriptionAttribute("xtbl")]
        QioTable_Encrypt,
        [DescriptionAttribute(" sc0")]
        Scale0,
        [DescriptionAttribute("xsc0")]
        Scale0_Encrypt,
        [DescriptionAttribute(" sc1")]
        Scale1,
        [DescriptionAttribute("xsc1")]
        Scale1_Encrypt,
        [DescriptionAttribute(" otd")]
        OtpData,
        [DescriptionAttribute("xotd")]
        OtpData_Encrypt,
        [DescriptionAttribute(" sys")]
        SyncDatas,
        [DescriptionAttribute("xsys")]
        SyncDatas_Encrypt,
        [DescriptionAttribute(" syn")]
        SyncData,
        [DescriptionAttribute("xsyn")]
        SyncData_Encrypt,
        [DescriptionAttribute(" gms")]
        Gammas,
        [DescriptionAttribute("xgms")]
        Gammas_Encrypt,
        [DescriptionAttribute(" gma")]
        Gamma,
        [DescriptionAttribute("xgma")]
        Gamma_Encrypt,
        [DescriptionAttribute(" ctr")]
        Mark,
        [DescriptionAttribute("xctr")]
        Mark_Encrypt,

        //MS Wave File Format
        [DescriptionAttribute("fmt ")]
        WaveFormat,
        /// <summary>
        /// "fmt ", "cue ", "labl" and "adtl" are standard RIFF WAVE chunk ids; a short one ends
        /// with a space rather than starting with one.
        /// </summary>
        [DescriptionAttribute("cue ")]
        WaveCue,

        [DescriptionAttribute(" ses")]
        Sections,
        [DescriptionAttribute("xses")]
        Sections_Encrypt,

        [DescriptionAttribute(" sec")]
        Section,
        [DescriptionAttribute("xsec")]
        Section_Encrypt,

        [DescriptionAttribute(" seg")]
        Segments,
        [DescriptionAttribute("xseg")]
        Segments_Encrypt,

        [DescriptionAttribute(" env")]
        Envelopes,
        [DescriptionAttribute("xenv")]
        Envelopes_Encrypt,

        [DescriptionAttribute(" act")]
        Action,
        [DescriptionAttribute("xact")]
        Action_Encrypt,

        [DescriptionAttribute(" acb")]
        ActionBlock,
        [DescriptionAttribute("xacb")]
        ActionBlock_Encrypt,

        //MS Wave File Format
        [DescriptionAttribute("labl")]
        WaveLabel,
        [DescriptionAttribute("adtl")]
        WaveAssociatedData,

        //Version Limit
        [DescriptionAttribute(" tvl")]
        ToolVersionLimit,
        /// <summary>
        /// ToolVersionLimit and its _Encrypt member are 38 and 39, and the last pair,
        /// ReaderVersionLimit, is 40 and 41.
        /// </summary>
        [DescriptionAttribute("xtvl")]
        ToolVersionLimit_Encrypt,

        [DescriptionAttribute(" rvl")]
        ReaderVersionLimit,
        [DescriptionAttribute("xrvl")]
        ReaderVersionLimit_Encrypt,
    }
}
