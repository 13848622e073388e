using Quaneno.Assembly.ResourceConverter.Files;

namespace Quaneno.Assembly.ResourceConverter.FileFactoryFilter
{
    /// <summary>
    /// NY8 family: its resources carry no scale tables, so files are used as loaded.
    /// </summary>
    internal class Ny8Filter : AbstractFileFilter
    {
        public Ny8Filter(IFileFactory target)
            : base(target)
        {
        }
    }
}
