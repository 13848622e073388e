/*
 * Groups the MatrixKey items that share one scan line under a name. It starts with an empty,
 * observable key collection, and both properties notify on change.
 */
using System.Collections.ObjectModel;
using Quaneno.Util;
namespace Quaneno.QSpeech.Core {
    class MatrixScanLine : NotifyData {
        private ObservableCollection<MatrixKey> _matrixKeys;
        private string _keyName;
        internal MatrixScanLine(string keyName) {
            // The constructor writes the field directly, so no KeyName notification is raised at
            // creation.
            this._keyName = keyName;
            MatrixKeys = new ObservableCollection<MatrixKey>();

        }
        public ObservableCollection<MatrixKey> MatrixKeys {
            get { return this._matrixKeys; }
            set {
                this._matrixKeys = value;
                this.OnPropertyChanged("MatrixKeys");
            }
        }
        public string KeyName {
            get { return this._keyName; }
            set {
                this._keyName = value;
                this.OnPropertyChanged("KeyName");
            }
        }
        }
}
