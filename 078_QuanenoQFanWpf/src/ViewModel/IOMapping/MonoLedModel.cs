/*
 * Pairs a chip pin with the LED view model drawn for it, and supplies left and right LED variants
 * that differ only in the image paths they return. Each variant starts on its disabled image until
 * its state changes.
 */
using Quaneno.QFan.Wpf.Core;

namespace Quaneno.QFan.Wpf.ViewModel.IOMapping
{
	public class MonoLedModel : GalaSoft.MvvmLight.ViewModelBase
	{
		public MonoLedModel(ChipPin pin)
		{
			Pin = pin;
		}



		public ChipPin Pin { get; }

		public LEDViewModel LED { get; set; }
	}

	public class MonoLED_L : LEDViewModel
	{
		public MonoLED_L()
		{
			// NoneImage is virtual, so this class's disabled image is used even though the call
			// runs inside the constructor.
			Source = NoneImage;
		}
		public override string DetectImages => "/Quaneno.QFan.Wpf;component/View/IOMapping/Resources/DetectL.png";

		public override string NoneImage => "/Quaneno.QFan.Wpf;component/View/IOMapping/Resources/MonoLED_L_Disable.png";

		public override string LEDImage => "/Quaneno.QFan.Wpf;component/View/IOMapping/Resources/MonoLED_L.png";
	}

	public class MonoLED_R : LEDViewModel
	{
		public MonoLED_R()
		{
			Source = NoneImage;
		}
		public override string DetectImages => "/Quaneno.QFan.Wpf;component/View/IOMapping/Resources/DetectR.png";

		public override string NoneImage => "/Quaneno.QFan.Wpf;component/View/IOMapping/Resources/MonoLED_R_Disable.png";

		public override string LEDImage => "/Quaneno.QFan.Wpf;component/View/IOMapping/Resources/MonoLED_R.png";
	}
}
