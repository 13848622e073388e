using Quaneno.Assembly.ResourceConverter.Files;

namespace Quaneno.Assembly.ResourceConverter.FileFactoryFilter
{
    /// <summary>
    /// TELTENIX family: its resources carry no scale tables, so files are used as loaded.
    /// </summary>
    internal class TelteNixFilter : AbstractFileFilter
    {
        public TelteNixFilter(IFileFactory target)
            : base(target)
        {
        }
    }
}
