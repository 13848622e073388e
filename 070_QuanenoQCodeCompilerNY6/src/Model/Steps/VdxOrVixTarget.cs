/*
 * Resolves a name to a play target, either a label in the only action file (VixTarget) or an
 * action file itself (VdxTarget), and forwards queries to it. Until TryFind finds a match, the
 * wrapper reports not existing and not single, ignores EnableLoop and returns an empty label.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;


namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
    [System.Diagnostics.DebuggerDisplay("VDX or VIX?: {Name}")]
    class VdxOrVixTarget : IPlayATarget {
        /// <summary>
        /// Stays null until TryFind matches something; each member checks it before delegating.
        /// </summary>
        IPlayATarget target;
        public VdxOrVixTarget(String name){
            Name = name;
        }

        public String Name { get; private set; }
        public Boolean Exists {
            get {
                return target != null;
            }
        }
        public Boolean IsSingle {
            get {
                return (target != null) && target.IsSingle;
            }
        }
        public void EnableLoop() {
            if(target != null) {
                target.EnableLoop();
            }
        }
        public String GetAsmLabel() {
            if(target != null) {
                return target.GetAsmLabel();
            }
            return String.Empty;
        }

        public void TryFind(IServiceProvider provider) {
            var af = provider.GetService<IActionFileService>();
            if(af.ActionFiles.Count() == 1) {
                var file = af.ActionFiles.First();
                // Matches Name or Label case-insensitively, but always passes the label's Name on.
                var label = file.Item2.Labels.FirstOrDefault(sig => (String.Compare(sig.Name, this.Name, true) == 0) || (String.Compare(sig.Label, this.Name, true) == 0));
                if(label != null) {
                    target = new VixTarget(file.Item1, label.Name);
                    // The wrapped target resolves itself with the same provider.
                    target.TryFind(provider);
                    return;
                }
            }
            // Reached when there isn't exactly one file or no label matched; if no file name
            // matches either, target stays null.
            if(af.ActionFiles.Any(kvp => String.Compare(kvp.Item1, Name, true) == 0)) {
                target = new VdxTarget(Name);
                target.TryFind(provider);
            }
        }
    }
}
