/*
 * Bindable label, text and visibility flag, each starting with a default until the owner assigns a
 * value. Every setter raises change notification only on an actual change.
 */
using GalaSoft.MvvmLight;

namespace Quaneno.QCode.Wpf.ViewModel.Infoamtion.Chip
{
    public class RecommendInfo: ViewModelBase
    {
        string _Label = "Recommended IC";
        public string Label
        {
            get { return _Label; }
            set
            {
                // The equality check avoids a redundant PropertyChanged event when the same text
                // is assigned again.
                if(_Label!=value)
                {
                    _Label = value;
                    RaisePropertyChanged(nameof(Label));
                }
            }
        }

        string _Text = "Recommend Info";
        public string Text
        {
            get { return _Text; }
            set
            {
                if(_Text!=value)
                {
                    _Text = value;
                    RaisePropertyChanged(nameof(Text));
                }
            }
        }

        bool _Visible = true;
         
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                if(_Visible!=value)
                {
                    _Visible = value;
                    RaisePropertyChanged(nameof(Visible));
                }
            }
        }
    }
}
