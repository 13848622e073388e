/*
 * One LED slot in the I/O mapping view: Used holds the assigned LEDNO, and each change of it picks
 * one of three subclass-supplied image paths for Source. The slot exposes WPF mouse and drag-drop
 * commands. Dragging packs the slot itself into a DataObject under the "Object" key. The drop
 * target then swaps Used values with the dragged slot. DragOver refuses any move that would put
 * Detect on a slot whose CanDetectPin is false. A mouse press is only forwarded to MouseDownEvent
 * subscribers, which decide what it means.
 */
using Quaneno.Util;
using Quaneno.QFan.Wpf.Service;
using System.Windows.Input;

namespace Quaneno.QFan.Wpf.ViewModel.IOMapping
{
  public abstract class LEDViewModel : GalaSoft.MvvmLight.ViewModelBase
  {
    #region Property
    private string _Source;
    #endregion
    #region Index
    private LEDNO _Index = LEDNO.None;
    public LEDNO Used
    {
      get { return _Index; }
      set
      {
        if (_Index != value)
        {
          _Index = value;
          RaisePropertyChanged(() => this.Used);
          RaisePropertyChanged(() => this.Text);
          // Source is recomputed after the notifications, so the image always follows the new Used
          // value.
          Source = GetSource(value);
        }
      }
    }
    private string GetSource(LEDNO uesd)
    {
      // Detect is tested first, so it gets its own image whatever its numeric value is.
      if (uesd == LEDNO.Detect)
      {
        return DetectImages;
      }
      // None and any other value at or below zero show the empty image; every positive LED number
      // shows the assigned image.
      if ((int)uesd <= 0)
      {
        return NoneImage;
      }
      return LEDImage;
    }
    /// <summary>
    /// Text has no field of its own, which is why the Used setter also raises a change for it.
    /// </summary>
    public string Text { get { return Used.GetDescription(); } }
    #endregion

    #region Source
    public string Source
    {
      get { return _Source; }
      protected set
      {
        if (_Source != value)
        {

          _Source = value;
          RaisePropertyChanged(() => this.Source);
        }
      }
    }

    #endregion

    #region MouseDown
    public event System.Action<LEDViewModel> MouseDownEvent;

    /// <summary>
    /// The command is built on first read and then reused, so bindings always get the same
    /// instance.
    /// </summary>
    public ICommand MouseDownCommand { get { return _MouseDownCommand ?? (_MouseDownCommand = new GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.Input.MouseButtonEventArgs>(OnMouseDown)); } }
    private ICommand _MouseDownCommand;

    private void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
    {
      if (MouseDownEvent != null)
      {
        MouseDownEvent(this);
      }
    }
    #endregion

    #region MouseMove
    public ICommand MouseMoveCommand { get { return _MouseMoveCommand ?? (_MouseMoveCommand = new GalaSoft.MvvmLight.Command.RelayCommand<MouseEventArgs>(OnMouseMove)); } }
    private ICommand _MouseMoveCommand;

    private void OnMouseMove(System.Windows.Input.MouseEventArgs e)
    {
      if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
      {
        try
        {
          System.Windows.DataObject send = new System.Windows.DataObject();
          send.SetData("Object", this);
          // The cast needs the event source to be a UserControl; DoDragDrop does not return until
          // the drag ends, and the drop target reads this slot back under the "Object" key.
          System.Windows.DragDrop.DoDragDrop((System.Windows.Controls.UserControl)e.Source, send, System.Windows.DragDropEffects.Move);
        }
        catch
        {
        }
      }
    }

    #endregion

    #region GiveFeedback
    public ICommand GiveFeedbackCommand { get { return _GiveFeedbackCommand ?? (_GiveFeedbackCommand = new GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.GiveFeedbackEventArgs>(OnGiveFeedback)); } }
    private ICommand _GiveFeedbackCommand;

    private void OnGiveFeedback(System.Windows.GiveFeedbackEventArgs e)
    {
      // When the drop target set Effects to None, the No cursor shows that the move is refused;
      // otherwise WPF's default drag cursors are used.
      if (e.Effects == System.Windows.DragDropEffects.None)
      {
        System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.No);
      }
      else
      {
        e.UseDefaultCursors = true;
      }
      e.Handled = true;
    }

    #endregion

    #region DragOver
    public ICommand DragOverCommand { get { return _DragOverCommand ?? (_DragOverCommand = new GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.DragEventArgs>(OnDragOver)); } }
    private ICommand _DragOverCommand;
    private void OnDragOver(System.Windows.DragEventArgs e)
    {
      var data = e.Data.GetData("Object") as LEDViewModel;
      if (data != null)
      {
        // Detect may only land on slots that allow a detect pin, whether dropped here or swapped
        // back into the source slot.
        if ((data.Used == LEDNO.Detect && !CanDetectPin) || (Used == LEDNO.Detect && !data.CanDetectPin))
        {
          e.Effects = System.Windows.DragDropEffects.None;
        }
        else
        {
          e.Effects = System.Windows.DragDropEffects.Move;
        }
      }
      // The event is marked handled even when the payload is not a slot, and in that case Effects
      // is left as it came in.
      e.Handled = true;
    }

    #endregion

    #region Drop
    public ICommand DropCommand { get { return _DropCommand ?? (_DropCommand = new GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.DragEventArgs>(OnDrop)); } }
    private ICommand _DropCommand;

    private void OnDrop(System.Windows.DragEventArgs e)
    {
      var data = e.Data.GetData("Object") as LEDViewModel;
      if (data != null)
      {
        // The two values are swapped, so each assignment raises its own Used change. Example:
        // dropping a slot holding 3 onto a slot holding None gives this slot 3 and the source
        // None; dropping a slot onto itself changes nothing.
        var ori = Used;
        Used = data.Used;
        data.Used = ori;
      }
      e.Handled = true;
    }
    #endregion

    /// <summary>
    /// Defaults to true; in this class it is read only by OnDragOver when a Detect value is being
    /// moved.
    /// </summary>
    public bool CanDetectPin { get; set; } = true;
    /// <summary>
    /// A plain property with no change notification, so subclasses set it in their constructors
    /// before any binding reads it.
    /// </summary>
    public System.Windows.Thickness Margin { get; set; } = new System.Windows.Thickness(0, 0, 0, 0);

    public abstract string DetectImages { get; }
    public abstract string NoneImage { get; }
    public abstract string LEDImage { get; }
  }
}
