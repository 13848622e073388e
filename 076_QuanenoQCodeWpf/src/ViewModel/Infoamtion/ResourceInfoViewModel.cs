/*
 * Lists the current chip's visible timer resources and refreshes their usage after each build. The
 * constructor subscribes to the chip-change event and to the build service's completion event.
 * Both handlers queue their work on the WPF dispatcher with BeginInvoke, so Items, an
 * ObservableCollection bound by the UI, changes on the UI thread. Initialize rebuilds Items from
 * TimerInfo, and SetUsage passes the build's timer result on to TimerInfo.
 */
using System.Collections.ObjectModel;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Core;
using GalaSoft.MvvmLight;
using Quaneno.QCode.Wpf.ViewModel.Infoamtion.Chip;
using Quaneno.QCode.Wpf.Service;

namespace Quaneno.QCode.Wpf.ViewModel.Infoamtion
{
    public class ResourceInfoViewModel: ViewModelBase
    {
        public ObservableCollection<IResourceItem> Items { get; } = new ObservableCollection< IResourceItem>();
        private TimerInfo TimerInfo { get; } = new TimerInfo();
        public ResourceInfoViewModel(BuildService build)
        {
            CodeBodySpecTree.CurrentChipChanged += (ChipBody e) =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    Initialize(e);
                }));
            };
            build.BuildCompleted += (IBuildingResult e) =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.SetUsage(e.GetExtraResult<INX1TimerResult>());
                }));
            };
        }

        private void Initialize(ChipBody e)
        {
            TimerInfo.Initialize(e);
            // Items is cleared and refilled so that it holds only the items marked visible for the
            // new chip.
            this.Items.Clear();
            foreach (var item in TimerInfo.Items)
            {
                if (item.Visible)
                {
                    this.Items.Add(item);
                }
            }
        }

        private void SetUsage(INX1TimerResult r)
        {
            TimerInfo.SetUsage(r);
        }
    }
}
