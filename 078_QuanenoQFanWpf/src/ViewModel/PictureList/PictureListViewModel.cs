/*
 * Mirrors the loaded project's pictures into an observable list and routes the selection to the
 * service's CurrentPicture, so the selection itself is kept only in the service. Every load, add
 * and remove rebuilds the list from the service and raises SelectedItem again, so the view follows
 * the picture that is now current.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;

namespace Quaneno.QFan.Wpf.ViewModel.PictureList
{
    /// <summary>
    /// The pictures of the loaded project; the one chosen is the picture the editors show.
    /// </summary>
    public class PictureListViewModel : ViewModelBase
    {
        private ICommand _AddCommand;
        private ICommand _RemoveCommand;

        public PictureListViewModel(DataService service)
        {
            service.OnLoad += (DataItem item) =>
            {
                Item = item;
                Refresh();
            };
        }

        private DataItem Item { get; set; }

        private PictureService PicService => Item?.PicService;

        public ObservableCollection<Picture> Items { get; } = new ObservableCollection<Picture>();

        public Picture SelectedItem
        {
            get => PicService?.CurrentPicture;
            set
            {
                // With no project loaded, a selection is ignored.
                if (PicService != null && PicService.CurrentPicture != value)
                {
                    PicService.CurrentPicture = value;
                    RaisePropertyChanged(nameof(SelectedItem));
                }
            }
        }

        private void Refresh()
        {
            // The list is cleared even when no service exists, so an empty project leaves no stale
            // pictures behind.
            Items.Clear();
            if (PicService != null)
            {
                foreach (var picture in PicService.Items)
                {
                    Items.Add(picture);
                }
            }
            // Raised even when the list is empty, so a bound selection is refreshed or cleared.
            RaisePropertyChanged(nameof(SelectedItem));
        }

        /// <summary>
        /// Adds an empty picture and chooses it.
        /// </summary>
        public ICommand AddCommand => _AddCommand ?? (_AddCommand = new RelayCommand(() =>
        {
            PicService.Add(new Picture(Item), true);
            Refresh();
        }, () => PicService != null));

        public ICommand RemoveCommand => _RemoveCommand ?? (_RemoveCommand = new RelayCommand(() =>
        {
            // The command is enabled only while a picture is selected, so SelectedItem is not null
            // here.
            PicService.Remove(SelectedItem);
            Refresh();
        }, () => SelectedItem != null));
    }
}
