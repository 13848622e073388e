/*
 * Right-side mirror of the left slot, with the right image set and a left-hand margin instead of a
 * right-hand one.
 */
namespace Quaneno.QFan.Wpf.ViewModel.IOMapping
{
  public class LEDString_R : LEDViewModel
  {
    public LEDString_R()
    {
      // Used starts as None and its setter ignores unchanged values, so without this line Source
      // would stay null.
      Source = NoneImage;
      Margin = new System.Windows.Thickness(18, 0, 0, 0);
    }
    public override string DetectImages
    {
      get { return @"/Quaneno.QFan.Wpf;component/View/IOMapping/Resources/DetectR.png"; }
    }
    public override string NoneImage
    {
      get { return @"/Quaneno.QFan.Wpf;component/View/IOMapping/Resources/NoneR.png"; }
    }
    public override string LEDImage
    {
      get { return @"/Quaneno.QFan.Wpf;component/View/IOMapping/Resources/LEDR.png"; }
    }
  }
}
