/*
 * Rebuilds the label list of every action file known to the action file service. Each file's
 * labels are cleared first. Its name is then turned into a path by the user-file finder. If that
 * file exists on disk, it is opened and one entry per channel is added, built from the channel's
 * label and name. Files that cannot be found end with an empty label list. Progress is reported
 * only at 0 and 100.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Processors {
    using System;
    using System.IO;
    using Quaneno.Action;
    using Quaneno.Action.Core;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using Quaneno.QCode.Compiler.Service;

    internal class ReadActionLabelTask : IProcessor {
        /// <summary>
        /// Fixed weight of 5, where the other two processors here return 1.
        /// </summary>
        public int ProgressFactor {
            get {
                return 5;
            }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, System.Threading.CancellationToken cancel, Quaneno.Core.IProgressHandler progress = null) {
            if (progress != null) {
                progress.ProgressChange(0);
            }
            var actionSrv = provider.GetService<IActionFileService>();
            var finder = provider.GetService<IFindUserFileService>();
            // 借助 action 搜索檔名
            foreach (var file in actionSrv.ActionFiles) {
                // Item2 of the tuple is the info object whose Labels list is rebuilt; Item1 is not
                // read in this loop.
                var fileInfo = file.Item2;
                // 清空原有的資訊
                fileInfo.Labels.Clear();
                // 經過工具轉換成絕對路徑
                var filePath = finder.FindUserFile(fileInfo.FileName);
                // 有存在再讀進來
                if (File.Exists(filePath)) {
                    var fileObj = new VioFile(filePath);
                    foreach (IChannel channel in fileObj.Channels) {
                        fileInfo.Labels.Add(new QCodeActionEntry(channel.Label, channel.Name));
                    }
                }
            }
            if (progress != null) {
                progress.ProgressChange(100);
            }
        }
    }
}
