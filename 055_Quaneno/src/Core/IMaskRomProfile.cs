/*
 * A small mask ROM view: its chip family and a hardware-function support check.
 */
namespace Quaneno.Core
{
    public interface IMaskRomProfile
    {
        ChipFamily Family { get; }
        bool Supports(HardwareFunction function);
    }
}
