/*
 * Holds state item strings, a link to a parent table, and an isUse flag that starts false.
 */
namespace Quaneno.QCode.Compiler.NY45.RennezaLibrary
{
    using System.Collections.Generic;

    class MelodyMarkTable
    {
        public MelodyMarkTable Parent;
        public List<string> StateItems = new List<string>();
        public bool isUse = false;
    }
}
