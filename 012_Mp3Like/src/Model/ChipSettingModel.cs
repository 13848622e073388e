/*
 * Bindable holder for a chip name and a project path; each setter stores the value and raises
 * PropertyChanged on every assignment, even when the value is unchanged.
 */
using GalaSoft.MvvmLight;

namespace Mp3Like.Model
{
  public class ChipSettingModel : ObservableObject
  {
    public const string DefaultPath = "Default";

    private string _chipName;

    private string _projectPath;

    public string ChipName
    {
      get
      {
        return _chipName;
      }
      set
      {
        _chipName = value;
        RaisePropertyChanged("ChipName");
      }
    }

    public string ProjectPath
    {
      get
      {
        return _projectPath;
      }
      set
      {
        _projectPath = value;
        RaisePropertyChanged("ProjectPath");
      }
    }
  }
}
