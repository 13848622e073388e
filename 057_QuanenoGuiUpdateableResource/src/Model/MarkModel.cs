/*
 * A section with no file behind it: alignment and padding are always 0, memory size is always
 * null, and SetMemorySize discards its value.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model
{
    public class MarkModel : ObservableObject, ISectionModel
    {
        public int Alignment => 0;
        public int Padding => 0;
        public long? MemorySize => null;
        public void SetMemorySize(long? value)
        { }
    }
}
