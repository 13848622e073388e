/*
 * Abstract serializable base for nodes: a time, a level and a NodeType that defaults to General.
 * These are exposed as read-write properties over protected fields, so subclass constructors can
 * set them directly.
 */
using System;

namespace Quaneno.Action.Core
{
    [Serializable]
    public abstract class Node : INode
    {
        protected double time;
        protected double level;

        public double Time
        {
            get => time;
            set => time = value;
        }

        /// <summary>
        /// 線性分佈曲線的位置
        /// </summary>
        public double Level
        {
            get => level;
            set => level = value;
        }

        /// <summary>
        /// 節點類別
        /// </summary>
        public NodeType Type
        {
            get => type;
            set => type = value;
        }

        protected NodeType type = NodeType.General;
    }
}
