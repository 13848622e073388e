namespace Quaneno.Audio.Encode.NY3
{
    /// <summary>
    /// Kind of a run of samples in the NY3 event encoding. Excitation and NonExcitation are the
    /// long runs above and below the midpoint (0 and 1, as Preprocess sets them for later runs);
    /// ExSound is a short run between them (-1, the sign MergeFlag leaves alone).
    /// </summary>
    internal enum EvDataType
    {
        ExSound = -1,
        Excitation = 0,
        NonExcitation = 1,
    }
}
