using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    /// <summary>
    /// Names are lowercased and trimmed before lookup. Keys in prog.ActionMarkStates must be stored
    /// in that form, or they will never match.
    /// </summary>
    class ActionMarkStateService : IActionMarkStateService
    {
        private QCodeProgram prog;

        public ActionMarkStateService(QCodeProgram prog) { this.prog = prog; }

        #region IQCodeMarkStateDictionary<Step> 멤버

        public bool Exists(string name)
        {
            // ToLower uses the current culture.
            return prog.ActionMarkStates.ContainsKey(name.ToLower().Trim());
        }

        public IQCodeMarkState Get(string name)
        {
            if (Exists(name)) return prog.ActionMarkStates[name.ToLower().Trim()];
            else return null;
        }

        public IEnumerable<IQCodeMarkState> States
        {
            get
            {
                if (prog.ActionMarkStates.Any())
                {
                    return prog.ActionMarkStates.Select(o => o.Value);
                }
                else
                {
                    // With no states, this returns a new empty array rather than null.
                    return new IQCodeMarkState[] { };
                }
            }
        }

        #endregion IQCodeMarkStateDictionary<Step> 멤버
    }
}
