/*
 * Selects whether the LED grid uses a normal layout or a symmetric layout.
 */
namespace Quaneno.QFan.Wpf.ViewModel.PictureEditor
{
    public enum LedGridType
    {
        Normal,
        Symmetry,
    }
}
