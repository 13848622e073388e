/*
 * Holds the items chosen for one recognition group. Add appends to Items and rethrows any failure,
 * and Clear can be overridden.
 */
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.QCode.Core
{
    public class VRState<T>
    {
        public string Group { get; set; } = string.Empty;

        public List<T> Items { get; set; } = new List<T>();

        public void Add(T item)
        {
            try
            {
                Items.Add(item);
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public virtual void Clear()
        {
            Items.Clear();
        }
    }
}
