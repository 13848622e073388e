/*
 * Maps strings to ints with a 256-way trie whose branches are chosen by each character's code
 * modulo 256. A word sits at the shallowest free node on its path. When a longer key has to pass
 * through a node holding another word, that word is moved deeper by reinserting it. Lookups walk
 * the same path, stop at the first node whose word equals the key and otherwise return -1. When
 * case sensitivity is off, keys are upper-cased with the invariant culture on both store and
 * lookup.
 */
using System;
using System.Globalization;

namespace Quaneno.NorriTec.Core
{
    public class LookupTable
    {
        private readonly bool casesensitive;
        private readonly Node root = new Node(-1, null);

        public LookupTable(bool casesensitive)
        {
            this.casesensitive = casesensitive;
        }

        public int Count { get; private set; }

        public int this[string keyword]
        {
            get
            {
                var node = root;

                if (!casesensitive)
                {
                    keyword = keyword.ToUpper(CultureInfo.InvariantCulture);
                }

                for (var i = 0; i < keyword.Length; ++i)
                {
                    // Characters whose codes differ by a multiple of 256 share a branch; only the
                    // full-word comparison below tells their keys apart.
                    var index = keyword[i]%256;
                    node = node.leaf[index];
                    if (node == null)
                    {
                        return -1;
                    }
                    // Returns the stored value as it is, so a key stored with -1 reads the same as
                    // a missing key.
                    if (keyword == node.word)
                    {
                        return node.val;
                    }
                }

                return -1;
            }
            set
            {
                var last = root;
                var node = root;

                if (!casesensitive)
                {
                    keyword = keyword.ToUpper(CultureInfo.InvariantCulture);
                }

                // Counts assignments, including repeated keys and reinsertions during push-down,
                // rather than distinct keys.
                ++Count;
                // An empty key skips the loop, so nothing is stored and reading it gives -1.
                for (var i = 0; i < keyword.Length; ++i)
                {
                    var index = keyword[i]%256;
                    node = node.leaf[index];

                    if (node == null)
                    {
                        last.leaf[index] = new Node(value, keyword);
                        break;
                    }
                    // A word found on the path is cleared from its node and reinserted one level
                    // deeper. For example, with "AB" at the node for 'A', storing "AC" moves "AB"
                    // to 'A','B' and puts "AC" at 'A','C'.
                    if (node.word != null && node.word.Length != i)
                    {
                        var oldKeyword = node.word;
                        var oldValue = node.val;
                        node.val = -1;
                        node.word = null;
                        this[oldKeyword] = oldValue;
                    }
                    if (i == keyword.Length - 1)
                    {
                        node.word = keyword;
                        node.val = value;
                        break;
                    }
                    last = node;
                }
            }
        }

        public class Node
        {
            /// <summary>
            /// Every node allocates all 256 child slots up front.
            /// </summary>
            public Node[] leaf = new Node[256];
            public int val;
            public string word;

            public Node(int val, string word)
            {
                this.word = word;
                this.val = val;
            }
        }
    }
}
