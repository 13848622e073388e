using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    /// <summary>
    /// A quoted text value; ToString gives the text.
    /// </summary>
    internal class GdbMiOutputStringValue : IGdbMiOutputNode
    {
        public GdbMiOutputStringValue(string value)
        {
            this.Value = value ?? string.Empty;
        }

        public string Name { get; set; }

        public string Value { get; }

        public void Accept(IGdbMiOutputVisitor visitor)
        {
            visitor.VisitStringValue(this);
        }

        public override string ToString()
        {
            return this.Value;
        }
    }

    /// <summary>
    /// A key written without a value; ToString gives the key.
    /// </summary>
    internal class GdbMiOutputKeyOnly : IGdbMiOutputNode
    {
        public GdbMiOutputKeyOnly(string key)
        {
            this.Name = key;
        }

        public string Name { get; set; }

        public void Accept(IGdbMiOutputVisitor visitor)
        {
            visitor.VisitKeyOnly(this);
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    /// <summary>
    /// One key=value entry of a property map; its name is the key.
    /// </summary>
    internal class GdbMiOutputKeyValuePair : IGdbMiOutputNode
    {
        public GdbMiOutputKeyValuePair(string key, IGdbMiOutputNode value)
        {
            this.Name = key;
            this.Value = value;
        }

        public string Name { get; set; }

        public string Key => this.Name;

        public IGdbMiOutputNode Value { get; }

        public void Accept(IGdbMiOutputVisitor visitor)
        {
            visitor.VisitKeyValuePair(this);
        }

        public override string ToString()
        {
            return this.Value?.ToString() ?? string.Empty;
        }
    }

    /// <summary>
    /// The key=value entries of a "{...}" block or of a whole output record, in their order. A map
    /// or list value takes its key as name, e.g. the map of frame={...} is named "frame".
    /// </summary>
    internal class GdbMiOutputPropertyMap : IGdbMiOutputNode
    {
        private readonly List<GdbMiOutputKeyValuePair> entries = new List<GdbMiOutputKeyValuePair>();

        public string Name { get; set; }

        public IEnumerable<GdbMiOutputKeyValuePair> Entries => this.entries;

        public void Add(string key, IGdbMiOutputNode value)
        {
            if (value != null && !(value is GdbMiOutputStringValue))
            {
                value.Name = key;
            }
            this.entries.Add(new GdbMiOutputKeyValuePair(key, value));
        }

        /// <summary>
        /// The value of the first entry with the key.
        /// </summary>
        public bool TryGetValue(string key, out IGdbMiOutputNode value)
        {
            var entry = this.entries.Find(e => e.Key == key);
            value = entry?.Value;
            return entry != null;
        }

        public void Accept(IGdbMiOutputVisitor visitor)
        {
            visitor.VisitPropertyMap(this);
        }
    }

    /// <summary>
    /// The values of a "[...]" list, in their order.
    /// </summary>
    internal class GdbMiOutputArrayNode : IGdbMiOutputNode
    {
        private readonly List<IGdbMiOutputNode> children = new List<IGdbMiOutputNode>();

        public string Name { get; set; }

        public IEnumerable<IGdbMiOutputNode> Children => this.children;

        public void Add(IGdbMiOutputNode node)
        {
            this.children.Add(node);
        }

        public void Accept(IGdbMiOutputVisitor visitor)
        {
            visitor.VisitArray(this);
        }
    }

    /// <summary>
    /// Walks the whole tree: a map visits its entries, an entry its value, a list its values.
    /// Visitors override the kinds of node they read and call the base to go on below them.
    /// </summary>
    internal abstract class GdbMiOutputWalker : IGdbMiOutputVisitor
    {
        public virtual void VisitArray(GdbMiOutputArrayNode array)
        {
            foreach (var node in array.Children)
            {
                node?.Accept(this);
            }
        }

        public virtual void VisitKeyValuePair(GdbMiOutputKeyValuePair kvp)
        {
            kvp.Value?.Accept(this);
        }

        public virtual void VisitKeyOnly(GdbMiOutputKeyOnly node)
        {
        }

        public virtual void VisitPropertyMap(GdbMiOutputPropertyMap map)
        {
            foreach (var entry in map.Entries)
            {
                entry.Accept(this);
            }
        }

        public virtual void VisitStringValue(GdbMiOutputStringValue str)
        {
        }
    }
}
