/*
 * Base for commands raised by a combo box validation error. CanExecute keeps the event's
 * ValidationErrorEventArgs. Execute reads the box's selected item through reflection, disables the
 * box while the subclass's InternalExecute runs, and then shows the error message. Nothing happens
 * unless the source is an enabled ComboBox.
 */
using System;
using System.Linq;
using System.Reflection;

using System.Windows;
using System.Windows.Controls;

using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
  internal abstract class Abstract_ValidationFileRaisedCommand : Abstract_EventArg_WindowCommand
  {
    #region Properties

    protected internal ValidationErrorEventArgs ValidationErrorEventArgs { get; protected set; }
    protected string SelectedValue { get; private set; }
    #endregion

    #region Constructor
    protected Abstract_ValidationFileRaisedCommand(ViewModel viewModel) : base(viewModel) 
    {}
    #endregion

    #region Methods
    protected sealed override void Execute()
    {
      var comboEdit = ValidationErrorEventArgs.OriginalSource as ComboBox;
      if (null != comboEdit && comboEdit.IsEnabled)
      {
        SelectedValue = string.Empty;
        // InternalSelectedItem is a non-public property found by reflection. Only a value of type
        // Tuple<string, BaseOption<ToneFileInfo>> counts, and its first item becomes
        // SelectedValue, which otherwise stays empty.
        var editValue = comboEdit.GetType().GetProperties(BindingFlags.NonPublic | BindingFlags.Instance).Where( (property) => property.Name == "InternalSelectedItem" && property.GetValue(comboEdit, null) is Tuple<string, BaseOption<ToneFileInfo>> ).ToList(); 
        foreach (PropertyInfo eachValue in editValue)
        {
          SelectedValue = ((Tuple<string, BaseOption<ToneFileInfo>>)eachValue.GetValue(comboEdit, null)).Item1;
        }
        comboEdit.IsEnabled = false;
        InternalExecute();
        comboEdit.IsEnabled = true;
        MessageBoxFactory.ErrorMessageBoxShow(ValidationErrorEventArgs.Error.Exception.Message, MessageBoxButton.OK );
      }
    }
    protected override bool CanExecute()
    {
      ValidationErrorEventArgs = this.EventArgs as ValidationErrorEventArgs;
      return null != ValidationErrorEventArgs;
    }

    protected abstract void InternalExecute();
    #endregion 
  }  
}
