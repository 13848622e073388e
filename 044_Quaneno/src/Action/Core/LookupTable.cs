/*
 * Maps string keywords to integer values through a tree indexed by each character code modulo 256.
 * It can ignore case by upper-casing keys with the invariant culture. A keyword is stored at the
 * first free node on its character path. When a later keyword passes through that node, the stored
 * one is taken out and inserted again further down its own path. A missing keyword reads as -1.
 */
using System;
using System.Globalization;

namespace Quaneno.Action.Core
{
    public class LookupTable
    {
        private readonly bool casesensitive;
        public class Node
        {
            public string word;
            public int val;
            public Node[] leaf = new Node[256];
            public Node(int val, string word)
            {
                this.word = word;
                this.val = val;
            }
        }
        private readonly Node root = new Node(-1, null);
        public LookupTable(bool casesensitive)
        {
            this.casesensitive = casesensitive;
        }

        public int Count { get; private set; }

        /// <summary>
        /// Walks the key one character at a time and returns at the first node whose stored word
        /// equals the whole key; a null slot, running out of characters or an empty key gives -1.
        /// </summary>
        public int this[string keyword]
        {
            get
            {
                Node node = root;

                if (!casesensitive)
                {
                    keyword = keyword.ToUpper(CultureInfo.InvariantCulture);
                }

                foreach (char t in keyword)
                {
                    int tHash = t % 256;
                    node = node.leaf[tHash];
                    if (node == null)
                    {
                        return -1;
                    }
                    if (keyword == node.word)
                    {
                        return node.val;
                    }
                }
                return -1;
            }
            // Example, case-sensitive: setting "AB" = 1 on an empty table stores it at the node
            // for 'A' (Count 1). Setting "AC" = 2 then finds "AB" there, clears it, reinserts it
            // at 'A' then 'B' (Count back to 1), and adds "AC" at 'A' then 'C' (Count 2).
            set
            {
                Node node = root;
                Node parent = root;

                if (!casesensitive)
                {
                    keyword = keyword.ToUpper(CultureInfo.InvariantCulture);
                }

                for (int i = 0; i < keyword.Length; i++)
                {
                    int hash = keyword[i] % 256;

                    node = node.leaf[hash];
                    if (node == null)
                    {
                        parent.leaf[hash] = new Node(value, keyword);
                        Count++;
                        return;
                    }
                    else
                    {
                        if ((node.word != null) && (node.word.Length != i))
                        {
                            string oldKeyword = node.word;
                            int oldValue = node.val;
                            node.val = -1;
                            node.word = null;
                            // Count is lowered here because the recursive set counts the moved
                            // keyword again.
                            Count--;
                            this[oldKeyword] = oldValue;
                        }
                    }

                    if (i == keyword.Length - 1)
                    {
                        if (node.word != keyword)
                        {
                            Count++;
                        }
                        node.word = keyword;
                        node.val = value;
                        return;
                    }
                    else
                    {
                        parent = node;
                    }
                }
            }
        }
    }
}
