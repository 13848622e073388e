/*
 * Marks a single file resource as a WAV file. Its Equals rejects any object that is not also a
 * SingleWavResource, and its hash mixes in a fixed type string.
 */
namespace Quaneno.QCode.Compiler.Resources
{
    /// <summary>
    /// A WAV file to be encoded.
    /// </summary>
    class SingleWavResource : SingleFileResource
    {
        public SingleWavResource(string filename) : base(filename) { }

        public override bool Equals(object obj)
        {
            if (!(obj is SingleWavResource)) { return false; }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), "SingleWavResource".GetHashCode());
        }
    }
}
