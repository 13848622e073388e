/*
 * A script is a name plus its sentence groups. Name starts empty and each instance gets its own
 * empty list; the one-argument constructor runs the parameterless one before setting the name.
 */
using System.Collections.Generic;

namespace Quaneno.NorriTec.Core
{
    public class DefaultScript : IScript
    {
        #region IScript Members

        public string Name { get; set; } = string.Empty;

        public List<ISentenceGroup> SentenceGroup { get; set; } = new List<ISentenceGroup>();

        #endregion

        public DefaultScript()
        {
        }

        public DefaultScript(string scriptName) : this()
        {
            Name = scriptName;
        }
    }
}
