/*
 * Adapts a decoded Scale to IScale, taking its ScaleVer as the ID and its Data array as the table.
 */
namespace Quaneno.Assembly.ResourceConverter.Files
{
    using Quaneno.Audio.Core;

    internal class ScaleWrapper : IScale
    {
        public ScaleWrapper(Scale scale)
        {
            this.ID = scale.ScaleVer;
            this.Table = scale.Data;
        }

        public int ID { get; private set; }

        public byte[] Table { get; private set; }
    }
}
