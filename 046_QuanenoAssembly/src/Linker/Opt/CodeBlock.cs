/*
 * Holds one span of a linked intermediate-code list between two nodes, plus its outgoing edges and
 * word size.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Opt
{
    internal class CodeBlock
    {
        /// <summary>
        /// The field is readonly, so edges are added to this one list instead of replacing it.
        /// </summary>
        public readonly List<CodeBlockEdge> OutGoing = new List<CodeBlockEdge>();
        public LinkedListNode<IntermediateCode> EndNode;
        public int SizeInWord;
        public LinkedListNode<IntermediateCode> StartNode;
    }
}
