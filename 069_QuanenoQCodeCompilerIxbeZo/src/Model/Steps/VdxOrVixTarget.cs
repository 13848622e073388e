/*
 * Holds the name of a playable file whose kind is not yet known, and settles it in TryFind against
 * the action file service. The name becomes a VixTarget when there is exactly one action file and
 * one of its labels matches the name. Otherwise it becomes a VdxTarget when an action file's name
 * matches. The other members hand their work to the chosen target, or return false or an empty
 * label when nothing matched.
 */
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    using System;

    /// <summary>
    ///     再生可能ファイルをあいまいに指定。後で解決する。
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("VDX or VIX?: {Name}")]
    internal class VdxOrVixTarget : IPlayATarget
    {
        /// <summary>
        /// Null until TryFind finds a match.
        /// </summary>
        private IPlayATarget target;
        public VdxOrVixTarget(string name)
        {
            Name = name;
        }

        public string Name
        {
            get;
            private set;
        }

        public bool Exists
        {
            get { return target != null; }
        }

        public bool IsSingle
        {
            // False while unresolved.
            get { return target != null && target.IsSingle; }
        }

        public void EnableLoop()
        {
            if (target != null)
            {
                target.EnableLoop();
            }
        }

        public String GetAsmLabel()
        {
            if (target != null)
            {
                return target.GetAsmLabel();
            }
            return string.Empty;
        }
        public void TryFind(IServiceProvider provider)
        {
            var afserv = provider.GetService<IActionFileService>();
            // The label search runs only with exactly one action file; with none or several it is
            // skipped.
            if (afserv.ActionFiles.Count() == 1)
            {
                // vixが一つしかないのでother-parameterを解決
                var af = afserv.ActionFiles.First();
                // A label matches on either its Name or its Label, ignoring case; the VixTarget is
                // built from the label's Name.
                var label = af.Item2.Labels.FirstOrDefault(
                    sig => string.Compare(sig.Name, Name, true) == 0 || string.Compare(sig.Label, Name, true) == 0);
                if (label != null)
                {
                    this.target = new VixTarget(af.Item1, label.Name);
                    target.TryFind(provider);
                    return;
                }
            }

            // Also reached when the single file had no matching label. If nothing matches here
            // either, target stays null and Exists is false.
            if (afserv.ActionFiles.Any(kvp => string.Compare(kvp.Item1, this.Name, true) == 0))
            {
                // vdxを検索
                target = new VdxTarget(Name);
                target.TryFind(provider);
            }
        }

    }
}
