using Quaneno.QFan.Wpf.Model;

namespace Quaneno.QFan.Wpf.ViewModel.Option.LED
{
    /// <summary>
    /// The brightness of the addressable LEDs in percent.
    /// </summary>
    public class ViewModel_Brightness : LedOptionViewModelBase<int>
    {
        public ViewModel_Brightness(DataService service) : base(service)
        {
        }

        protected override int Read(DataItem item) => item.Brightness;

        protected override void Write(DataItem item, int value) => item.Brightness = value;
    }
}
