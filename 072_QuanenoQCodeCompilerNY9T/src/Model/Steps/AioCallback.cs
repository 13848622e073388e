/*
 * Resolves the target that a play step names, either as a signal inside an action file (VixTarget)
 * or as an action configuration (AioTarget), behind the shared IPlayATarget interface. A caller
 * creates a target from names only and calls TryFind with a service provider, which looks the name
 * up ignoring case. After that the caller reads Exists, IsSingle and GetAsmLabel. VixTarget also
 * marks the matched signal and file as used during the lookup and can flag the signal for looping,
 * while AioTarget accepts the loop request and ignores it.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Files;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Diagnostics;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    [DebuggerDisplay("VIX: {ActionFileName}.{SignalName}")]
    class VixTarget : IPlayATarget
    {
        /// <summary>
        /// Both fields stay null until TryFind matches a file and a signal. A file with no matching
        /// signal is cleared again, so Exists needs both.
        /// </summary>
        QCode.Compiler.Model.QCodeActionFile targetFile;
        QCode.Compiler.Model.QCodeActionEntry targetSignal;

        public string ActionFileName { get; private set; }
        public string SignalName { get; private set; }

        public VixTarget(string file, string signal)
        {
            ActionFileName = file;
            SignalName = signal;
        }

        public bool IsSingle
        {
            get
            {
                return true;
            }
        }

        public void TryFind(IServiceProvider provider)
        {
            // Takes the first file whose name equals ActionFileName ignoring case, so any later
            // file with the same name is never reached.
            var target = provider.GetService<IVioFileService>()
                                .AllVioFiles
                                .FirstOrDefault(kvp => string.Compare(kvp.Item1, ActionFileName, true) == 0);
            if (target == null)
            {
                return;
            }

            targetFile = target.Item2;
            // A signal matches on either its Label or its Name, ignoring case, so a step may refer
            // to it in either form.
            targetSignal = targetFile.Labels.FirstOrDefault(kvp => string.Compare(kvp.Label, SignalName, true) == 0 || string.Compare(kvp.Name, SignalName, true) == 0 );

            if (targetSignal == null)
            {
                // Clears the file so that a partial match leaves Exists false.
                targetFile = null;
                return;
            }

            // Marks the signal as used and ORs the Action flag into the file's play mode, which
            // keeps any mode bits already set.
            targetSignal.IsUse = true;
            targetFile.UserPlayMode |= QCodeActionFile.ActionPlayMode.Action;
        }

        public bool Exists
        {
            get
            {
                return targetFile != null && targetSignal != null;
            }
        }


        public void EnableLoop()
        {
            // Does nothing when TryFind found no signal.
            if (targetSignal != null)
                targetSignal.IsUseActionLoop = true;
        }


        public string GetAsmLabel()
        {
            // Uses the resolved signal's Label rather than SignalName, so a step that named the
            // signal by its Name still gets the Label-based symbol. This needs a successful
            // TryFind, because targetSignal is dereferenced.
            return RenderFormat.ACTION_PREFIX + ActionFileName + "_" + targetSignal.Label;
        }
    }

    [DebuggerDisplay("VIO: {ConfigName}")]
    class AioTarget : IPlayATarget
    {
        QCodeAioConfig target;

        public AioTarget(string cfgName)
        {
            ConfigName = cfgName;
        }

        public string ConfigName { get; private set; }
        /// <summary>
        /// Stays false until TryFind finds the configuration, then takes the value
        /// IActionService.IsSingle reports for it.
        /// </summary>
        public bool IsSingle { get; private set; }

        public bool Exists
        {
            get { return target != null; }
        }

        public void TryFind(IServiceProvider provider)
        {
            var svcAio = provider.GetService<IActionService>();
            target = svcAio.Configs.FirstOrDefault(cfg => string.Compare(cfg.Label, ConfigName, true) == 0);

            if (target != null)
            {
                IsSingle = svcAio.IsSingle(target);
            }
        }

        public void EnableLoop()
        {
        }

        public string GetAsmLabel()
        {
            // Built from ConfigName alone, so a label is produced whether or not the configuration
            // was found.
            return RenderFormat.FormatAioLabel(ConfigName);
        }
    }
}
