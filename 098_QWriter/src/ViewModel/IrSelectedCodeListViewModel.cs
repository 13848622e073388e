/*
 * Backs a dialog for choosing an IRSelectedCode. The list holds every enum value except AIsBc, the
 * current choice starts at the value passed in, and OkCommand sets DialogResult true.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Q_Writer.ViewModel
{
    public class IrSelectedCodeListViewModel : ViewModelBase
    {
        private bool? _dialogResult;
        private IEnumerable<IRSelectedCode> _codeList;
        private IRSelectedCode _irSelectedCodeValue;

        private RelayCommand _oKFileCommand;


        public IrSelectedCodeListViewModel(IRSelectedCode irSelectedCode)
        {
            this.IrSelectedCodeValue = irSelectedCode;
            // Enum.GetValues returns the values in ascending numeric order, so the list follows
            // that order. AIsBc is left out even when it is the initial value, in which case the
            // choice has no matching entry in the list.
            this._codeList = Enum.GetValues(typeof(IRSelectedCode)).OfType<IRSelectedCode>().Where(x => x != IRSelectedCode.AIsBc);
        }

        public bool? DialogResult
        {
            get { return this._dialogResult; }
            set
            {
                this._dialogResult = value;
                this.RaisePropertyChanged("DialogResult");
            }
        }

        public IEnumerable<IRSelectedCode> CodeList
        {
            get { return this._codeList; }
            set
            {
                // Compares the lists element by element, so assigning the same values in the same
                // order raises nothing.
                if (this._codeList.SequenceEqual(value))
                {
                    return;
                }
                this._codeList = value;
                this.RaisePropertyChanged("CodeList");
            }
        }

        public IRSelectedCode IrSelectedCodeValue
        {
            get { return this._irSelectedCodeValue; }
            set
            {
                if (this._irSelectedCodeValue == value)
                {
                    return;
                }
                this._irSelectedCodeValue = value;
                this.RaisePropertyChanged("IrSelectedCodeValue");
            }
        }

        public RelayCommand OkCommand
        {
            // The command is built once, on the first read.
            get { return this._oKFileCommand ?? (this._oKFileCommand = new RelayCommand(this.ExecuteOkCommand)); }
        }

        private void ExecuteOkCommand()
        {
            this.DialogResult = true;
        }
    }
}
