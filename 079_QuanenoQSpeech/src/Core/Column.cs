/*
 * Holds the bindable header data for one grid column: title, visibility, optional pin type and a
 * binding flag. Each setter stores the value and raises a change notification with the property's
 * name.
 */
using System.Windows;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core;
using Quaneno.Util;
using Quaneno.Globalization;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core {
    /// <summary>
    /// Setters raise the notification even when the value is unchanged, so every assignment
    /// refreshes the bindings.
    /// </summary>
    public class Column : NotifyData {
        private string _title;
        public string Title {
            get {
                return this._title;
            }
            set {
                this._title = value;
                this.OnPropertyChanged("Title");
            }
        }
        private Visibility _visibility;
        public Visibility Visibility {
            get {
                return this._visibility;
            }
            set {
                this._visibility = value;
                this.OnPropertyChanged("Visibility");
            }
        }
        /// <summary>
        /// Nullable, so null is a valid state. Columns built by VoiceMuteColumnDictionary set only
        /// Title and Visibility, leaving this null and BindingEnabledTarget false.
        /// </summary>
        private PinType? _pinType;
        public PinType? PinType {
            get {
                return this._pinType;
            }
            set {
                this._pinType = value;
                this.OnPropertyChanged("PinType");
            }
        }
        private bool _bindingEnabledTarget;
        public bool BindingEnabledTarget {
            get {
                return this._bindingEnabledTarget;
            }
            set {
                this._bindingEnabledTarget = value;
                this.OnPropertyChanged("BindingEnabledTarget");
            }
        }
    };
}
