/*
 * Holds one SPI play request: an index, an operand list, an increment flag and an SPI channel. The
 * list is created on first read, so Operands does not return null.
 */
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.NY45.Elements
{
    using System;
    using System.Collections.Generic;

    class SpiPlayParam
    {
        private List<Operand> ops;

        public int Index { get; set; }
        public List<Operand> Operands
        {
            get
            {
                if (ops == null)
                    ops = new List<Operand>();

                return ops;
            }
        }

        public bool Increment { get; set; }

        public int SpiChannel { get; set; }
    }
}
