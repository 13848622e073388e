/*
 * Groups sections by name, keeping insertion order within each name. Name lookups can optionally
 * drop sections whose reference count is zero.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.ObjData
{

    internal class SecListMap
    {
        private readonly Dictionary<string, SectList> _map = new Dictionary<string, SectList>();
        /// <summary>
        /// Computed on first read and then cached, so sections added or referenced afterwards do
        /// not change the answer.
        /// </summary>
        private bool? _has_referenced = null;
        public SecListMap()
        {
        }

        public bool HasAnyReferenced
        {
            get
            {
                if( !_has_referenced.HasValue )
                {
                    _has_referenced = GetHasAnyReferenced();
                }
                return _has_referenced.Value;
            }
        }

        public void Add(ISection sec)
        {
            if (!this._map.ContainsKey(sec.Name))
            {
                _map[sec.Name] = new SectList();
            }
            _map[sec.Name].Add(sec);
        }

        /// <summary>
        /// An unknown name yields an empty array, and with ignoreNoRefernced false every section of
        /// that name is returned. For example, .text sections with counts 0 and 2 give one section
        /// when filtering and two when not.
        /// </summary>
        public ISection[] GetSections(string name, bool ignoreNoRefernced)
        {
            List<ISection> ret = new List<ISection>();

            if (this._map.TryGetValue(name, out SectList sectList))
            {
                foreach (var item in sectList)
                {
                    if (item.RefCount > 0 || !ignoreNoRefernced)
                    {
                        ret.Add(item);
                    }
                }
            }
            return ret.ToArray();
        }
        private bool GetHasAnyReferenced()
        {
            foreach (var map in _map.Values)
            {
                foreach (var item in map)
                {
                    if (item.RefCount > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        private class SectList : List<ISection>
        {
            public SectList()
            {
            }
        }
    }
}
