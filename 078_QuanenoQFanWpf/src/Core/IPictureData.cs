/*
 * Implemented by types that expose a read-only PictureFile flag; no setter is required.
 */
namespace Quaneno.QFan.Wpf.Core
{
    public interface IPictureData
    {
        bool PictureFile { get; }
    }
}
