/*
 * Named script that holds a list of sentence groups.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.NorriTec.Core
{
    public interface IScript
    {
        String Name { get; set; }

        List<ISentenceGroup> SentenceGroup { get; set; }
    }
}
