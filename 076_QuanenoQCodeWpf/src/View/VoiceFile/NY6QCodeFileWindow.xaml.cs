/*
 * Code-behind for a dialog listing audio files in a data grid that files can be dropped onto. A
 * drag carrying file data shows a marker line across the second column, snapped by GetY to the
 * nearest row boundary, which also sets InsertOffset. The line follows the pointer in
 * FileName_DragOver while visible and is hidden on drop, on leave or when the drag enters the
 * line. CanDrop, set on drag enter, decides whether FileName_GiveFeedback forces the no-drop
 * cursor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Quaneno.QCode.Wpf.ViewModel.VoiceFile;

namespace Quaneno.QCode.Wpf.View.VoiceFile
{
  /// <summary>NY6QCodeFileWindow.xaml の相互作用ロジック</summary>
  [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix", Justification = "型名は決定されています")]
  public partial class NY6QCodeFileWindow
  {
    private bool CanDrop { get; set; } = true;

    public NY6QCodeFileWindow()
    {
      this.InitializeComponent();
    }

    protected override void OnSourceInitialized( EventArgs e )
    {
      // DataContext has to be an IAudioFileCollectionViewModel by now, as a null from the as-cast
      // would throw; each ScrollToView then brings the grid's selected row into view.
      base.OnSourceInitialized( e );
      ( this.DataContext as IAudioFileCollectionViewModel ).ScrollToView += () => { this.dataGrid.ScrollIntoView( this.dataGrid.SelectedItem ); };
    }

    private void Button_Click( object sender, RoutedEventArgs e )
    {
      // For a window shown with ShowDialog, this closes it and ShowDialog returns true.
      this.DialogResult = true;
    }

    private void DataGridCell_MouseEnter( object sender, System.Windows.Input.MouseEventArgs e )
    {
      var cell = sender as DataGridCell;
      // Edit mode is entered on hover only for cells that are editable and focusable, and
      // MouseLeave ends it for any cell.
      if ( cell != null && !cell.IsReadOnly && cell.Focusable )
      {
        cell.IsEditing = true;
      }
    }

    private void DataGridCell_MouseLeave( object sender, System.Windows.Input.MouseEventArgs e )
    {
      var cell = sender as DataGridCell;
      if ( cell != null )
      {
        cell.IsEditing = false;
      }
    }

    private void ClearFocus()
    {
      // Keyboard focus is cleared only when a DataGridCell has it, so other focused elements keep
      // focus after a drop.
      if ( System.Windows.Input.FocusManager.GetFocusedElement( this ) is DataGridCell )
      {
        System.Windows.Input.Keyboard.ClearFocus();
      }
    }

    private void DataGrid_Drop( object sender, DragEventArgs e )
    {
      if ( System.Windows.Input.FocusManager.GetFocusedElement( this ) != null )
      {
        this.ClearFocus();
      }
    }

    private void HeaderOnDragEnter( object sender, DragEventArgs e )
    {
      // A drag without file data entering the header is the only case that sets CanDrop to false.
      this.CanDrop = e.Data.GetDataPresent( DataFormats.FileDrop );
    }

    private void MarkingLine_DragEnter( object sender, DragEventArgs e )
    {
      this.MarkingLine.Visibility = Visibility.Hidden;
    }

    private void FileName_GiveFeedback( object sender, System.Windows.GiveFeedbackEventArgs e )
    {
      if ( !this.CanDrop )
      {
        System.Windows.Input.Mouse.SetCursor( System.Windows.Input.Cursors.No );
        e.Handled = true;
      }
    }

    private void FileName_DragOver( object sender, DragEventArgs e )
    {
      if ( this.MarkingLine.Visibility == Visibility.Visible )
      {
        this.MarkingLine.Y1 = this.MarkingLine.Y2 = this.GetY( e.GetPosition( this.dataGrid ) );
      }
    }

    private void FileName_Drop( object sender, DragEventArgs e )
    {
      this.MarkingLine.Visibility = Visibility.Hidden;
      if ( System.Windows.Input.FocusManager.GetFocusedElement( this ) != null )
      {
        this.ClearFocus();
      }
    }

    private void FileName_DragEnter( object sender, DragEventArgs e )
    {
      if ( e.Data.GetDataPresent( DataFormats.FileDrop ) )
      {
        // The line begins 2 px right of column 0 and ends 2 px short of column 1's right edge, so
        // the grid needs two or more columns.
        this.MarkingLine.X1 = this.dataGrid.Columns[ 0 ].ActualWidth + 2;
        this.MarkingLine.X2 = this.MarkingLine.X1 + this.dataGrid.Columns[ 1 ].ActualWidth - 2;

        this.MarkingLine.Y1 = this.MarkingLine.Y2 = this.GetY( e.GetPosition( this.dataGrid ) );
        this.MarkingLine.Visibility = Visibility.Visible;

        this.CanDrop = true;
      }
      else
      {
        this.CanDrop = true;
      }
    }

    private void FileName_DragLeave( object sender, DragEventArgs e )
    {
      this.MarkingLine.Visibility = Visibility.Hidden;
    }

    public static readonly DependencyProperty InsertOffsetProperty = DependencyProperty.Register(
      "InsertOffset", typeof( int ), typeof( NY6QCodeFileWindow ), new PropertyMetadata( 0 ) );

    public int InsertOffset
    {
      get => (int)this.GetValue( InsertOffsetProperty );
      set => this.SetValue( InsertOffsetProperty, value );
    }

    /// <summary>
    /// Turns the pointer's distance below a 40 px offset into a row count, rounds it to the nearest
    /// boundary and returns that boundary's Y. With RowHeight 20 and p.Y 75, py is 1.75,
    /// newRowIndex is 2, InsertOffset is 1 and the result is 80. With p.Y 62, py is 1.1, the index
    /// is 1, the offset is 0 and the result is 60.
    /// </summary>
    private double GetY( System.Windows.Point p )
    {
      var py = ( ( p.Y - 40 ) / this.dataGrid.RowHeight );
      var newRowIndex = (int)( py + 0.5 );
      // The offset is 1 if rounding moved past the truncated row to the boundary below it, and 0
      // otherwise.
      this.InsertOffset = newRowIndex - (int)py;
      return newRowIndex * this.dataGrid.RowHeight + 40;
    }
  }
}
