/*
 * Eight compass directions in clockwise order starting from NorthWest. None comes last, so the
 * values 0 to 7 are always real directions.
 */
namespace Quaneno.QFan.Wpf.ViewModel.PictureEditor {
    enum Direction { 
        NorthWest,
        North,
        NorthEast,
        East,
        EastSouth,
        South,
        SouthWest,
        West,
        None
    }
}
