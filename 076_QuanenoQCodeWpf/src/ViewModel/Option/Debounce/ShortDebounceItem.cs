/*
 * Pairs one IoPin with a Checked flag that notifies on change, so a checklist row can bind Text
 * and Checked; Text is null when the pin is null.
 */
using Quaneno.QCode.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Debounce
{
  public class ShortDebounceItem : ViewModelBase
  {
    private bool _checked = false;

    public ShortDebounceItem(IoPin pin)
    {
      this.Pin = pin;
    }

    public IoPin Pin { get; }
    public string Text => this.Pin?.ToString();

    public bool Checked
    {
      get { return this._checked; }
      set
      {
        if (this._checked != value)
        {
          this._checked = value;
          this.RaisePropertyChanged("Checked");
        }
      }
    }
  }
}
