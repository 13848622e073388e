/*
 * Bindable state for one menu or toolbar entry: title, tooltips, visibility, enabled flag, command
 * and key gesture. Each notifying setter raises PropertyChanged with the caller's property name
 * through OnPropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Gui.Wpf.Core;

public class ContextMenuItem : INotifyPropertyChanged
{
    private bool _isEnabled;
    private ICommand _command;
    private string _toolBarToolTip;
    private string _toolTip;
    private string _title;
    private Visibility _visibility;

    public string Title
    {
        get => _title;
        set
        {
            _title = value;
            OnPropertyChanged();
        }
    }
    public string ToolTip
    {
        get => _toolTip;
        set
        {
            _toolTip = value;
            OnPropertyChanged();
        }
    }
    public string ToolBarToolTip
    {
        get => _toolBarToolTip;
        set
        {
            _toolBarToolTip = value;
            OnPropertyChanged();
        }
    }
    public Visibility Visibility
    {
        get => _visibility;
        set
        {
            _visibility = value;
            OnPropertyChanged();
        }
    }
    /// <summary>
    /// IsEnabled and Command raise PropertyChanged only when the value actually changes, with
    /// Command compared by reference. The string and Visibility setters raise it on every
    /// assignment, even when the value is the same.
    /// </summary>
    public bool IsEnabled
    {
        get => _isEnabled;
        set
        {
            if (_isEnabled != value)
            {
                _isEnabled = value;
                OnPropertyChanged();
            }
        }
    }
    public ICommand Command
    {
        get => _command;
        set
        {
            if (!ReferenceEquals(_command, value))
            {
                _command = value;
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// CommandParameter and InputGesture are plain auto-properties, so later changes to them raise
    /// no PropertyChanged.
    /// </summary>
    public object CommandParameter { get; set; }
    public InputGesture InputGesture { get; set; }

    /// <summary>
    /// Computed on each read. A KeyGesture yields its display string, for example "Ctrl+N"; any
    /// other gesture, or null, yields an empty string. No change notification is raised for it.
    /// </summary>
    public string InputGestureText => InputGesture is KeyGesture keyGesture ? keyGesture.DisplayString : string.Empty;

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
