/*
 * Holds one RAM context per page in ascending page order and renders each page's R register range
 * as one report line.
 */
using Quaneno.Resources;
using Quaneno.Tools.QCode;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler
{
    class RamContextBuildingResult : IRamContextBuildingResult
    {
        private SortedDictionary<int, UserRamContext> contexts = new SortedDictionary<int, UserRamContext>();
        #region IRamContextBuildingResult 成员

        public SortedDictionary<int, UserRamContext> UserRamContexts
        {
            get { return this.contexts; }
        }

        public void AddContext(int page, UserRamContext context)
        {
            // Adding a page that already exists replaces its earlier context without an error.
            this.contexts[page] = context;
        }

        #endregion

        public string Text
        {
            get 
            {
                // For example, page 2 with MinR 4 and MaxR 9 gives the line "  Page2: R4 ~ R9".
                return "RAM contexts:" + System.Environment.NewLine + string.Join(System.Environment.NewLine, contexts.Select(c => string.Format("  Page{0}: R{1} ~ R{2}", c.Key, c.Value.MinR, c.Value.MaxR))) + System.Environment.NewLine;
            }
        }
    }
}
