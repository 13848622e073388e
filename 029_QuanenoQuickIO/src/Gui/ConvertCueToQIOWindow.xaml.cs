/*
 * Whenever the window's DataContext changes, every time-value and sample-count validation rule
 * stored in the window's resources gets a new ViewModelWrapper built around the new DataContext.
 */
namespace Quaneno.Quick_IO.Gui {
  using System.Collections;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;

  /// <summary>
  /// ConvertCueToQIOWindow.xaml の相互作用ロジック
  /// </summary>
  public partial class ConvertCueToQIOWindow : BaseWindow {
    public ConvertCueToQIOWindow() {
      this.InitializeComponent();

      this.DataContextChanged += (sender, args) => {
        foreach (var validationRule in this.Resources.Cast<DictionaryEntry>().Select(entry => entry.Value)
                   .OfType<ConvertCueToQioTimeIntegerValidationRule>()) {
          // The cast throws if the new DataContext is not a ViewModel. The sample rule reads the
          // file's sample rate through this wrapper.
          validationRule.ViewModelWrapper = new ViewModelWrapper((ViewModel)this.DataContext);
        }

        foreach (var validationRule in this.Resources.Cast<DictionaryEntry>().Select(entry => entry.Value)
                   .OfType<ConvertCueToQioSampleIntegerValidationRule>()) {
          validationRule.ViewModelWrapper = new ViewModelWrapper((ViewModel)this.DataContext);
        }
      };
    }
  }
}
