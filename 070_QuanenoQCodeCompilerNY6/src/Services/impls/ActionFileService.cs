/*
 * Looks up action files held by the program and the labelled entries inside them. TryGetActionFile
 * matches a name, ignoring case, against either the dictionary key or the bare file name.
 * TryGetActionEntry builds on it for dotted "file.entry" names and falls back to the only action
 * file for undotted names. A successful entry lookup yields a label made of the file key, an
 * underscore and the entry label. Every failure path resets all out values to empty or null.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
    class ActionFileService : IActionFileService
    {
        private QCodeProgram prog;

        public ActionFileService(QCodeProgram prog) { this.prog = prog; }

        /// <summary>
        /// Select is lazy, so the pairs are read from prog.ActionFiles when enumerated, not when
        /// this getter runs.
        /// </summary>
        public IEnumerable<Tuple<string, Quaneno.QCode.Compiler.Model.QCodeActionFile>> ActionFiles
        {
            get
            {
                return prog.ActionFiles.Select(kvp => Tuple.Create(kvp.Key, kvp.Value));
            }
        }
        public bool HasActionFile
        {
            get
            {
                return prog.ActionFiles.Any();
            }
        }

        public bool TryGetActionFile(string actionName, out string label, out Quaneno.QCode.Compiler.Model.QCodeActionFile file)
        {
            // The first match in dictionary enumeration order wins. For example, "walk.act"
            // matches a file stored as dir\walk.act because Path.GetFileName drops the directory
            // part.
            foreach (var act in prog.ActionFiles)
            {
                if (string.Compare(act.Key, actionName, true) == 0 || // 경로명일치
                    string.Compare(Path.GetFileName(act.Value.FileName), actionName, true) == 0) // 파일이름일치
                {
                    label = act.Key;
                    file = act.Value;
                    return true;
                }
            }
            file = null;
            label = string.Empty;
            return false;
        }

        public bool TryGetActionEntry(string actionName, out string label, out Quaneno.QCode.Compiler.Model.QCodeActionFile file, out Quaneno.QCode.Compiler.Model.QCodeActionEntry entry)
        {
            // Any dot switches to the qualified form. A name with more than one dot, such as
            // "a.b.c", splits into three parts and fails.
            if (actionName.IndexOf(".") != -1) // filename.actionname[: 여부]
            {
                var parts = actionName.Split('.');
                if (parts.Length != 2)
                {
                    label = string.Empty;
                    entry = null;
                    file = null;
                    return false;
                }

                // 먼저, 액션파일을 찾는다.
                string file1_label = string.Empty;
                Quaneno.QCode.Compiler.Model.QCodeActionFile file1 = null;
                if (false == TryGetActionFile(parts[0], out file1_label, out file1))
                {
                    label = string.Empty;
                    entry = null;
                    file = null;
                    return false;
                }

                // file is set before the entry search; on a miss it is reset to null below, so a
                // caller never gets a file without an entry.
                file = file1;

                // 다음 actionname을 찾아야 하는데 .action1 에 포함된 액션은 혹시 .action2 에도 액션이름이 있을 수 있으므로
                // label만 찾기!!!
                entry = file1.Labels.FirstOrDefault(o => string.Compare(o.Label, parts[1], true) == 0 || string.Compare(o.Name, parts[1], true) == 0);
                if (entry == null)
                {
                    entry = null;
                    file = null;
                    label = string.Empty;
                    return false;
                }
                else
                {
                    // Example: file key "dance" and entry label "Jump" give "dance_Jump". The
                    // Label is used even when the match came through Name.
                    label = file1_label + "_" + entry.Label;
                    return true;
                }
            }
            else // action_name이면 지금같은 구조에서는 단일 action file이기 때문에 [.action] 기능을 지원하지 않는다.
            {
                // An undotted name is only searched when there is exactly one action file. With
                // zero or several files the lookup fails, so such names must be qualified.
                if (prog.ActionFiles.Count != 1)
                {
                    entry = null;
                    file = null;
                    label = string.Empty;
                    return false;
                }

                var file1 = prog.ActionFiles.First().Value;

                // As in the dotted case, an entry matches on either its Label or its Name,
                // ignoring case.
                entry = file1.Labels.FirstOrDefault(o => string.Compare(o.Label, actionName, true) == 0 || string.Compare(o.Name, actionName, true) == 0);
                file = file1;
                if (entry == null)
                {
                    entry = null;
                    file = null;
                    label = string.Empty;
                    return false;
                }
                else
                {
                    label = prog.ActionFiles.First().Key + "_" + entry.Label;
                    return true;
                }
            }
        }
    }
}
