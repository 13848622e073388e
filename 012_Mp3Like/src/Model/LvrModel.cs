/*
 * Bindable state for one LVR entry: its LvrTypes value, whether it is the default and whether it
 * is flagged as a warning; each setter raises PropertyChanged on every assignment, changed or not.
 */
using GalaSoft.MvvmLight;
using Quaneno.Mp3Like.Core.Enums;

namespace Mp3Like.Model
{
  public class LvrModel : ObservableObject
  {
    private bool _isDefault;

    private bool _isWarning;

    private LvrTypes _lvrType;

    public bool IsDefault
    {
      get
      {
        return _isDefault;
      }
      set
      {
        _isDefault = value;
        RaisePropertyChanged("IsDefault");
      }
    }

    public bool IsWarning
    {
      get
      {
        return _isWarning;
      }
      set
      {
        _isWarning = value;
        RaisePropertyChanged("IsWarning");
      }
    }

    public LvrTypes LvrType
    {
      get
      {
        return _lvrType;
      }
      set
      {
        _lvrType = value;
        RaisePropertyChanged("LvrType");
      }
    }
  }
}
