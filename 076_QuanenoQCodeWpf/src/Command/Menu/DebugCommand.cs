/*
 * Decides whether the current project has to be built before debugging. It combines the project's
 * build flags, a hash of the output binary on disk, the open editor's dirty flag and whether the
 * expected output files exist. GetNeedBuild starts from HasBuild and the dirty flag, and the
 * callback it passes to the data service can only set the result to true. The command is enabled
 * whenever the data service isn't flagged as null.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Command;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Model;
using System;
using Quaneno.Gui;
using System.IO;
using Quaneno.QCode.Core.Service.Chip;

 namespace Quaneno.QCode.Wpf.Command.Menu
{

    public class DebugCommand : CompilerCommand
    {

        public DebugCommand(DataService service, DebugService debug, FileService file, BuildService builder) : base(service, debug, file, builder)
        {


        }

        public bool GetNeedBuild(IProject current)
        {
            var needsBuild = !HasBuild(current) || LayoutManager.Content.IsDirty;
            Service.GetData((project, e) =>
            {
                var opts = new DownloadOptions();

                opts.FilePath = project.FileName;

                // A chip that supports power detection also needs the debug file, so a missing one
                // forces a build.
                if (current.CurrentChip.Supports(QCodeFunction.PowerDetect) &&
                     !File.Exists(opts.dbgPath))             
                    needsBuild = true;

                // Either the plain binary or the packed binary is enough, and a build is forced
                // only when both are missing.
                if (
                    !File.Exists(opts.BinPath) &&
                    !File.Exists(opts.PackBinPath))                   
                        needsBuild = true;
            });
            return needsBuild;
        }

        /// <summary>
        /// Checks the .bin beside the project first and the _Pack.bin only when it is absent;
        /// demo.x maps to demo.bin and demo_Pack.bin. A hash that differs from the project's stored
        /// hash returns false, and when neither file exists the result comes from the flags alone.
        /// </summary>
        private bool HasBuild(IProject current)
        {
            var di = Path.ChangeExtension(current.FileName, ".bin");
            var con = Path.ChangeExtension(current.FileName, null) + "_Pack.bin";
            if (File.Exists(di))
            {
                var tmp = BuildService.GetHashCode(di);
                if (current.HashCode != tmp)
                    return false;
            }
            else
            {
                if (
                       File.Exists(con) 
                    && current.HashCode != BuildService.GetHashCode(con)
                    )
                    return false;
            }
            // Both the project and its memory must report a completed build.
            return current.HasBuild && current.Memory.HasBuilt;

        }

        public override bool CanExecute(object parameter)
        {
            return !Service.IsNull;
        }
    }
}
