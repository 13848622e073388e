/*
 * Left-side LED slot that supplies the left image set for the detect, empty and assigned states,
 * and starts out showing the empty image.
 */
namespace Quaneno.QFan.Wpf.ViewModel.IOMapping
{
  public class LEDString_L : LEDViewModel
  {
    public LEDString_L()
    {
      // Used starts as None and its setter ignores unchanged values, so Source must be set here or
      // it stays null.
      Source = NoneImage;
      Margin = new System.Windows.Thickness(0, 0, 18, 0);
    }
    public override string DetectImages
    {
      get { return @"/Quaneno.QFan.Wpf;component/View/IOMapping/Resources/DetectL.png"; }
    }
    public override string NoneImage
    {
      get { return @"/Quaneno.QFan.Wpf;component/View/IOMapping/Resources/NoneL.png"; }
    }
    public override string LEDImage
    {
      get { return @"/Quaneno.QFan.Wpf;component/View/IOMapping/Resources/LEDL.png"; }
    }
  }
}
