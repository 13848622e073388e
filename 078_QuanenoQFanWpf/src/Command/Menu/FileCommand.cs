/*
 * Base class for file menu commands. It asks whether to save a changed project, and it saves
 * either to the item's existing path or through a save dialog. Save falls back to SaveAs when
 * FilePath does not point to an existing file, which includes a null or empty path. Both methods
 * show a wait cursor while writing and, on success, add the path to the recent-file list.
 */
using Microsoft.Win32;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.View;
using System.IO;
using System.Windows.Input;

namespace Quaneno.QFan.Wpf.Command.Menu
{
    /// <summary>
    /// 應用程式命令(檔案)
    /// </summary>
    internal class FileCommand : CommandBase
    {
        public FileCommand(DataService service, RecentFileService recent) : base(service)
            => RecentFile = recent;

        /// <summary>
        /// 檢查專案是否變動: 若有變動詢問是否儲存
        /// </summary>
        /// <param name="item">待檢查的資料</param>
        /// <returns>專案是否有變動與儲存狀態</returns>
        public bool CheckProjectChange(DataItem item)
        {
            // A null item or an unchanged project skips the prompt and returns true. True means
            // the caller may continue, for example after No. False means Cancel or a failed save.
            if (item?.ProjectChange == true)
            {
                // 詢問是否儲存
                // = Yes = 儲存
                // = No = 不儲存
                // = Cancel = 取消儲存並取消操作
                var mbr = MessageService.Show(Id.SaveProject);

                if (mbr == System.Windows.MessageBoxResult.Cancel) return false;
                if (mbr == System.Windows.MessageBoxResult.Yes) return Save(item);
            }
            return true;
        }

        /// <summary>
        /// 最近開啟的檔案紀錄(提供給具有最近功能可開啟的選單)
        /// </summary>
        public RecentFileService RecentFile { get; }

        /// <summary>
        /// 儲存為
        /// </summary>
        /// <param name="item">專案資料</param>
        /// <returns>儲存成功或失敗</returns>
        public bool SaveAs(DataItem item)
        {
            var dialog = new SaveFileDialog()
            {
                Filter = "QFP File | *.qfp",
                InitialDirectory = ApplicationSetting.ProjectDirectory
            };

            if (dialog.ShowDialog() == true)
            {
                try
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    // 記錄資料夾路徑
                    ApplicationSetting.ProjectDirectory = Path.GetDirectoryName(dialog.FileName);

                    // The chosen folder is stored before writing, so it is remembered even when
                    // the save fails.
                    if (item.Save(dialog.FileName))
                    {
                        RecentFile.InsertRecentFile(item.FilePath);
                        return true;
                    }
                }
                finally { Mouse.OverrideCursor = null; }
            }
            return false;
        }

        /// <summary>
        /// 應用程式儲存
        /// </summary>
        /// <param name="item">專案資料</param>
        /// <returns>儲存成功或失敗</returns>
        public bool Save(DataItem item)
        {
            // 若檔案不存在
            if (!File.Exists(item.FilePath)) return SaveAs(item);

            // This is reached only for a file that already exists. The finally block restores the
            // cursor even if Save throws.
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                if (item.Save(item.FilePath))
                {
                    // The path is inserted into the recent list again on every successful save.
                    RecentFile.InsertRecentFile(item.FilePath);
                    return true;
                }
            }
            finally { Mouse.OverrideCursor = null; }
            return false;
        }
    }
}
