using Quaneno.Core;

namespace Miviria.Config.Core
{
    /// <summary>
    /// The chip configuration wizard as the IDE host opens it: the host sets the mask ROM and the
    /// client name before showing it, and reads them back when it closes. (Part of the host's
    /// configuration core; it lives with the wizards because it names the library's IMaskRom.)
    /// </summary>
    public interface IWizardWindow
    {
        IMaskRom MaskRom { get; set; }

        string ClientName { get; set; }

        int StartPageIndex { get; set; }
    }
}
