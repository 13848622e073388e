/*
 * Base syntax tree node: an ordered child list plus a span that grows as children are added. The
 * first appended child's span is adopted as is. Each later append merges, so the start stays and
 * the end moves to the newest child, which assumes children arrive in source order. Removal and
 * replacement leave the span unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Syntax
{
    public class Node : INode
    {
        private Location _location = Location.NO_LOCATION;
        readonly List<IElement> _elements;

        internal Node()
        {
            IsReserved = false;
            _elements = new List<IElement>();
        }

        public Location Location
        {
            get { return _location; }
        }

        public IEnumerable<IElement> Children
        {
            get { return _elements; }
        }

        /// <summary>
        /// Direct children come first, then each child node's descendants. For children B (a node
        /// holding c) and a token d, the result is B, d, c.
        /// </summary>
        public IEnumerable<IElement> Descendant()
        {
            var rr = Children;
            foreach (var node in Children.OfType<INode>())
            {
                rr = rr.Concat(node.Descendant());
            }
            return rr;
        }

        public bool IsReserved { get; internal set; }

        public void AppendChildren(IElement element)
        {
            _elements.Add(element);
            if(_location != Location.NO_LOCATION)
            {
                _location = _location.Merge(element.Location);
            }
            else
            {
                _location = element.Location;
            }
        }

        public void RemoveChild(IElement element)
        {
            _elements.Remove(element);
        }

        public void RemoveChildAt(int index)
        {
            // Negative indexes are left to RemoveAt, which also throws
            // ArgumentOutOfRangeException.
            if(index >= _elements.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            _elements.RemoveAt(index);
        }

        public void ReplaceChild(IElement src, IElement target)
        {
            for(var i = 0; i < _elements.Count;i++)
            {
                // Matches by reference; only the first occurrence is replaced.
                if(_elements[i] == src)
                {
                    _elements[i] = target;
                    break;
                }
            }
        }

        public virtual void Accept(IVisitor visitor)
        {
            visitor.AcceptNode(this);
        }

        public void InsertChildrenAt(int index, IElement element)
        {
            if (index >= _elements.Count)
            {
                _elements.Add(element);
                _location = _location != Location.NO_LOCATION ? _location.Merge(element.Location) : element.Location;
            }
            else
            {
                _elements.Insert(index, element);
                // An insert before the end resets the span to run from the first child's start to
                // the last child's end.
                _location = _elements.First().Location.Merge(_elements.Last().Location);
            }
        }

        public override String ToString()
        {
            return String.Format("Node [{0}]", _elements.Count);
        }
    }
}
