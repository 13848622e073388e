/*
 * Serializable holder of two unsigned values, Pos and Data, set together by the constructor and
 * changeable through their setters.
 */
using System;

namespace Quaneno.Action.Core
{
    [Serializable]
    public class GammaNode
    {
        private uint pos;
        private uint data;

        public GammaNode(uint pos, uint data)
        {
            this.pos = pos;
            this.data = data;
        }

        public uint Pos { get => pos; set => pos = value; }
        public uint Data { get => data; set => data = value; }
    }
}
