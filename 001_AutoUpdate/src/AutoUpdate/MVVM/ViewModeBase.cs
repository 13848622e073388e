namespace AutoUpdate.MVVM
{
    /// <summary>
    /// Base of the updater's view models (RaisePropertyChanged from MVVM Light).
    /// </summary>
    internal abstract class ViewModeBase : GalaSoft.MvvmLight.ViewModelBase
    {
    }
}
