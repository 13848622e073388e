namespace Quaneno.Bin.Html
{
    /// <summary>
    /// One section of a bin file (voice, mute, melody, sentence step...), whose options are read
    /// the same way as file options.
    /// </summary>
    interface ISectionItem : IGetOptionable
    {
    }
}
