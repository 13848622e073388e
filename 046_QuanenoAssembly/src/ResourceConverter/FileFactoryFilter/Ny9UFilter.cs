using Quaneno.Assembly.ResourceConverter.Files;

namespace Quaneno.Assembly.ResourceConverter.FileFactoryFilter
{
    /// <summary>
    /// NY9U family (NY9T2, NY9L): its resources carry no scale tables, so files are used as loaded.
    /// </summary>
    internal class Ny9UFilter : AbstractFileFilter
    {
        public Ny9UFilter(IFileFactory target)
            : base(target)
        {
        }
    }
}
