/*
 * A section with no file or size of its own: alignment and padding read 0, memory size reads null,
 * and SetMemorySize ignores its argument.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model
{
    public class MuteModel : ObservableObject, ISectionModel
    {
        public int Alignment => 0;
        public int Padding => 0;
        public long? MemorySize => null;
        public void SetMemorySize(long? value)
        { }
    }
}
