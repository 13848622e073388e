/*
 * Describes one grid column for WPF binding: its title, its visibility, an optional pin type and a
 * flag for enabling the binding target. Each setter stores the value and then raises
 * PropertyChanged through NotifyData with the property's name, so bound views refresh. No setter
 * compares the old and new values, so assigning the same value still raises the event.
 */
using Quaneno.Bin.Core.Options;
using System.Windows;

namespace Quaneno.QTone.Core
{
    public class Column : NotifyData
    {
        private string _title;

        private Visibility _visibility;
        
        /// <summary>
        /// Nullable, so a column may carry no PinType at all.
        /// </summary>
        private PinType? _pinType;

        private bool _bindingEnabledTarget;

        /// <summary>
        /// 取得或設定 欄位名稱
        /// </summary>
        public string Title
        {
            get { return this._title; }
            set
            {
                this._title = value;
                this.OnPropertyChanged("Title");
            }
        }

        public Visibility Visibility
        {
            get { return this._visibility; }
            set
            {
                this._visibility = value;
                this.OnPropertyChanged("Visibility");
            }
        }

        /// <summary>
        /// 取得或設定 欄位對應的 PinType
        /// </summary>
        public PinType? PinType
        {
            get { return this._pinType; }
            set
            {
                this._pinType = value;
                this.OnPropertyChanged("PinType");
            }
        }

        public bool BindingEnabledTarget
        {
            get { return this._bindingEnabledTarget; }
            set
            {
                this._bindingEnabledTarget = value;
                this.OnPropertyChanged("BindingEnabledTarget");
            }
        }
    }
}
