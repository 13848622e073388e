/*
 * Named group of sentences that also names a start sentence and an end sentence by string.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.NorriTec.Core
{
    public interface ISentenceGroup
    {
        String EndSentenceName { get; set; }
        
        String StartSentenceName { get; set; }

        String Name { get; set; }

        List<ISentence> Sentences { get; set; }
    }
}
