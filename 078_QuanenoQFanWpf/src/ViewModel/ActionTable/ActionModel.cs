using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.ViewModel.ActionTable.Configure;

namespace Quaneno.QFan.Wpf.ViewModel.ActionTable
{
    /// <summary>
    /// One step of the step table: its picture, and the settings of a drawn picture or of a
    /// Vixen sequence, whichever the picture is.
    /// </summary>
    public class ActionModel : ViewModelBase
    {
        public ActionModel(DataItem item, ActionItem action)
        {
            Item = item;
            Action = action;
            PictureActionList = new ObservableCollection<ActionType>(
                System.Enum.GetValues(typeof(ActionType)).Cast<ActionType>().Where(item.Chip.IsSupportAction));
            PicSetting = new PicSetting(this, action);
            VixenSetting = new VixenSetting(this, action);
            Refresh();
        }

        private DataItem Item { get; }

        public ActionItem Action { get; }

        public PictureService PicService => Item.PicService;

        /// <summary>
        /// The kinds of step the chip plays.
        /// </summary>
        public ObservableCollection<ActionType> PictureActionList { get; }

        public IList<Picture> Pictures => PicService.Items;

        public PicSetting PicSetting { get; }

        public VixenSetting VixenSetting { get; }

        public Picture Graphic
        {
            get => Action.Graphic;
            set
            {
                if (Action.Graphic != value)
                {
                    Action.Graphic = value;
                    RaisePropertyChanged(nameof(Graphic));
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Shows the settings that fit the picture: a Vixen sequence has only its frame time.
        /// </summary>
        private void Refresh()
        {
            bool vixen = Action.Graphic?.PictureFile == false;
            PicSetting.Initialize(!vixen);
            VixenSetting.Initialize(vixen);
        }
    }
}
