/*
 * Bindable padding options: a length text and a fill value text, with snapshot and restore so that
 * edits can be dropped. Call OptionInitialization before editing. OptionCancel puts both values
 * back, and OptionVerify keeps them by taking a new snapshot.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Quaneno.Gui.Wpf.Core;

public class HexEditorPaddingViewModel : INotifyPropertyChanged
{
    private string _length;

    private string _defaultValue;
    private string _undoLength;

    private string _undoDefaultValue;

    public string Length
    {
        get => _length;
        set
        {
            _length = value;
            OnPropertyChanged();
        }
    }

    public string DefaultValue
    {
        get => _defaultValue;
        set
        {
            _defaultValue = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Both defaults are kept as text: "4K" for the length and "0x00" for the default value.
    /// </summary>
    public HexEditorPaddingViewModel()
    {
        Length = "4K";
        DefaultValue = "0x00";
    }

    internal ByteProvider ByteProvider { get; set; }

    /// <summary>
    /// Both values are snapshotted together, so a cancel always restores them as a pair.
    /// </summary>
    internal void OptionInitialization()
    {
        _undoLength = Length;
        _undoDefaultValue = DefaultValue;
    }

    /// <summary>
    /// Without a prior OptionInitialization both snapshots are null, so cancelling sets both
    /// properties to null.
    /// </summary>
    internal void OptionCancel()
    {
        Length = _undoLength;
        DefaultValue = _undoDefaultValue;
    }

    /// <summary>
    /// Takes a new snapshot, so a later OptionCancel returns to the values accepted here.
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
