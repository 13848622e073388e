/*
 * Colour depth choices for image import: mono, 8 colours, 27 colours or full colour.
 */
namespace Quaneno.QFan.Wpf.ViewModel.ImportImage {
    public enum ColorMode {
        Mono,
        Color8,
        Color27,
        Full
    }
}
