/*
 * Replaces the current picture with rendered text from an import-text dialog, picking the
 * rectangle window or the default window by ImageType. Both local importers use the same view
 * model type and return a copy of the preview picture's data, or null when the dialog is not
 * confirmed. A confirmed result is recorded for undo and then replaces the picture's data.
 */
using Quaneno.QFan.Wpf.Command.PictureUtility.UndoRedo;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.View.ImportText;
using Quaneno.QFan.Wpf.ViewModel.ImportText;
using System;

namespace Quaneno.QFan.Wpf.Command
{
    // 選項 -> 貼上文字
    internal class UtilCommand_ImportText : CommandBase
    {
        public UtilCommand_ImportText(DataService service) : base(service) { }

        public override bool CanExecute(object parameter)
        {
            if (Service?.IsNullData == false)
            {
                bool canRun = true;
                // This uses the same enabling rule as image import: a current picture must exist
                // and its PictureFile must be true.
                Service.GetData((item, e) => canRun = item.PicService.CurrentPicture?.PictureFile == true);
                return canRun;
            }
            return false;
        }

        public override void Run(DataItem item, Exception e)
        {
            Picture pic = item.PicService.CurrentPicture;

            static Coordinate[] importer(DataItem item)
            {
                var datacontext = new ImportTextViewModel(item);
                bool? result = ShowDialogService.ShowDialog<ImportTextWindow>(datacontext, true);
                if (result == true)
                    return datacontext.Display.Pic.Data.ToArray();
                return null;
            }

            static Coordinate[] importer_Rectangle(DataItem item)
            {
                var datacontext = new ImportTextViewModel(item);
                bool? result = ShowDialogService.ShowDialog<ImportTextWindow_Rectangle>(datacontext, true);
                if (result == true)
                    return datacontext.Display.Pic.Data.ToArray();
                return null;
            }

            // Any ImageType other than Rectangle uses the default window.
            Coordinate[] coordinates = item.ImageType == ImageType.Rectangle ? importer_Rectangle(item) : importer(item);
            
            if (coordinates != null)
            {
                // Old is copied before the data is cleared. Reversing these steps would record the
                // cleared data instead of the original picture.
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
    }
}
