namespace Quaneno.Audio.Idb3
{
    /// <summary>
    /// Head and tail encoding of a sub-patch for each chip family (EncodingFactor element); a null
    /// family has no setting.
    /// </summary>
    public class EncodingFactor
    {
        public HeadTailEncodingFactor IxbeZoEncodingFactor { get; set; }

        public HeadTailEncodingFactor NY6EncodingFactor { get; set; }

        public HeadTailEncodingFactor NY7EncodingFactor { get; set; }

        public HeadTailEncodingFactor NXPEncodingFactor { get; set; }
    }

    /// <summary>
    /// Encoding names of the head and the tail wave, as written in the XML (e.g. "PCM", "ADPCM5").
    /// </summary>
    public class HeadTailEncodingFactor
    {
        public string HeadEncodingFactor { get; set; } = string.Empty;

        public string TailEncodingFactor { get; set; } = string.Empty;
    }
}
