/*
 * Mutable node with a Parent link, a use flag and a list of state item strings.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.RennezaLibrary
{
    class MelodyMarkTable
    {
        public MelodyMarkTable Parent = null;
        public bool isUse = false;
        public List<String> StateItems = new List<string>();
    }
}
