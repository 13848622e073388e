/*
 * Represents a named scan line that holds an observable list of matrix keys, which starts empty.
 */
using System.Collections.ObjectModel;

namespace Quaneno.QTone.Core
{
    internal class MatrixScanLine : NotifyData
    {
        #region MatrixKeys
        private ObservableCollection<MatrixKey> _matrixKeys;
        #endregion

        #region KeyName
        private string _keyName;
        #endregion

        #region Ctor
        internal MatrixScanLine(string keyName)
        {
            this._keyName = keyName;
            this.MatrixKeys = new ObservableCollection<MatrixKey>();
        }
        #endregion

        #region IO Properties
        public ObservableCollection<MatrixKey> MatrixKeys
        {
            // There is no equality guard, so every assignment raises MatrixKeys. Edits inside the
            // collection surface only through the collection's own events.
            set
            {
                this._matrixKeys = value;
                OnPropertyChanged("MatrixKeys");
            }
            get { return this._matrixKeys; }
        }
        public string KeyName
        {
            // This setter is also unguarded, so assigning the same name still notifies.
            set
            {
                this._keyName = value;
                OnPropertyChanged("KeyName");
            }
            get { return this._keyName; }
        }
        #endregion
    }
}
