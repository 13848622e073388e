/*
 * Code-behind for a toolbar that hands its data context to a validator and, when a combo box
 * reports a new validation error, redisplays the bound source value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Resources;
using System.Windows.Threading;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Gui
{
  public partial class ToolBarPanel
  {
    public ToolBarPanel()
    {
      InitializeComponent();
      // A non-ViewModel data context throws on this cast.
      DataContextChanged += (sender, args) => { validator.ViewModel = (ViewModel) DataContext; };
    }

    private void ValidationOnError(object sender, ValidationErrorEventArgs e)
    {
      var comboBox = sender as ComboBox;
      if (e.Action != ValidationErrorEventAction.Added) return;
      // Deferred to Render priority so the refresh runs after the current validation pass.
      comboBox?.Dispatcher.BeginInvoke(new System.Action(() => { BindingOperations.GetBindingExpressionBase(comboBox, Selector.SelectedValueProperty)?.UpdateTarget(); }), DispatcherPriority.Render);
    }
  }
}
