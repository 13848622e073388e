using Miviria.ValneBex.ResourceManager.FileInformation;

namespace Miviria.ValneBex.ResourceManager.ActionConverter
{
    /// <summary>
    /// Base of the action file converters: converts one action file of the resource list.
    /// </summary>
    public abstract class ActionConverterBase
    {
        public abstract ResourceManagerErrorMsg Convert(ResourceFileInformation fileInfo);
    }
}
