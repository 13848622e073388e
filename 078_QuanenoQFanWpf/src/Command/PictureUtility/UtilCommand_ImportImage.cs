/*
 * Replaces the current picture with one built in an import-image dialog, choosing the rectangle or
 * circle dialog from the item's ImageType. Each dialog starts from the stored Threshold and
 * ColorMode, writes the chosen settings back on OK, and returns a copy of the dialog picture's
 * data. Run then records an undo entry and swaps that data in.
 */
using Quaneno.QFan.Wpf.Command.PictureUtility.UndoRedo;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.View.ImportImage;
using Quaneno.QFan.Wpf.ViewModel.ImportImage;
using System;

namespace Quaneno.QFan.Wpf.Command.PictureUtility
{
    // 選圖片陣列 ...
    internal class UtilCommand_ImportImage : CommandBase
    {
        public UtilCommand_ImportImage(DataService service) : base(service) { }

        public override bool CanExecute(object parameter)
        {
            if (Service?.IsNullData == false)
            {
                bool canRun = true;
                // canRun starts as true and takes whatever the callback assigns. The callback sets
                // it to true only when a current picture exists and its PictureFile is true,
                // because a null picture does not compare equal to true.
                Service.GetData((item, e) => canRun = item.PicService.CurrentPicture?.PictureFile == true);
                return canRun;
            }
            return false;
        }

        public override void Run(DataItem item, Exception e)
        {
            Picture pic = item.PicService.CurrentPicture;

            Coordinate[] coordinates = item.ImageType == ImageType.Rectangle ? ImportToRectangle(item) : ImportToCircle(item);

            // A null result means the dialog was not confirmed, so the picture and the undo log
            // stay untouched.
            if (coordinates != null)
            {
                // The undo entry is pushed before Clear, so Old copies the data as it was before
                // the import.
                pic.Log.Push(new UndoCommand_ImportText()
                {
                    Picture = pic,
                    Old = pic.Data.ToArray(),
                    New = coordinates,
                });

                pic.Data.Clear();
                pic.Modify(coordinates);
            }
        }

        private Coordinate[] ImportToCircle(DataItem item)
        {
            var datacontext = new ImportImageViewModel(item)
            {
                Threshold = ApplicationSetting.Threshold,
                ColorMode = ApplicationSetting.ColorMode
            };

            bool? result = ShowDialogService.ShowDialog<ImportImageWindow>(datacontext, true);
            if (result == true)
            {
                // This dialog writes back only ColorMode, while the rectangle dialog also stores
                // Threshold.
                ApplicationSetting.ColorMode = datacontext.ColorMode;
                return datacontext.Editor.Pic.Data.ToArray();
            }
            return null;
        }

        private Coordinate[] ImportToRectangle(DataItem item)
        {
            var datacontext = new ImportImageViewModel_Rectangle(item)
            {
                ColorMode = ApplicationSetting.ColorMode,
                Threshold = ApplicationSetting.Threshold
            };

            bool? result = ShowDialogService.ShowDialog<ImportImageWindow_Rectangle>(datacontext, true);
            if (result == true)
            {
                ApplicationSetting.ColorMode = datacontext.ColorMode;
                ApplicationSetting.Threshold = datacontext.Threshold;
                return datacontext.Editor.Pic.Data.ToArray();
            }
            return null;
        }
    }
}
