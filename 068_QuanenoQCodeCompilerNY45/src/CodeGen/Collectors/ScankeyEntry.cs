/*
 * Holds one path per state id in ascending id order; adding an existing id again replaces its
 * path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class ScankeyEntry
    {
        private SortedDictionary<int, string> paths=new SortedDictionary<int,string>();

        public ScankeyEntry()
        {}

        public void AddStatePath(int stateId, string path)
        {
            paths[stateId]=path;    
        }

        public IEnumerable<Tuple<int, string>> StatePaths
        {
            get { return paths.Select(o=>new Tuple<int,string>(o.Key,o.Value)); }
        }

        public int MaxStateId
        {
            // Enumerable.Max throws InvalidOperationException when no path has been added.
            get { return paths.Keys.Max(); }
        }
    }
}
