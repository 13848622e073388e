/*
 * Wraps another IErrorCollect and forwards each diagnostic only the first time its id and text
 * span are seen, for errors, warnings and infos alike. Every Add consults checkExists, which
 * records the pair in a hash set on first sight and reports later matches, so repeats are dropped
 * silently. Keys compare spans by their four coordinates, not by object identity.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// IErrorCollect 구현. 같은 에러 위치/ID를 중복으로 추가하는 것을 방지.
    /// </summary>
    internal class OnceErrorCollect : IErrorCollect
    {
        private IErrorCollect target;
        private HashSet<Item> items = new HashSet<Item>();

        public OnceErrorCollect(IErrorCollect target)
        {
            this.target = target;
        }

        public void Add(ITextLocation loc, QCodeErrorId errorId, params object[] args)
        {             
            if (!checkExists(loc, errorId))
            {
                target.Add(loc, errorId, args);
            }
        }

        public void Add(ITextLocation loc, QCodeWarningId warnId, params object[] args)
        {
            if (!checkExists(loc, warnId))
            {
                target.Add(loc, warnId, args);
            }
        }

        public void Add(ITextLocation loc, QCodeInfoId infoId, params object[] args)
        {
            if (!checkExists(loc, infoId))
            {
                target.Add(loc, infoId, args);
            }
        }

        /// <summary>
        /// Looks up and records in one step: the first call for a pair returns false and every
        /// later one returns true.
        /// </summary>
        private bool checkExists(ITextLocation loc, System.Enum id) 
        {
            var item = new Item() { Location = loc, Id = id };
            if (items.Contains(item))
                return true;
            items.Add(item);

            return false;
        }

        private class Item
        {
            public ITextLocation Location;
            public Enum Id;

            public override bool Equals(object obj)
            {
                var item = obj as Item;
                if (item == null)
                    return false;

                // Enum.Equals also requires the same enum type, so an error and a warning that
                // share a numeric value at one span stay distinct.
                if (!Id.Equals(item.Id))
                    return false;

                return ((Location.StartLine == item.Location.StartLine) &&
                    (Location.StartCol == item.Location.StartCol) &&
                    (Location.EndLine == item.Location.EndLine) &&
                    (Location.EndCol == item.Location.EndCol));
            }

            /// <summary>
            /// Hashes the same five values that Equals compares, so equal items land in the same
            /// bucket.
            /// </summary>
            public override int GetHashCode()
            {
                return HashCodeHelper.GetHashCode(new object[] {
                        Id,
                        Location.StartLine,
                        Location.StartCol,
                        Location.EndLine,
                        Location.EndCol,
                });
            }
        }
    }
}
