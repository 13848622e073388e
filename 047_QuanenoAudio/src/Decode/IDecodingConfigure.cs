namespace Quaneno.Audio.Decode
{
    /// <summary>
    /// What a voice decoder decodes: an encoded source file or raw encoded data; the decoder is
    /// chosen by the concrete configuration type.
    /// </summary>
    public interface IDecodingConfigure
    {
    }
}
