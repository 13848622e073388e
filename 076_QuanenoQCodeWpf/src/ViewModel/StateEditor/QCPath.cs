/*
 * Represents one named path in the path tree. OrgValue keeps the name given at creation, and
 * OldValue snapshots the name when editing starts. Leaving edit mode trims the name; if it differs
 * from OldValue ignoring case, the entry marks HasRename and executes ValueChangedCommand with
 * itself, and that command may set Value back. Owner is the group collection holding the entry,
 * which lets the editor remove the entry from its group.
 */
using Quaneno.QCode.Core;
using System.Collections.Generic;
using Quaneno.QCode.Wpf.ViewModel.StateEditor;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.StateEditor
{ 
    public class QCPath : ViewModelBase
    {
        public ICommand ValueChangedCommand { get; set; }

        private bool _hasRename = false;

        public string OldValue { get; private set; }
        public string OrgValue { get; private set; }

        /// <summary>
        /// Reads false whenever OrgValue is blank, as it is for entries made with the one-argument
        /// constructor.
        /// </summary>
        public bool HasRename
        {
            get
            {
                if (string.IsNullOrWhiteSpace(OrgValue))
                {
                    return false;
                }
                return _hasRename;
            }
            set
            {
                if(_hasRename != value)
                {
                    _hasRename = value;
                }
            }
        }

        private bool _isEditMode = false;
        private bool _isEditable = true;

        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                if (_isEditable != value)
                {
                    _isEditable = value;
                    RaisePropertyChanged(() => IsEditable);
                }
            }
        }

        private string _name = string.Empty;
        public string Value
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged(() => Value);
                }
            }
        }

        public bool IsEditMode
        {
            get { return _isEditMode; }
            set
            {
                if (_isEditMode != value)
                {
                    if (value)
                    {
                        OldValue = Value;
                    }
                    else
                    {
                        Value = Value.Trim();
                        // For example, OldValue "TR1" and an edited "Tr1 " trim to names that are
                        // equal ignoring case, so no command runs.
                        if (string.Compare(OldValue, Value, true) != 0)
                        {
                            if(ValueChangedCommand != null)
                            {
                                HasRename = true;
                                ValueChangedCommand.Execute(this);
                            }
                        }
                    }
                    // The flag is stored only after the command has run, so IsEditMode still reads
                    // true while the command validates.
                    _isEditMode = value;
                    RaisePropertyChanged(() => IsEditMode);
                }
            }
        }

        public ICollection<QCPath> Owner { get; private set; }

        

        public QCPath(ICollection<QCPath> owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// The creation name becomes both OrgValue and the editable Value.
        /// </summary>
        public QCPath(ICollection<QCPath> owner, string orgName) : this (owner)
        {
            OrgValue = orgName;
            Value = orgName;
        }

        public override string ToString()
        {
            return Value;
        }

    }


}
