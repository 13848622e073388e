/*
 * Serializable wrapper around a private list of INode with a count, a read-only indexer, add,
 * range add, clear, contains and removal; the inner list cannot be replaced, only changed through
 * these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Action.Core
{
    [Serializable]
    public class SeriableNodeList
    {
        private readonly List<INode> nodes = new List<INode>();

        public int Count
        {
            get { return nodes.Count; }
        }

        public INode this[int index]
        {
            get { return nodes[index]; }
        }

        public void Add(INode node)
        {
            nodes.Add(node);
        }

        public void AddRange(List<INode> nodes)
        {
            this.nodes.AddRange(nodes);
        }

        public void Clear()
        {
            nodes.Clear();
        }

        public bool Contains(INode node)
        {
            return nodes.Contains(node);
        }

        public bool Remove(INode node)
        {
            return nodes.Remove(node);
        }

        /// <summary>
        /// Removing shifts later nodes down one index, as with List.
        /// </summary>
        public void RemoveAt(int index)
        {
            nodes.RemoveAt(index);
        }

    }
}
