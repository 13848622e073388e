/*
 * Serializable node with a 64-bit index, a 32-bit level and a QioNodeType. The two-value
 * constructor sets the type to WP_LEVEL_LOW, while the parameterless one leaves all three at their
 * default values.
 */
using System;

namespace Quaneno.Action.Core
{
    [Serializable]
    public class QNode
    {
        protected ulong index;
        protected uint level;
        private QioNodeType type;

        public QNode()
        {

        }
        public QNode(ulong index, uint level, QioNodeType type)
        {
            this.index = index;
            this.level = level;
            this.type = type;
        }
        public QNode(ulong index, uint level)
        {
            this.index = index;
            this.level = level;
            this.type = QioNodeType.WP_LEVEL_LOW;
        }

        public QioNodeType Type { get => type; set => type = value; }
        public ulong Index
        {
            get => index; set
            {
                index = value;
            }
        }
        public uint Level { get => level; set => level = value; }
    }
}
