/*
 * Feeds a tree control with register rows. The control calls GetChildren and HasChildren,
 * top-level rows are created from RegTable on request, and each row builds its child rows once, in
 * its constructor, from the register's own children. Each row keeps a hex text of the register
 * value and refreshes it on the UI dispatcher whenever the register reports a change.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using GalaSoft.MvvmLight.CommandWpf;

using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.Utils;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.Debug;


namespace Quaneno.QCode.Wpf.ViewModel
{

    public class RegisterViewModel : GalaSoft.MvvmLight.ViewModelBase, Aga.Controls.Tree.ITreeModel
    {
        public  RegisterColleciton                  RegTable { get; set; }
        
        private IList<RegisterItemViewModel>        Items { get; } = new List<RegisterItemViewModel>();

        #region	ITreeModel	inherited methods

        /// <summary>
        /// A null parent is a request for the root rows: every such call creates a fresh row for
        /// each register in RegTable and also appends it to Items. For a register row, its prebuilt
        /// Children are returned instead.
        /// </summary>
        public  System.Collections.IEnumerable  GetChildren(object parent)
        {
            // With no table there are no rows, and the iterator ends without yielding anything.
            if(RegTable == null) { yield break; }

            RegisterItemViewModel vm = parent as RegisterItemViewModel;
            
            if(parent == null)
            {
                foreach(RegisterItem reg in RegTable)
                {
                    var viewModel = new RegisterItemViewModel(reg);
                    Items.Add(viewModel);
                    yield return viewModel;
                }
            }
            else if(vm != null)
            {
                foreach(var child in vm.Children) { yield return child; }
            }
        }
        /// <summary>
        /// Only a register row with at least one child reports children; any other object gives
        /// false.
        /// </summary>
        public  bool    HasChildren(object parent)
        {
            RegisterItemViewModel vm = parent as RegisterItemViewModel;

            if(vm != null) { return vm.Children.Count > 0; }

            return false;
        }
        #endregion
    }

    internal class  RegisterItemViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        public  IList<RegisterItemViewModel>    Children { get; } = new List<RegisterItemViewModel>();

        public RegisterItemViewModel(RegisterItem item)
        {
            Register = item;
            // Data is filled here only for registers that have a Parent. Top-level rows keep an
            // empty Data until the register raises OnValueChangde.
            if(item.Parent != null) { Data = ConvertToString(Value); }
            // The update runs through the application dispatcher, so bindings see Data change on
            // the UI thread.
            item.OnValueChangde += (e) => App.Current.Dispatcher.Invoke(() => { Data = ConvertToString(Value); });
            foreach(var child in item.Children) { Children.Add(new RegisterItemViewModel(child)); }
        }

        public RegisterItem Register { get; set; }
        public string       Name { get { return Register.Name; } }
        private static string ConvertToString(int value)
        {
            // Produces upper-case hex padded to at least two digits: 10 gives "0x0A" and 300 gives
            // "0x12C". Negative values print as eight-digit two's complement, so -1 gives
            // "0xFFFFFFFF".
            return $"0x{Convert.ToString(value, 16).PadLeft(2, '0').ToUpper()}";
        }
        private string      _Data = string.Empty;
        public string       Data
        {
            get
            {
                return _Data;
            }
            set
            {
                if(_Data != value)
                {
                    _Data = value;
                    RaisePropertyChanged("Data");
                }
            }
        }

        public int  Value { get { return Register.Value; } }
    }
}
