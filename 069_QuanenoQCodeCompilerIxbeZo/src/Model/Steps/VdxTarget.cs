/*
 * Defines three playback targets that share one pattern. TryFind resolves a name through a service
 * and stores the match. Exists reports whether the match was found. EnableLoop marks the found
 * item for looping. GetAsmLabel gives the assembly label used for the target. The file target and
 * the file-plus-signal target also tag the matched action file with a play-mode flag, and the
 * signal target marks its entry as used. The configuration target matches its name without regard
 * to case and takes IsSingle from the service.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Diagnostics;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    [DebuggerDisplay("VDX: {ActionFileName}")]
    class VdxTarget : IPlayATarget
    {
        /// <summary>
        /// This stays null until TryFind succeeds. Exists and EnableLoop both depend on it.
        /// </summary>
        private QCodeActionFile target;

        public VdxTarget(string actionFileName)
        {
            ActionFileName = actionFileName;
        }

        public bool IsSingle
        {
            get { return false; }
        }

        public string ActionFileName
        {
            get;
            private set;
        }

        public void TryFind(IServiceProvider provider)
        {
            string ignoredLabel;
            var actionSvc = provider.GetService<IActionFileService>();
            // The label returned by the lookup is discarded. The label is built from the file name
            // instead.
            if (actionSvc.TryGetActionFile(ActionFileName, out ignoredLabel, out target))
            {
                // The VDX bit is OR-ed in, so any play-mode bits already set on the file are kept.
                target.UserPlayMode |= QCodeActionFile.ActionPlayMode.VDX;
            }
        }

        public bool Exists
        {
            get { return target != null; }
        }

        public void EnableLoop()
        {
            if (target == null) return;
            target.UserPlayLoop = true;
        }

        public string GetAsmLabel()
        {
            return "@@DATAA_" + ActionFileName;    
        }
    }

    [DebuggerDisplay("VIX: {ActionFileName}.{SignalName}")] // To avoid confusion, name of a clip is called a 'signal'
    class VixTarget : IPlayATarget
    {
        private QCodeActionFile targetFile;
        /// <summary>
        /// This is the matched entry inside the file. Its Label supplies the label suffix.
        /// </summary>
        private QCodeActionEntry targetSignal;

        public string ActionFileName { get; private set; }
        public string SignalName { get; private set; }

        public VixTarget(string file, string signal)
        {
            ActionFileName = file;
            SignalName = signal;
        }

        public bool IsSingle
        {
            get { return true; }
        }

        public void TryFind(IServiceProvider provider)
        {
            string ignoredLabel;
            var actionSvc = provider.GetService<IActionFileService>();
            // The lookup key joins file and signal with a dot, so file "A" and signal "S" are
            // looked up as "A.S".
            if (actionSvc.TryGetActionEntry(ActionFileName + "." + SignalName, out ignoredLabel, out targetFile, out targetSignal))
            {
                // On success, the entry is marked as used and the VIX bit is OR-ed into the file's
                // play mode.
                targetSignal.IsUse = true;
                targetFile.UserPlayMode |= QCodeActionFile.ActionPlayMode.VIX;
            }
        }

        /// <summary>
        /// Both parts must be resolved. A lookup that fills only one of them still counts as not
        /// found.
        /// </summary>
        public bool Exists
        {
            get { return targetFile != null && targetSignal != null; }
        }

        public void EnableLoop()
        {
            if (targetSignal != null)
            {
                targetSignal.IsUseActionLoop = true;
            }
        }

        public string GetAsmLabel()
        {
            return "@@DATAA_" + ActionFileName + "_" + targetSignal.Label;
        }
    }

    [DebuggerDisplay("VIO: {ConfigName}")]
    class AioTarget : IPlayATarget
    {
        private QCodeAioConfig target; // To save some time when TryFind method is called multiple times

        public AioTarget(string cfgName)
        {
            ConfigName = cfgName;
        }

        public string ConfigName { get; private set; }

        /// <summary>
        /// This stays false until TryFind finds a matching configuration. The service then decides
        /// the value.
        /// </summary>
        public bool IsSingle
        {
            get;
            private set;
        }

        public bool Exists
        {
            get { return target != null; }
        }

        public void TryFind(IServiceProvider provider)
        {
            var actionSvc = provider.GetService<IActionService>();
            // The comparison ignores case, so "Cfg1" matches a label "CFG1". The first match in
            // the list wins.
            target = actionSvc.Configs.FirstOrDefault(cfg => string.Compare(cfg.Label, ConfigName, true) == 0);
            if (target != null)
            {
                IsSingle = actionSvc.IsSingle(target);
            }
        }

        /// <summary>
        /// Loop requests have no effect on this target. Nothing is recorded.
        /// </summary>
        public void EnableLoop()
        {
            // It can be ignored
            // QFID的には、ループ中の動作なので意味ないか
        }

        public string GetAsmLabel()
        {
            return RenderFormat.FormatAioLabel(this.ConfigName);
        }
    }
}
