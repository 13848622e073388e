/*
 * Describes one autocomplete entry, such as a function, variable or structure, holding its display
 * name, kind, icon, tooltip, source location and nested parameter and child entries. Setting Type
 * loads a matching icon from the assembly's embedded resources and converts it into a WPF
 * BitmapSource through a GDI bitmap handle. Each notifying setter skips equal values, so change
 * notifications fire only on real changes. Equals compares entries by name and kind, and also by
 * parameter list when the entry is a function.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Imaging;
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.Wpf.Dialog.AutoComplete
{
    public class AutoCompleteModel : ViewModelBase
    {
        /// <summary>
        /// Created once and exposed only through getters, so callers fill and clear these
        /// collections in place rather than replacing them.
        /// </summary>
        private ObservableCollection<AutoCompleteModel> _parameters = new ObservableCollection<AutoCompleteModel>();
        private ObservableCollection<AutoCompleteModel> _childs = new ObservableCollection<AutoCompleteModel>();

        public AutoCompleteModel()
        {
        }

        /// <summary>
        /// Maps each kind to an embedded resource name. Command and Keyword share one icon, as do
        /// Pointer and Variable. Kinds missing from this table leave ImageSource unchanged.
        /// </summary>
        private static Dictionary<AutoCompleteModelType, string> _typeImagePathMapping = new Dictionary<AutoCompleteModelType, string>
                                  {
                                      { AutoCompleteModelType.Command, "Quaneno.Gui.Wpf.Dialog.AutoComplete.Icons.Keyword_16x16.png" },
                                      { AutoCompleteModelType.Keyword, "Quaneno.Gui.Wpf.Dialog.AutoComplete.Icons.Keyword_16x16.png" },
                                      { AutoCompleteModelType.Function, "Quaneno.Gui.Wpf.Dialog.AutoComplete.Icons.Function_16x16.png" },
                                      { AutoCompleteModelType.Pointer, "Quaneno.Gui.Wpf.Dialog.AutoComplete.Icons.Variable_16x16.png" },
                                      { AutoCompleteModelType.Structure, "Quaneno.Gui.Wpf.Dialog.AutoComplete.Icons.Structure_16x16.png" },
                                      { AutoCompleteModelType.Variable, "Quaneno.Gui.Wpf.Dialog.AutoComplete.Icons.Variable_16x16.png" },
                                      { AutoCompleteModelType.Constant, "Quaneno.Gui.Wpf.Dialog.AutoComplete.Icons.Constant_16x16.png" },
                                      { AutoCompleteModelType.Label, "Quaneno.Gui.Wpf.Dialog.AutoComplete.Icons.Label_16x16.png" },
                                      { AutoCompleteModelType.Enum, "Quaneno.Gui.Wpf.Dialog.AutoComplete.Icons.Enum_16x16.png" },
                                      { AutoCompleteModelType.Union, "Quaneno.Gui.Wpf.Dialog.AutoComplete.Icons.Union_16x16.png" },
                                  };

        /// <summary>
        /// Frees the GDI handle returned by Bitmap.GetHbitmap. Each such handle is unmanaged and is
        /// not released by garbage collection.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        private string _name;

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                if (this._name == value)
                {
                    return;
                }
                this._name = value;
                // The string must match the property name exactly, or bound views never see the
                // change.
                RaisePropertyChanged("Name");
            }
        }

        private AutoCompleteModelType _type;

        public AutoCompleteModelType Type
        {
            get
            {
                return _type;
            }
            set
            {
                if (_type == value)
                {
                    return;
                }
                _type = value;
                // Type is announced before the icon work below, so listeners see the new kind even
                // when no icon is loaded.
                RaisePropertyChanged("Type");

                // Unknown keeps whatever image an earlier kind set. For example, going from
                // Function to Unknown still shows the function icon.
                if (_type == AutoCompleteModelType.Unknown)
                {
                    return;
                }
                string imagePath;
                if (!_typeImagePathMapping.TryGetValue(_type, out imagePath))
                {
                    return;
                }
                if (!String.IsNullOrEmpty(imagePath))
                {
                    System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(imagePath));
                    // The GDI bitmap is converted to a WPF BitmapSource. The finally block frees
                    // the handle even if the conversion throws, so a bad resource does not leak
                    // it.
                    IntPtr hBitmap = bitmap.GetHbitmap();
                    try
                    {
                        ImageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    }
                    finally
                    {
                        DeleteObject(hBitmap);
                    }
                }
            }
        }

        private BitmapSource _imageSource;

        public BitmapSource ImageSource
        {
            get
            {
                return _imageSource;
            }
            set
            {
                if (_imageSource == value)
                {
                    return;
                }
                _imageSource = value;
                RaisePropertyChanged("ImageSource");
            }
        }

        private string _tooltip;

        public string Tooltip
        {
            get
            {
                return _tooltip;
            }
            set
            {
                if (_tooltip == value)
                {
                    return;
                }
                _tooltip = value;
                RaisePropertyChanged("Tooltip");
            }
        }

        private string _returnType;

        public string ReturnType
        {
            get { return _returnType; }
            set
            {
                if (_returnType == value)
                {
                    return;
                }
                _returnType = value;
                RaisePropertyChanged("ReturnType");
            }
        }

        private string _childSeparator;
        public string ChildSeparator {
            get
            {
                return _childSeparator;
            }
            set
            {
                if (_childSeparator == value)
                {
                    return;
                }
                _childSeparator = value;
                RaisePropertyChanged("ChildSeparator");
            }
        }

        private string _preSeparator;
        public string PreSeparator
        {
            get
            {
                return _preSeparator;
            }
            set
            {
                if (_preSeparator == value)
                {
                    return;
                }
                _preSeparator = value;
                RaisePropertyChanged("PreSeparator");
            }
        }

        /// <summary>
        /// The plain auto-properties below raise no change notification, so views bound to them do
        /// not refresh when they are reassigned.
        /// </summary>
        public string FileName { get; set; }

        public uint LineNumber { get; set; }

        public uint StartLineNumber { get; set; }
        public uint EndLineNumber { get; set; }

        public bool IsDefinition { get; set; }

        public ObservableCollection<AutoCompleteModel> Parameters
        {
            get
            {
                return this._parameters;
            }
        }

        public ObservableCollection<AutoCompleteModel> Childs
        {
            get
            {
                return this._childs;
            }
        }

        /// <summary>
        /// Name and Type must both match. Any kind other than Function is equal on those two alone.
        /// For functions, the parameter counts must be equal and every parameter of model must
        /// match some parameter of this one by name and type, in any order. Matching is not
        /// one-to-one: with equal counts, model parameters (a, a) match this list (a, b), but model
        /// (a, b) does not match this list (a, a). model must not be null, because its members are
        /// read at once.
        /// </summary>
        public bool Equals(AutoCompleteModel model)
        {
            if (this.Name == model.Name && this.Type == model.Type)
            {
                if (this.Type != AutoCompleteModelType.Function)
                {
                    return true;
                }
                if (this.Parameters.Count != model.Parameters.Count)
                {
                    return false;
                }

                foreach (var otherParameter in model.Parameters)
                {
                    bool hasIdentical = false;
                    foreach (var thisParameter in this.Parameters)
                    {
                        if (otherParameter.Name == thisParameter.Name && otherParameter.Type == thisParameter.Type)
                        {
                            hasIdentical = true;
                            break;
                        }
                    }
                    if (!hasIdentical)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
