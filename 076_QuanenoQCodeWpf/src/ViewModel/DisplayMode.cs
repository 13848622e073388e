/*
 * Lists number display modes. Each member's value equals its radix, for example Hex is 0x10, which
 * is 16.
 */
namespace Quaneno.QCode.Wpf.ViewModel
{
    public enum DisplayMode
    {
        Hex = 0x10,
        Dec = 10,
        Binary = 2
    }
}
