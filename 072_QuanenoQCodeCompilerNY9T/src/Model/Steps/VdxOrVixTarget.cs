/*
 * Resolves a play target name to either a label in a vio file or a whole vio file, deciding only
 * when TryFind runs. Until a match is found the wrapped target is null, so Exists and IsSingle are
 * false, EnableLoop does nothing and GetAsmLabel returns an empty string.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Files;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Diagnostics;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    [DebuggerDisplay("VDX or VIX?: {Name}")]
    class VdxOrVixTarget : IPlayATarget
    {
        private IPlayATarget target;

        public VdxOrVixTarget(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }

        public bool Exists => target != null;

        public bool IsSingle => target != null && target.IsSingle;

        public void EnableLoop()
        {
            if(target != null) target.EnableLoop();
        }

        public string GetAsmLabel()
        {
            return target != null ? target.GetAsmLabel() : string.Empty;
        }

        public void TryFind(IServiceProvider provider)
        {
            var vioFileService = provider.GetService<IVioFileService>();

            // the vio file is the file name, VdxOrVixTarget is the label name
            if (vioFileService.AllVioFiles.Count() == 1)
            {
                var fileVio = vioFileService.AllVioFiles.First();
                // Matches the label's Name or its Label, ignoring case; the VixTarget is always
                // built from the label's Name, even when Label was the part that matched.
                var label = fileVio.Item2.Labels.FirstOrDefault(sig => string.Compare(sig.Name, Name, true) == 0 || string.Compare(sig.Label, Name,true) == 0);

                if (label != null)
                {
                    target = new VixTarget(fileVio.Item1, label.Name);
                    target.TryFind(provider);
                    return;
                }
            }

            // Reached when there are several vio files or no label matched; a vio file named like
            // this target, ignoring case, makes it a VdxTarget.
            if (vioFileService.AllVioFiles.Any(kvp => string.Compare(kvp.Item1, Name, true) == 0))
            {
                target = new VdxTarget(Name);
                target.TryFind(provider);
            }
        }

    }
}
