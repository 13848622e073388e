/*
 * Chooses between a left and a right arrangement for the IO mapping view models.
 */
namespace Quaneno.QFan.Wpf.ViewModel.IOMapping {
    enum LayoutType {
        Left,
        Right
    }
}
