/*
 * Plain record of one section: its index text, size and alignment.
 */
using System;

namespace Quaneno.QCode.Compiler.NY6.Infos
{
    class UserDefinedSection
    {
        public string Index { get; set; }
        public Int32 Size { get; set; }
        public Int32 Alignment { get; set; }
    }
}
