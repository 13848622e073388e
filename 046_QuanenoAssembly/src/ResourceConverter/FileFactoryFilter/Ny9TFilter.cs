using Quaneno.Assembly.ResourceConverter.Files;

namespace Quaneno.Assembly.ResourceConverter.FileFactoryFilter
{
    /// <summary>
    /// NY9T family: its resources carry no scale tables, so files are used as loaded.
    /// </summary>
    internal class Ny9TFilter : AbstractFileFilter
    {
        public Ny9TFilter(IFileFactory target)
            : base(target)
        {
        }
    }
}
