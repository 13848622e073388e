using Quaneno.Chips.Gui.MaskOptionWindows.Common;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    public partial class HwOptionNy8ViewModelBase : AbstractHwOptionViewModel
    {
    }
}
