/*
 * A sentence group is a name, its sentences, and start and end sentence names that both default to
 * the string "0" rather than to an empty string. Each instance gets its own empty sentence list.
 */
using System.Collections.Generic;

namespace Quaneno.NorriTec.Core
{
    public class DefaultSentenceGroup : ISentenceGroup
    {
        #region ISentenceGroup Members

        public string Name { get; set; } = string.Empty;

        public List<ISentence> Sentences { get; set; } = new List<ISentence>();

        public string EndSentenceName { get; set; } = "0";

        public string StartSentenceName { get; set; } = "0";

        #endregion

        public DefaultSentenceGroup()
        {
        }

        public DefaultSentenceGroup(string name)
        {
            Name = name;
        }
    }
}
