/*
 * Bindable option for a clear operation's fill value, which defaults to "0xFF". The value can be
 * snapshotted and restored so that a dialog edit can be undone.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Quaneno.Gui.Wpf.Core;

public class HexEditorClearViewModel: INotifyPropertyChanged
{
    private string _defaultValue;

    /// <summary>
    /// Snapshot taken by OptionInitialization and restored by OptionCancel. It is null until
    /// OptionInitialization first runs.
    /// </summary>
    private string _undoDefaultValue;

    public string DefaultValue
    {
        get => _defaultValue;
        set
        {
            _defaultValue = value;
            OnPropertyChanged();
        }
    }

    public HexEditorClearViewModel()
    {
        DefaultValue = "0xFF";
    }

    internal ByteProvider ByteProvider { get; set; }

    internal void OptionInitialization()
    {
        _undoDefaultValue = DefaultValue;
    }

    internal void OptionCancel()
    {
        DefaultValue = _undoDefaultValue;
    }

    /// <summary>
    /// Takes a new snapshot of the current value, so a later OptionCancel returns to the accepted
    /// value.
    /// </summary>
    internal void OptionVerify(string defaultValue = "")
    {
        OptionInitialization();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
