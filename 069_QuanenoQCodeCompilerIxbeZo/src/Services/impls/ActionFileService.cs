/*
 * Looks up action files, and the labelled entries inside them, in the program's ActionFiles map,
 * always by case-insensitive comparison. TryGetActionEntry resolves a qualified file.entry name
 * through TryGetActionFile. It also accepts a bare entry name when the program has exactly one
 * action file. In both cases it builds the generated label as the map key joined to the entry
 * label by an underscore.
 */
using System;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using System.Linq;
using System.IO;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    internal class ActionFileService : IActionFileService
    {
        private QCodeProgram prog;

        public ActionFileService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public IEnumerable<Tuple<string, QCodeActionFile>> ActionFiles
        {
            get 
            {
                // Projected lazily, so each enumeration reads the program's current map.
                return prog.ActionFiles.Select(kvp => Tuple.Create(kvp.Key, kvp.Value));
            }
        }

        public bool HasActionFile
        {
            get { return prog.ActionFiles.Any(); }
        }

        public bool TryGetActionFile(string actionName, out string label, out QCodeActionFile file)
        {
            // The first pair in map enumeration order wins if its key or bare file name matches;
            // the bare name has the directory stripped and keeps the extension.
            foreach(var kvp in prog.ActionFiles)
            {
                if (String.Compare(kvp.Key, actionName, true) == 0 ||
                    String.Compare(System.IO.Path.GetFileName(kvp.Value.FileName), actionName, true) == 0)
                {
                    label = kvp.Key;
                    file = kvp.Value;
                    return true;
                }
            }
            file = null;
            label = string.Empty;
            return false;
        }

        public bool TryGetActionEntry(string actionName, out string label, out QCodeActionFile file, out QCodeActionEntry entry)
        {
            // Example: Fan.Spin splits into Fan and Spin, while Fan.Spin.Fast gives three parts
            // and fails.
            if (actionName.IndexOf(".") != -1)
            {
                string[] parts = actionName.Split('.');
                if (parts.Length != 2)
                {
                    label = string.Empty;
                    entry = null;
                    file = null;
                    return false;
                }
                string prefix = string.Empty;
                QCodeActionFile target_file = null;
                if (!TryGetActionFile(parts[0], out prefix, out target_file))
                {
                    label = string.Empty;
                    entry = null;
                    file = null;
                    return false;
                }
                file = target_file;
                // An entry matches by label or by name; either way the returned label is built
                // from entry.Label.
                entry = target_file.Labels.FirstOrDefault(o => String.Compare(o.Label, parts[1], true) == 0 ||
                    String.Compare(o.Name, parts[1], true) == 0);
                if (null == entry)
                {
                    entry = null;
                    file = null;
                    label = string.Empty;
                    return false;
                }
                // prefix is the map key found above, not the caller's text, so a file matched by
                // its file name still yields key_label.
                label = prefix + "_" + entry.Label;
                return true;
            }
            else
            {
                // A bare name is ambiguous with several files and has nothing to search with none,
                // so both cases fail.
                if (prog.ActionFiles.Count != 1)
                {
                    entry = null;
                    file = null;
                    label = string.Empty;
                    return false;
                }
                var first_file = prog.ActionFiles.First().Value;
                entry = first_file.Labels.FirstOrDefault(o => String.Compare(o.Label, actionName, true) == 0 ||
                    String.Compare(o.Name, actionName, true) == 0);
                file = first_file;
                if (null == entry)
                {
                    entry = null;
                    file = null;
                    label = string.Empty;
                    return false;
                }
                label = prog.ActionFiles.First().Key + "_" + entry.Label;
                return true;
            }
        }
    }
}
