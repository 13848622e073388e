using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Syntax.Transform
{
    /// <summary>
    /// Simple remove cmd setting
    /// </summary>
    internal class SimpleRemoveCmdSetting : IRemoveCmdSetting
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public SimpleRemoveCmdSetting()
        {
            cmdNameSet = new HashSet<string>();
            sysVarSet = new HashSet<string>();
            // Comment mode is on by default.
            this.CommentMode = true;
        }

        private readonly HashSet<string> cmdNameSet;

        private readonly HashSet<string> sysVarSet;

        /// <see cref="IRemoveCmdSetting"/>
        public bool CommentMode
        {
            get;
            set;
        }

        bool IRemoveCmdSetting.CmdNeedRemove(string cmdName, string[] args)
        {
            // Names are lowercased on both register and lookup, so matching ignores case; the
            // arguments are not looked at.
            cmdName = cmdName.ToLower();
            return cmdNameSet.Contains(cmdName);
        }

        /// <summary>
        /// Register the command needed to remove
        /// </summary>
        /// <param name="cmdName">Command name</param>
        public void CommandNeedRemove(string cmdName)
        {
            // Lowercasing here must match the lookup in CmdNeedRemove, or registered names would
            // never match.
            cmdName = cmdName.ToLower();            
            cmdNameSet.Add(cmdName);
        }

        /// <summary>
        /// Set sys var need remove
        /// </summary>
        /// <param name="name">Sys var name</param>
        public void SysVarNeedRemove(string name)
        {
            name = name.ToLower();
            sysVarSet.Add(name);
        }

        bool IRemoveCmdSetting.SysVarNeedRemove(string name)
        {
            // Lowercased to match how SysVarNeedRemove(string) stores names.
            name =  name.ToLower();
            return sysVarSet.Contains(name);
        }
        
    }


}
