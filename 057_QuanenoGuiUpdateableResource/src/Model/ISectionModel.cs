/*
 * Alignment and padding are read-only, while the nullable MemorySize is set through SetMemorySize.
 */
namespace Quaneno.Gui.UpdateableResource.Model
{
    public interface ISectionModel
    {
        int Alignment { get; }
        int Padding { get; }
        long? MemorySize { get; }
        void SetMemorySize(long? value);
    }
}
