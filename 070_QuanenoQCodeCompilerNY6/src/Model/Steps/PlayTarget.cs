/*
 * Three resolvable targets for playing an action: a whole action file, one signal entry inside a
 * file, or an AIO configuration. Each TryFind looks its target up through a service and, on
 * success, marks the found object so later stages know how it is used. Exists reports whether that
 * lookup succeeded, and EnableLoop does nothing before a successful lookup.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Diagnostics;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    [DebuggerDisplay("VDX: {ActionFileName}")]
    internal class VdxTarget : IPlayATarget
    {
        QCodeActionFile target;
        public VdxTarget(string actionFileName)
        {
            ActionFileName = actionFileName;
        }

        public bool IsSingle => false;

        public string ActionFileName
        {
            get;
            private set;
        }

        public void TryFind(IServiceProvider provider)
        {
            string asmLabel;
            var service = provider.GetService<IActionFileService>();

            // On success the file is flagged WithActionTable, which VdxPinOutput.Validate later
            // uses to require its signals in the file; the label returned by the lookup is
            // discarded.
            if (service.TryGetActionFile(ActionFileName, out asmLabel, out target))
            {
                target.UserPlayMode |= QCodeActionFile.ActionPlayMode.WithActionTable;
            }
        }

        public bool Exists => target != null;

        public void EnableLoop()
        {
            if (target == null) return;
            target.UserPlayLoop = true;
        }

        public string GetAsmLabel()
        {
            // Built from the file name as given, not from the lookup's label, so it does not
            // depend on TryFind.
            return "@@DATAA_" + ActionFileName;
        }
    }

    [DebuggerDisplay("VIX: {ActionFileName}.{SignalName}")]
    internal class VixTarget : IPlayATarget
    {
        QCodeActionFile targetFile;
        QCodeActionEntry targetSignal;
        string asmLabel = null;

        public string ActionFileName { get; private set; }

        public string SignalName { get; private set; }

        public VixTarget(string file, string signal)
        {
            ActionFileName = file; SignalName = signal;
        }

        public bool IsSingle => true;

        public void TryFind(IServiceProvider provider)
        {
            string label;
            var service = provider.GetService<IActionFileService>();
            // Entries are looked up by the combined key, e.g. file A and signal B give "A.B".
            var fileEntryName = ActionFileName + "." + SignalName;

            // A hit marks the entry used, flags the file for one-signal playback and keeps the
            // label; on a miss asmLabel stays null, so GetAsmLabel returns only the prefix.
            if (service.TryGetActionEntry(fileEntryName, out label, out targetFile, out targetSignal))
            {
                targetSignal.IsUse = true;
                targetFile.UserPlayMode |= QCodeActionFile.ActionPlayMode.OneSignal;
                asmLabel = label;
            }
        }

        public bool Exists => (targetFile != null && targetSignal != null);

        public void EnableLoop()
        {
            if (targetSignal != null)
            {
                targetSignal.IsUseActionLoop = true;
            }
        }

        public string GetAsmLabel()
        {
            return "@@DATAA_" + asmLabel;
        }
    }

    [DebuggerDisplay("VIO: {ConfigName}")]
    internal class AioTarget : IPlayATarget
    {
        QCodeAioConfig target;

        public AioTarget(string cfgName)
        {
            ConfigName = cfgName;
        }

        public string ConfigName { get; private set; }

        public bool IsSingle { get; private set; }

        public bool Exists => target != null;

        public void TryFind(IServiceProvider provider)
        {
            var serivce = provider.GetService<IActionService>();
            // Configs are matched case-insensitively by label, and the first match wins.
            target = serivce.Configs.FirstOrDefault(cfg => string.Compare(cfg.Label, ConfigName, true) == 0);
            if (target != null)
            {
                // Set only when a config is found; otherwise IsSingle stays false.
                IsSingle = serivce.IsSingle(target);
            }
        }

        /// <summary>
        /// AIO configurations have no loop flag here, so this does nothing.
        /// </summary>
        public void EnableLoop()
        {

        }

        public string GetAsmLabel()
        {
            return RenderFormat.FormatAioLabel(ConfigName);
        }
    }

}
