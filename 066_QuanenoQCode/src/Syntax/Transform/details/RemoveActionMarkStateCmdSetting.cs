/*
 * Decides which command calls to remove: a command is removed only when it has no arguments and
 * its name is in the configured set of action mark names. The comparison ignores case, because the
 * lookup lowercases the command name. Removal never uses comment mode, and no system variable is
 * ever removed.
 */
using System.Collections.Generic;
using System;
using System.Linq;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class RemoveActionMarkStateCmdSetting : IRemoveCmdSetting
    {
        private ISet<string> actionMarkNameSet;

        public RemoveActionMarkStateCmdSetting(IEnumerable<string> actionMarkNameList)
        {
            // Names are stored lowercased so that the lowercased lookup in CmdNeedRemove matches
            // them whatever their original case.
            actionMarkNameSet = new SortedSet<string>();
            foreach (var actionMarkName in actionMarkNameList)
            {
                var name = actionMarkName.ToLower();
                actionMarkNameSet.Add(name);
            }
        }

        public RemoveActionMarkStateCmdSetting(ISet<string> actionMarkNameSet)
        {
            // The set is stored as given, without lowercasing. Because the lookup lowercases the
            // command name, entries containing upper-case letters never match.
            this.actionMarkNameSet = actionMarkNameSet;
        }

        public bool CommentMode { get { return false; } }

        public bool CmdNeedRemove(string cmdName, string[] args)
        {
            // A call with any arguments is never removed, even if its name is in the set.
            if (args != null && args.Length > 0)
            {
                return false;
            }

            cmdName = cmdName.ToLower(); //ignore case
            return actionMarkNameSet.Contains(cmdName);
        }

        public bool SysVarNeedRemove(string name)
        {
            return false;
        }
    }
}
