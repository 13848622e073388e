/*
 * Selects the active painting tool: pen, pipette colour picker or paint bucket fill.
 */
namespace Quaneno.QFan.Wpf.ViewModel.ImportImage {
    public enum PaintingMode {
        Pen,
        Pipette,
        PaintBucket
    }
}
